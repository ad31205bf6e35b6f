// Excel のスタンドイン (stubs/Excel)。
// 本物の Excel バインディング Valsano.Utils.Office.ExcelApplication*.dll の代わりに、
// ブック・シート・セル・名前・改ページ・図をメモリ上に持ち、保存時には独自の XML 形式でファイルに書く。
// 009 のジョブが使うメンバーだけを実装し、使わないメンバーは NotSupportedException を投げる。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Valsano.Utils.Office.Excel.Control;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.ExcelApplicationStandIn
{
    internal static class StandIn
    {
        internal static Exception NS() { return new NotSupportedException("Excel stand-in: not used by the jobs"); }
    }

    /// <summary>
    /// プラグインの入口。ExecuteExcelApplication ごとに新しい (メモリ上の) Excel を起動する。
    /// </summary>
    public class ExcelStandInInterface : IExcelInterface
    {
        public bool IsActiveVersion() { return true; }

        public IExcelApplication CreateExcelApplication(object application)
        {
            return application as StandInApplication ?? new StandInApplication();
        }

        public IExcelApplication ExecuteExcelApplication(string files, bool readOnly, bool showUpdateLinks, bool visible, bool displayAlerts)
        {
            return ExecuteExcelApplication(files, readOnly, showUpdateLinks, visible, displayAlerts, null);
        }

        public IExcelApplication ExecuteExcelApplication(string files, bool readOnly, bool showUpdateLinks, bool visible, bool displayAlerts, BeforeExcelShowDelegate beforExcelShowCallBack)
        {
            StandInApplication app = new StandInApplication();
            app.DisplayAlerts = displayAlerts;
            if (!string.IsNullOrEmpty(files))
            {
                app.Books.Open(files, readOnly, showUpdateLinks);
            }
            if (beforExcelShowCallBack != null)
            {
                beforExcelShowCallBack(app);
            }
            app.Visible = visible;
            return app;
        }
    }

    /// <summary>
    /// 1 つの Excel インスタンス。ブックの一覧と状態を持ち、印刷の記録を残す。
    /// </summary>
    public class StandInApplication : IExcelApplication
    {
        static int s_hwnd = 0x1000;
        internal readonly object Sync = new object();
        internal readonly List<StandInBook> BookList = new List<StandInBook>();
        internal StandInBook Active;
        internal int BookCounter;
        readonly StandInBooks books;
        object paneManager;

        /// <summary>
        /// PrintOut の記録 ("ブック名/シート名 -> プリンター名")
        /// </summary>
        public readonly List<string> PrintLog = new List<string>();

        /// <summary>
        /// Quit 済みか
        /// </summary>
        public bool HasQuit { get; private set; }

        public StandInApplication()
        {
            books = new StandInBooks(this);
            // Hwnd is a counter that is unique within the process, not a real window handle as in
            // Excel.
            Hwnd = Interlocked.Increment(ref s_hwnd);
            Interactive = true;
            ScreenUpdating = true;
        }

        public IExcelBooks Books { get { return books; } }
        public IExcelBook ActiveBook { get { lock (Sync) { return Active; } } }
        public IExcelSheet ActiveSheet { get { StandInBook b = Active; return b == null ? null : b.ActiveSheet; } }
        public IExcelWindow ActiveWindow { get { StandInBook b = Active; return b == null ? null : b.Window; } }
        public IExcelUICondition UICondition { get { return new StandInUICondition(this); } }
        public IExcelCustomTaskPaneManager CustomTaskPaneManager { get { return paneManager as IExcelCustomTaskPaneManager; } }
        public void SetCustomTaskPaneManager(object paneManager) { this.paneManager = paneManager; }
        public bool Visible { get; set; }
        public ExcelUseXLSXFileState UseXLSXFileState { get { return ExcelUseXLSXFileState.CanUseAll; } }
        public bool DisplayAlerts { get; set; }
        public bool IgnoreRemoteRequests { get; set; }
        public int Hwnd { get; private set; }
        public bool ScreenUpdating { get; set; }
        public bool Interactive { get; set; }
        public ExcelWindowState WindowState { get; set; }

        /// <summary>
        /// Quit drops every book at once, unsaved ones included, and never asks about saving,
        /// whatever DisplayAlerts holds; Excel asks about unsaved books when alerts are on.
        /// </summary>
        public void Quit()
        {
            lock (Sync)
            {
                BookList.Clear();
                Active = null;
                HasQuit = true;
                Visible = false;
            }
        }

        public void Dispose() { }

        public IExcelRange ActiveCell { get { throw StandIn.NS(); } }
        public IExcelRange ActiveRange { get { IExcelSheet sheet = ActiveSheet; return sheet == null ? null : sheet.GetRange(1, 1); } }   // 選択は持たないので A1
        public IExcelCommandBars CommandBars { get { throw StandIn.NS(); } }
        public IExcelWorkSheetFunction WorkSheetFunction { get { throw StandIn.NS(); } }
        public bool UseWaitCursor { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string ActivePrinter { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double StandardFontSize { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string XLSSaveFormatName { get { throw StandIn.NS(); } }
        public IExcelDrawingObject SelectedDrawingObject { get { throw StandIn.NS(); } }
        public EXCEL_CUT_COPY_MODE CutCopyMode { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public Event_WorkbookBeforePrint OnWorkbookBeforePrint { get; set; }
        public Event_WorkbookBeforeSave OnWorkbookBeforeSave { get; set; }
        public Event_WorkbookOpen OnWorkbookOpen { get; set; }
        public Event_SheetBeforeDoubleClick OnSheetBeforeDoubleClick { get; set; }
        public Event_SheetBeforeRightClick OnSheetBeforeRightClick { get; set; }
        public Event_WorkbookBeforeClose OnWorkbookBeforeClose { get; set; }
        public Event_WorkbookActivate OnWorkbookActivate { get; set; }
        public Event_WindowActivate OnWindowActivate { get; set; }
        public Event_SheetSelectionChange OnSheetSelectionChange { get; set; }
        public double CentimetersToPoints(double centimeters) { return centimeters * 72d / 2.54d; }
        public double PointsToCentimeters(double points) { return points * 2.54d / 72d; }
        public bool IsDefaultSaveFormatXLSX() { return true; }
        public IExcelRange Intersect(IExcelRange range_A, IExcelRange range_B) { throw StandIn.NS(); }
        public void BeginUpdate() { ScreenUpdating = false; }
        public void EndUpdate() { ScreenUpdating = true; }
        public object InputBox(string Prompt, object Title, object Default, object Type) { throw StandIn.NS(); }
    }

    /// <summary>
    /// 開いているブックの一覧
    /// </summary>
    public class StandInBooks : IExcelBooks
    {
        readonly StandInApplication app;

        internal StandInBooks(StandInApplication app) { this.app = app; }

        public IExcelApplication Application { get { return app; } }
        public int Count { get { lock (app.Sync) { return app.BookList.Count; } } }
        public IExcelBook this[int index] { get { lock (app.Sync) { return app.BookList[index - 1]; } } }
        public IExcelBook Book(int index) { return this[index]; }
        public IExcelBook AddXLSBook() { return Add(false); }
        public IExcelBook AddXLSXBook() { return Add(true); }

        public IEnumerator<IExcelBook> GetEnumerator()
        {
            StandInBook[] list;
            lock (app.Sync) { list = app.BookList.ToArray(); }
            foreach (StandInBook b in list) yield return b;
        }

        public IExcelBook Open(string filename) { return Open(filename, false, true); }
        public IExcelBook OpenReadOnly(string filename) { return Open(filename, true, true); }
        public IExcelBook OpenNoUpdateLinks(string filename) { return Open(filename, false, false); }
        public IExcelBook Open(string filename, bool readOnly, bool showUpdateLinks) { return OpenWithPassword(filename, readOnly, showUpdateLinks, "", ""); }

        /// <summary>
        /// writePassword is ignored here, and readPassword is only compared with the password
        /// stored in the file; in Excel the write password decides whether the book opens for
        /// writing.
        /// </summary>
        public IExcelBook OpenWithPassword(string filename, bool readOnly, bool showUpdateLinks, string readPassword, string writePassword)
        {
            StandInBook book = StandInBook.Load(app, Path.GetFullPath(filename), readOnly, readPassword);
            Attach(book);
            return book;
        }

        public void Dispose() { }

        StandInBook Add(bool xlsx)
        {
            StandInBook book;
            lock (app.Sync) { book = new StandInBook(app, "Book" + (++app.BookCounter), xlsx); }
            // A new book always gets three sheets here; Excel takes the count from its setting for
            // new workbooks.
            for (int i = 1; i <= 3; i++)
            {
                book.SheetList.Add(new StandInSheet(book, "Sheet" + i));
            }
            Attach(book);
            return book;
        }

        void Attach(StandInBook book)
        {
            lock (app.Sync)
            {
                app.BookList.Add(book);
                app.Active = book;
            }
        }
    }

    /// <summary>
    /// ブックのウィンドウ (1 ブックに 1 つ)
    /// </summary>
    public class StandInWindow : IExcelWindow, IExcelWindows
    {
        readonly StandInBook book;

        internal StandInWindow(StandInBook book) { this.book = book; Visible = true; }

        public IExcelApplication Application { get { return book.Application; } }
        public EXCEL_WINDOW_VIEW View { get; set; }
        public bool Visible { get; set; }
        public void Activate() { book.Activate(); }
        public void Dispose() { }
        /// <summary>
        /// There is always exactly one window; in Excel a book can have several windows.
        /// </summary>
        public int Count { get { return 1; } }
        public IExcelWindow this[int Index] { get { if (Index != 1) throw new IndexOutOfRangeException(); return this; } }
        public IEnumerator<IExcelWindow> GetEnumerator() { yield return this; }

        public IExcelSheets SelectedSheets { get { throw StandIn.NS(); } }
        public IExcelRange VisibleRange { get { throw StandIn.NS(); } }
        public bool IsWorkbookWindow { get { return true; } }
        public int Zoom { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double Top { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double Left { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double Height { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double Width { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public IExcelDrawingObject SelectedDrawingObject { get { throw StandIn.NS(); } }
        public int WindowNumber { get { return 1; } }
        public int PointsToScreenPixelsX(int Points) { throw StandIn.NS(); }
        public int PointsToScreenPixelsY(int Points) { throw StandIn.NS(); }
        public object RangeFromPoint(int x, int y) { throw StandIn.NS(); }
    }

    /// <summary>
    /// リボンの有効・無効の判定に使う Excel の状態
    /// </summary>
    public class StandInUICondition : IExcelUICondition
    {
        readonly StandInApplication app;

        internal StandInUICondition(StandInApplication app) { this.app = app; }

        public IExcelApplication Application { get { return app; } }
        public bool CanOpenFile() { return !app.HasQuit; }
        public bool CanInsertCell() { IExcelSheet s = app.ActiveSheet; return s != null && !s.ProtectContents; }
        public bool CanAddNewSheet() { IExcelBook b = app.ActiveBook; return b != null && !b.ProtectStructure; }
        public bool CanCopySheet() { return CanAddNewSheet(); }
        public bool CanAddPicture() { return CanInsertCell(); }
        public bool CanAddNameRange() { return CanInsertCell(); }
        public bool CanReadSelectCell() { return app.ActiveSheet != null; }
        public bool CanOverWriteBook() { IExcelBook b = app.ActiveBook; return b != null && !b.ReadOnly; }
        public bool CanUserSetting() { return true; }
        public bool IsSingleWorkSheetSelect() { return app.ActiveSheet != null; }
        public void Dispose() { }
    }
}
