/*
 * Declares the contract for an application wrapper and the callback delegate types it exposes.
 * Callers reach workbooks, sheets, ranges and windows through Books and the Active* properties,
 * and hook events by assigning the On* properties. Those properties are plain delegate slots, not
 * C# events, so any holder of the object can read, replace or clear a handler. It extends
 * IDisposable, so whoever creates an instance should dispose it.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using Valsano.Utils.Office.Excel.Control;

namespace Valsano.Utils.Office.Excel.Interface
{
    #region Delegate
    public delegate void Event_WorkbookOpen(IExcelBook workBook);
    public delegate void Event_WorkbookActivate(IExcelBook workBook);
    /// <summary>
    /// Only cancel is passed by ref, so the raiser sees a handler's change to it; saveAsUI arrives
    /// by value and assigning it has no effect outside the handler.
    /// </summary>
    public delegate void Event_WorkbookBeforeSave(IExcelBook workBook, bool saveAsUI, ref bool cancel);
    public delegate void Event_WorkbookBeforePrint(IExcelBook workBook, ref bool cancel);
    public delegate void Event_WorkbookBeforeClose(IExcelBook workBook, ref bool cancel);
    public delegate void Event_WindowActivate(IExcelBook workBook, IExcelWindow window);
    /// <summary>
    /// Here and in the next two delegates the sheet is typed as object, so a handler must cast it;
    /// the range is already an IExcelRange.
    /// </summary>
    public delegate void Event_SheetBeforeDoubleClick(object Ws, IExcelRange range, ref bool cancel);
    public delegate void Event_SheetBeforeRightClick(object Sh, IExcelRange range, ref bool cancel);
    public delegate void Event_SheetSelectionChange(Object Sh, IExcelRange range);
    #endregion Delegate

    public interface IExcelApplication : IDisposable
    {
        IExcelBooks Books { get; }

        IExcelBook ActiveBook { get; }

        IExcelSheet ActiveSheet { get; }

        IExcelRange ActiveCell { get; }

        IExcelRange ActiveRange { get; }

        IExcelWindow ActiveWindow { get; }

        IExcelCommandBars CommandBars { get; }

        IExcelUICondition UICondition { get; }

        IExcelWorkSheetFunction WorkSheetFunction { get; }

        IExcelCustomTaskPaneManager CustomTaskPaneManager { get; }

        void SetCustomTaskPaneManager(object paneManager);

        bool Visible { get; set; }

        bool UseWaitCursor { get; set; }

        ExcelUseXLSXFileState UseXLSXFileState { get; }

        string ActivePrinter { get; set; }

        bool DisplayAlerts { get; set; }

        bool IgnoreRemoteRequests { get; set; }

        void Quit();

        int Hwnd { get; }

        bool ScreenUpdating { get; set; }

        double CentimetersToPoints(double centimeters);

        double PointsToCentimeters(double points);

        double StandardFontSize { get; set; }



        bool IsDefaultSaveFormatXLSX();

        string XLSSaveFormatName { get; }

        IExcelRange Intersect(IExcelRange range_A, IExcelRange range_B);

        bool Interactive { get; set; }

        /// <summary>
        /// BeginUpdate and EndUpdate are declared as a pair with no token linking them. A caller
        /// that calls BeginUpdate should call EndUpdate in a finally block, so an exception cannot
        /// skip it.
        /// </summary>
        void BeginUpdate();

        void EndUpdate();

        IExcelDrawingObject SelectedDrawingObject { get; }

        object InputBox([In]string Prompt, [Optional][In] object Title, [Optional][In] object Default, [Optional][In] object Type);

        EXCEL_CUT_COPY_MODE CutCopyMode { get; set; }

        ExcelWindowState WindowState { get; set; }

        /// <summary>
        /// Assigning replaces the stored handler. Writing OnWorkbookBeforePrint += h reads the
        /// property, combines the two delegates and writes the result back, so earlier handlers are
        /// kept.
        /// </summary>
        Event_WorkbookBeforePrint OnWorkbookBeforePrint { get; set; }

        Event_WorkbookBeforeSave OnWorkbookBeforeSave { get; set; }
        
        Event_WorkbookOpen OnWorkbookOpen { get; set; }

        Event_SheetBeforeDoubleClick OnSheetBeforeDoubleClick { get; set; }

        Event_SheetBeforeRightClick OnSheetBeforeRightClick { get; set; }

        Event_WorkbookBeforeClose OnWorkbookBeforeClose { get; set; }

        Event_WorkbookActivate OnWorkbookActivate { get; set; }

        Event_WindowActivate OnWindowActivate { get; set; }

        Event_SheetSelectionChange OnSheetSelectionChange { get; set; }
    }
}
