/*
 * Finds workbook names whose values differ from the Data of matching 工事情報Item entries, and writes
 * the item data back. ReplaceBookData can also write the data as a red note above each cell that
 * refers to the name. Each scan goes name by name: readName splits the name into sheet and data
 * name, the sheet must be a visible worksheet, the matching item is compared, and seachRange
 * locates the referring cells before any dialog or write. The instance methods use the caller's
 * application and parent their dialogs to its window through DammyExcelForm. The static methods
 * first build a list of UpdateInfo, then update it all at once or one entry at a time.
 * KojiBasalAttrMessageForm is the three-button dialog that returns the title of the button
 * pressed.
 */
using Valsano.Utils;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    public class KojiBasalAttrManager
    {
        /// <summary>
        /// Text passed to the wait animation each time it is shown or shown again during a scan.
        /// </summary>
        public const string REPLACEBASALATTR_MESSAGE = "工事情報検索中・・・";

        /// <summary>
        /// Application whose window owns the dialogs; its Visible state is switched on around each
        /// prompt when it started hidden.
        /// </summary>
        IExcelApplication workApp;
        /// <summary>
        /// Optional wait animation; every use is guarded by a null check, so null just means no
        /// animation.
        /// </summary>
        Valsano.Utils.IWaitAnimation wani;

        /// <summary>
        /// Keeps both references and at once sets Interactive to false on the application, which
        /// blocks keyboard and mouse input to it.
        /// </summary>
        public KojiBasalAttrManager( IExcelApplication workApp, Valsano.Utils.IWaitAnimation wani )
        {
            this.workApp = workApp;
            this.wani = wani;
            workApp.Interactive = false;
        }

        /// <summary>
        /// Same as the two-argument constructor with no wait animation.
        /// </summary>
        public KojiBasalAttrManager( IExcelApplication workApp) : this(workApp, null)
        {
        }

        /// <summary>
        /// For each item whose NameRange equals a name's data part but whose Data differs from the
        /// name's value, asks through KojiBasalAttrMessageForm how to apply the change. Returns
        /// true once any change is written. Errors on single items are collected and reported in
        /// one box at the end, and the sheet active on entry is activated again.
        /// </summary>
        public bool ReplaceBookData( string filename, IExcelBook targetBook, 工事情報Categories 工事情報Categories )
        {
            // Captured before any sheet is activated, so the user's view can be restored at the
            // end.
            IExcelSheet activeSheet = targetBook.ActiveSheet;

            if( wani != null )
                wani.ShowWaitAnimation(REPLACEBASALATTR_MESSAGE);

            // Wraps the application's window handle so that the dialogs below are owned by that
            // window.
            DammyExcelForm form = new DammyExcelForm( (int)workApp.Hwnd );

            bool isUpdate = false;
            bool isExError = false;
            string errorTarget = "";
            // Visibility on entry; a hidden application is made visible only while a dialog is
            // open and hidden again afterwards.
            bool lastVisible = workApp.Visible;
            List<IExcelRange> targetRangeList = null;
            foreach ( IExcelName excelName in targetBook.Names )
            {
                string name = "";
                string sheetname = "";
                string value = "";

                if( !readName( excelName, ref name, ref sheetname, ref value ) )
                    continue;

                // A sheet lookup that gives zero or a negative index skips the name, as do
                // non-worksheets and hidden sheets below.
                int sheetIndex = targetBook.Sheets.IndexOf( sheetname );
                if( sheetIndex <= 0 )
                    continue;

                IExcelSheet sheet = targetBook.Sheets[sheetIndex];

                if( sheet == null || !sheet.IsWorkSheet() )
                    continue;
               
                if( !sheet.Visible )
                    continue;

                // Activated so that later Select and Show calls act on this sheet; the animation
                // is shown again because a prompt for an earlier name closed it.
                sheet.Activate();
                if( wani != null )
                    wani.ShowWaitAnimation(REPLACEBASALATTR_MESSAGE);

                foreach ( 工事情報Category category in 工事情報Categories )
                {
                    foreach ( 工事情報Item item in category.Get工事情報Items() )
                    {
                        if( item.NameRange != name )
                            continue;

                        // Equal data means the name already holds the current value, so nothing is
                        // asked.
                        if( item.Data == value )
                            continue;

                        IExcelRange usedRange = sheet.UsedRange;
                        if( usedRange == null )
                            continue;

                        // Lists every cell that refers to =name and selects the first, so the user
                        // sees where the change lands before the dialog appears.
                        targetRangeList = seachRange(usedRange, name, true);
                        if( targetRangeList.Count <= 0 )
                            continue;

                        // Excel is brought forward and the animation closed so that neither hides
                        // the dialog.
                        ExcelUtils.SetForegroundExcelWindow(workApp);

                        if( wani != null )
                            wani.CloseWaitAnimation();

                        KojiBasalAttrMessageForm.ButtonInfos buttonInfos = new KojiBasalAttrMessageForm.ButtonInfos();
                        buttonInfos.Operation1.SetData( "朱書き挿入",
                            "この工事情報の上に変更を挿入します。" );
                        buttonInfos.Operation2.SetData( "置き換え",
                            "工事情報を置き換えます。" );
                        buttonInfos.Cancel.SetData( "キャンセル",
                            "この工事情報は変更しません。" );
                        string message = "工事情報 「" + item.Title + "」 のデータが変更されました。\n反映方法を選択してください。";

                        if( !lastVisible )
                            sheet.Application.Visible = true;
                        // Returns the title of the pressed button, or the Cancel title when the
                        // dialog is closed any other way, so the branches below compare titles. If
                        // Operation1 and Operation2 shared a title, the first branch would always
                        // win.
                        string ret = KojiBasalAttrMessageForm.ShowMessage( form, message, buttonInfos );
                        if( !lastVisible )
                            sheet.Application.Visible = false;

                        try
                        {
                            if( ret == buttonInfos.Operation1.Title )
                            {
                                // Each referring cell is shown, selected and given value as its
                                // Text, the name's value as read before any change.
                                for( int i = 0; i < targetRangeList.Count; i++ )
                                {
                                    targetRangeList[i].Show();
                                    targetRangeList[i].Select();
                                    targetRangeList[i].Text = value;
                                }

                                for( int i = 0; i < targetRangeList.Count; i++ )
                                {
                                    IExcelRange aboveRange = targetRangeList[i].Offset( 0, -1 );
                                    // The change note goes into the cell above. When that
                                    // cell is unavailable, non-empty or merged, a row is inserted
                                    // at the reference's row and the cell above is fetched again.
                                    if( aboveRange == null || !aboveRange.IsEmpty || aboveRange.MergeCells )
                                    {
                                        sheet.InsertRow( targetRangeList[i].Row );
                                        aboveRange = targetRangeList[i].Offset( 0, -1 );
                                    }
                                    aboveRange.Show();
                                    aboveRange.Select();
                                    aboveRange.NumberFormat = "General";
                                    aboveRange.Font.Color = ColorTranslator.ToOle( Color.Red );
                                    // The new data is written in red, as General format, into the
                                    // cell above.
                                    workApp.ActiveSheet.WriteSheetNameRange( item.NameRange, item.Data, aboveRange );
                                }
                            }
                            else if( ret == buttonInfos.Operation2.Title )
                            {
                                // Replaces the name's value. Reading it back into value makes
                                // later items with the same name compare against what the workbook
                                // now holds, not the old value.
                                excelName.Value = item.Data;
                                value = excelName.Value;
                            }
                            else
                                continue;

                            // Reached only when Operation1 or Operation2 finished without
                            // throwing; Cancel goes to the next item through continue.
                            isUpdate = true;
                        }
                        catch
                        {
                            // An exception, such as a write refused on a protected sheet, records
                            // the item title and sheet name for the summary and lets the scan go
                            // on.
                            isExError = true;
                            errorTarget += "\n" + item.Title + " : シート[" + sheet.Name + "]";
                            continue;
                        }
                    }
                }
            }

            if( wani != null )
                wani.CloseWaitAnimation();

            // One message lists all failures after the scan, so many failed items still give a
            // single dialog.
            if( isExError )
            {
                MessageBox.Show( form, "工事情報を更新することができない項目がありました。\nシートやブックが保護されている可能性があります。\n" +
                    filename + "\n" + errorTarget, "情報", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }

            // Restores the sheet that was active on entry, whatever sheets the scan activated.
            activeSheet.Activate();

            return isUpdate;
        }

        /// <summary>
        /// Runs the same scan as ReplaceBookData, but the only write is to the name's value. With
        /// isAsk true, each change is confirmed with a Yes/No box and the first referring cell is
        /// selected. With isAsk false, every differing item is written with no dialog or selection.
        /// Returns true if at least one name value was written.
        /// </summary>
        bool updateBookNameData( string filename, IExcelBook targetBook, 工事情報Categories 工事情報Categories, bool isAsk )
        {
            if( wani != null )
                wani.ShowWaitAnimation(REPLACEBASALATTR_MESSAGE);

            bool ret = false;

            IExcelSheet activeSheet = targetBook.ActiveSheet;

            DammyExcelForm form = new DammyExcelForm( (int)workApp.Hwnd );

            bool isExError = false;
            bool lastVisible = workApp.Visible;

            string errorTarget = "";
            // Held in a variable so that the collection can be disposed after the loop.
            var names = targetBook.Names;
            foreach ( IExcelName excelName in names )
            {
                string name = "";
                string sheetname = "";
                string value = "";

                if( !readName( excelName, ref name, ref sheetname, ref value ) )
                    continue;

                int sheetIndex = targetBook.Sheets.IndexOf( sheetname );
                if( sheetIndex <= 0 )
                    continue;

                IExcelSheet sheet = targetBook.Sheets[sheetIndex];

                if( sheet == null || !sheet.IsWorkSheet() )
                    continue;

                if( !sheet.Visible )
                    continue;

                sheet.Activate();

                if( wani != null )
                    wani.ShowWaitAnimation(REPLACEBASALATTR_MESSAGE);

                foreach ( 工事情報Category category in 工事情報Categories )
                {
                    foreach ( 工事情報Item item in category.Get工事情報Items() )
                    {
                        if( item.NameRange != name )
                            continue;

                        if( item.Data == value )
                            continue;

                        // An item is written only when some cell in the used range refers to
                        // =name; isAsk also decides whether the first hit is selected.
                        if( seachRange( sheet.UsedRange, name, isAsk ).Count <= 0 )
                            continue;

                        // Without isAsk the answer is taken as Yes.
                        DialogResult isChange;
                        if( isAsk )
                        {
                            if( wani != null )
                                wani.CloseWaitAnimation();
                            ExcelUtils.SetForegroundExcelWindow(workApp);

                            if( !lastVisible )
                                sheet.Application.Visible = true;

                            isChange = MessageBox.Show( form, "工事情報 「" + item.Title + "」 のデータが変更されました。\n変更内容を取り込みます。\n\nよろしいですか？\n\nはい … 工事情報を置き換えます。\nいいえ … この情報は変更しません。", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question );

                            if( !lastVisible )
                                sheet.Application.Visible = false;
                        }
                        else
                            isChange = DialogResult.Yes;

                        if( isChange == DialogResult.Yes )
                        {
                            try
                            {
                                // Unlike ReplaceBookData, value is not read back here, so a second
                                // item matching the same name still compares against the value
                                // read before this write.
                                excelName.Value = item.Data;
                                ret = true;
                            }
                            catch
                            {
                                isExError = true;
                                errorTarget += "\n" + item.Title + " : シート[" + sheet.Name + "]";
                                continue;
                            }
                        }
                    }
                }
            }
            // Released once every name has been visited.
            names.Dispose();

            if( wani != null )
                wani.CloseWaitAnimation();

            if( isExError )
            {
                MessageBox.Show( form, "工事情報を更新することができない項目がありました。\nシートやブックが保護されている可能性があります。\n" +
                    filename + "\n" + errorTarget, "情報", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }

            activeSheet.Activate();

            return ret;
        }

        /// <summary>
        /// Returns every cell in the range whose formula refers to "=" + searchData. The top-left
        /// cell is checked on its own, because the loop stops as soon as the search reaches that
        /// cell again (or its own first hit, when it wraps round without that cell); this also keeps
        /// it from being added twice.
        /// </summary>
        List<IExcelRange> seachRange( IExcelRange range, string searchData, bool isSelect=true )
        {
            // Example: in A1:D10 with =Koji in A1 and C5, A1 is added first. Find returns C5,
            // which is added, and FindNext then returns A1, which ends the loop with A1 and C5
            // listed.
            List<IExcelRange> list = new List<IExcelRange>();
            
            // GetRange takes column then row here, giving the single top-left cell of the range.
            IExcelRange targetRange = range.Worksheet.GetRange( range.Column, range.Row );
            if( targetRange.FormulaR1C1 == "=" + searchData )
                list.Add( targetRange );

            IExcelRange firstFound = null;
            for( IExcelRange target = range.Find( "="+searchData ); target != null; target= range.FindNext( target ) )
            {
                if( target.Column == range.Column && target.Row == range.Row )
                    break;

                if( firstFound == null )
                    firstFound = target;
                else if( target.Column == firstFound.Column && target.Row == firstFound.Row )
                    break;

                list.Add( target );
            }
            // Ends the search on this range before the result is used.
            range.FindClose();
            if( 0 < list.Count )
            {
                // Only the first hit is selected and scrolled into view; with no hits nothing is
                // selected.
                if( isSelect )
                {
                    list[0].Select();
                    list[0].Show();
                }
            }

            return list;
        }
        
        /// <summary>
        /// Asks about each changed item and writes only the confirmed ones into the open
        /// targetBook; it does not save.
        /// </summary>
        public bool ReplaceNameData( string filename, IExcelBook targetBook, 工事情報Categories 工事情報Categories )
        {
            return updateBookNameData( filename, targetBook, 工事情報Categories, true );
        }

        // そのまま更新する
        public bool ForceReplaceNameData( string filename, 工事情報Categories 工事情報Categories )
        {
            // Opens with no passwords and uses the file name in messages.
            return ForceReplaceNameData( filename, 工事情報Categories, null, null, null);
        }

        // そのまま更新する
        public bool ForceReplaceNameData( string filename, 工事情報Categories 工事情報Categories, string dispName )
        {
            // No passwords; a non-empty dispName is shown in messages instead of the file name.
            return ForceReplaceNameData( filename, 工事情報Categories, null, null, dispName);
        }

        // そのまま更新する
        public bool ForceReplaceNameData( string filename, 工事情報Categories 工事情報Categories, string readPassword, string writePassword, string dispName)
        {
            if( wani != null )
                wani.ShowWaitAnimation(REPLACEBASALATTR_MESSAGE);

            // Messages name the book by dispName, or by the file name without its folder when
            // dispName is null or empty.
            string name = dispName;
            if( System.String.IsNullOrEmpty(name) )
                name = Path.GetFileName(filename);

            // ブックを開く
            IExcelBook book=null;
            // The plain Open is used only when both passwords are null or empty; if either is
            // given, OpenWithPassword gets both.
            if( (readPassword == null || readPassword == "") && (writePassword == null || writePassword == "") )
            {
                book = workApp.Books.Open(filename, false, false);
            }
            else
            {
                book = workApp.Books.OpenWithPassword(filename, false, false, readPassword, writePassword);
            }
            // A failed open shows a message and returns false before any book is touched.
            if( book == null)
            {
                if( wani != null )
                    wani.CloseWaitAnimation();
                MessageBoxEx.Show("工事情報更新で、ファイルが開けませんでした。\n\n" + name);
                return false;
            }

            bool ret = false;
            
            // 読み取り専用か
            if( book.ReadOnly )
            {
                // A read-only book is not updated and false is returned, but it still passes
                // through the close below.
                if( wani != null )
                    wani.CloseWaitAnimation();
                MessageBoxEx.Show("ファイルが読み取り専用で開かれたため、工事情報更新できませんでした。\n\n" + name );
            }
            else
            {
                // 工事情報を更新して閉じる
                if( updateBookNameData( filename, book, 工事情報Categories, false ) )
                {
                    // 保存
                    book.Save();
                    // Reached only when updateBookNameData wrote a name and Save returned; a book
                    // with no changes is neither saved nor reported as updated.
                    ret = true;
                }
            }

            // 閉じる
            book.Saved = true;
            // Saved is set to true just before this, so Close does not prompt about unsaved
            // changes.
            book.Close();

            if( wani != null )
                wani.CloseWaitAnimation();

            return ret;
        }

        /// <summary>
        /// Works on an already open book with the categories of a new 工事情報Manager. Yes writes every
        /// listed change, No steps through them asking one by one, and Cancel leaves the book as it
        /// is. When nothing differs, it only says so.
        /// </summary>
        public static void UpdateKojiInfo( IExcelBook excelBook )
        {
            List<UpdateInfo> updateinfo = checkUpdateKojiInfo( excelBook );
            if( updateinfo.Count > 0 )
            {
                // Pending window messages are processed before the box is shown.
                Application.DoEvents();
                DialogResult ret = MessageBoxEx.Show( "工事情報が変更されています。\n工事情報をすべて更新しますか？\n\n" +
                    "はい … 全ての情報を更新します。\nいいえ … 工事情報ごとに更新するか確認します。\nｷｬﾝｾﾙ … 何もしません。", 
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3 );

                if( ret == DialogResult.Yes )
                    updateAllKojiInfo( updateinfo );

                if( ret == DialogResult.No )
                {
                    updateAasksKojiInfo( updateinfo );
                    return;
                }
            }
            else
            {
                Valsano.Utils.MessageBoxEx.Show( "変更された工事情報はありませんでした。" );
            }
        }

        /// <summary>
        /// One pending change: the workbook name to write, the item that supplies the new Data, and
        /// the cell shown to the user when asking.
        /// </summary>
        public struct UpdateInfo
        {
            public IExcelName Name;
            public 工事情報Item Item;
            public IExcelRange UpadateRange;

            public UpdateInfo( IExcelName name, IExcelRange upadateRange, 工事情報Item item)
            {
                Name = name;
                Item = item;
                UpadateRange = upadateRange;
            }
        }

        /// <summary>
        /// Adds an UpdateInfo for each name and item pair where NameRange matches the name, Data
        /// differs from the name's value, and a referring cell is found on the name's sheet. A name
        /// matched by several items gives several entries.
        /// </summary>
        static List<UpdateInfo> checkUpdateKojiInfo( IExcelBook excelBook )
        {
            List<UpdateInfo> ret = new List<UpdateInfo>();
            工事情報Manager kojiBasalAttrInfo = new 工事情報Manager();

            var names = excelBook.Names;
            foreach ( IExcelName excelName in names )
            {
                string name = "";
                string sheetname = "";
                string value = "";

                if( !readName( excelName, ref name, ref sheetname, ref value ) )
                    continue;

                // Null for a missing, non-work or hidden sheet, and the name is skipped.
                IExcelRange searchRange = getWorkSheetRange(excelBook, sheetname);

                if( searchRange == null )
                    continue;

                foreach ( 工事情報Category category in kojiBasalAttrInfo.Categories )
                {
                    foreach ( 工事情報Item item in category.Get工事情報Items() )
                    {
                        if( item.NameRange != name )
                            continue;

                        if( item.Data == value )
                            continue;

                        // Single-result overload: null means no cell refers to the name, so the
                        // pair is not listed.
                        IExcelRange targetRange = seachRange( searchRange, name );

                        if( targetRange == null )
                            continue;

                        ret.Add( new UpdateInfo( excelName, targetRange, item ) );
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the used range of the named sheet, or null when the index is zero or below or
        /// the sheet is not a visible worksheet.
        /// </summary>
        static IExcelRange getWorkSheetRange( IExcelBook book, string sheetName )
        {
            int sheetIndex = book.Sheets.IndexOf( sheetName );
            if( sheetIndex <= 0 )
                return null;

            IExcelSheet sheet = book.Sheets[sheetIndex];

            if( sheet == null || !sheet.IsWorkSheet() )
                return null;

            if( !sheet.Visible )
                return null;

            return sheet.UsedRange;
        }

        /// <summary>
        /// Returns one range. If the top-left cell's formula is =searchData, that cell is returned,
        /// widened to its merge area when merged. Otherwise the first Find hit is returned, which
        /// is null when nothing matches.
        /// </summary>
        static IExcelRange seachRange( IExcelRange range, string searchData)
        {
            IExcelRange targetRange = range.Worksheet.GetRange( range.Column, range.Row );
            if( targetRange.FormulaR1C1 == "=" + searchData )
            {
                if( targetRange.MergeCells )
                    targetRange = targetRange.MergeArea;
            }
            else
            {
                targetRange = range.Find( "=" + searchData ); // 検索文字列を=付きにする。それ以外だと「工事名称」が「工事２名称」にも反応してしまう。
                range.FindClose();
            }

            return targetRange;
        }

        /// <summary>
        /// Writes every item's Data into its name with no further prompt, then confirms in a
        /// message box.
        /// </summary>
        static void updateAllKojiInfo( List<UpdateInfo> updateinfo )
        {
            foreach ( UpdateInfo update in updateinfo )
            {
                update.Name.Value = update.Item.Data;
            }
            Application.DoEvents();
            MessageBoxEx.Show( "工事情報を更新しました。" );
        }

        /// <summary>
        /// Asks about each change in list order. sheetname remembers the last activated sheet, so a
        /// sheet is activated only when the next entry lies on a different one.
        /// </summary>
        static void updateAasksKojiInfo( List<UpdateInfo> updateinfo )
        {
            string sheetname = "";
            foreach ( UpdateInfo update in updateinfo )
            {
                IExcelSheet targetSheet = update.UpadateRange.Worksheet;
                if( !sheetname.Equals( targetSheet.Name ) )
                {
                    sheetname = targetSheet.Name;
                    targetSheet.Activate();
                }
                // The cell is selected and scrolled into view so the user sees it while answering.
                update.UpadateRange.Select();
                update.UpadateRange.Show();

                if( DialogResult.Yes == MessageBoxEx.Show( "工事情報 「" + update.Item.Title + "」 のデータが変更されました。\n更新します。\n\nよろしいですか？",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
                    update.Name.Value = update.Item.Data;
            }
        }

        /// <summary>
        /// Splits a name such as Sheet1!Koji or 'My Sheet'!Koji into sheetName and dataName, and
        /// always copies the name's value into nowValue. Results are appended, so callers pass
        /// empty strings. Returns true only when at least one character follows the separator, so a
        /// name without '!' gives false.
        /// </summary>
        static bool readName( IExcelName name, ref string dataName, ref string sheetName, ref string nowValue )
        {
            bool ret = false;
            nowValue = name.Value;
            string str = name.Name;

            bool isNameCheck = false;
            // Quoted form: the opening quote is dropped, a doubled quote stands for one quote, and
            // a single quote closes the sheet name. Example: 'A''s'!X gives sheetName A's and
            // dataName X.
            if( str[0] == '\'' )
            {
                str = str.Remove( 0, 1 );
                for( int i = 0; i < str.Length; i++ )
                {
                    if( !isNameCheck )
                    {
                        if( str[i] == '\'' )
                        {
                            // After the removal, the character now at i decides: another quote is
                            // kept as a literal, while anything else, the '!', ends the sheet name
                            // and is passed over by the loop's increment.
                            str = str.Remove( i, 1 );
                            if( str[i] == '\'' )
                                sheetName += str[i];
                            else
                                isNameCheck = true;
                        }
                        else
                            sheetName += str[i];
                    }
                    else
                    {
                        dataName += str[i];
                        ret = true;
                    }
                }
            }
            else
            {
                // Unquoted form: everything before the first '!' is the sheet name and everything
                // after it the data name, so Sheet1!Koji gives Sheet1 and Koji.
                for( int i = 0; i < str.Length; i++ )
                {
                    if( !isNameCheck )
                    {
                        if( str[i] == '!' )
                            isNameCheck = true;
                        else
                            sheetName += str[i];
                    }
                    else
                    {
                        dataName += str[i];
                        ret = true;
                    }
                }
            }
            

            return ret;
        }

        /// <summary>
        /// Presents a raw window handle as an IWin32Window, so MessageBox.Show and ShowDialog can
        /// take the application's window as owner.
        /// </summary>
        public class DammyExcelForm : System.Windows.Forms.IWin32Window
        {
            private IntPtr handle = IntPtr.Zero;

            /// <summary>
            /// The handle arrives as an int and is converted back to IntPtr.
            /// </summary>
            public DammyExcelForm( int hwnd )
            {
                handle = (IntPtr)hwnd;
            }

            public IntPtr Handle
            {
                get { return handle; }
            }
        }
    }

    /// <summary>
    /// A modal three-button dialog whose result is the caption of the clicked button.
    /// </summary>
    public class KojiBasalAttrMessageForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Button btnOperation1;
        private System.Windows.Forms.Button btnOperation2;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Fills in the message, the three captions, and a description block with one "title …
        /// description" line per button, then shows the dialog modally over owner. button is preset
        /// to the Cancel title, so closing through the title bar or Escape returns that title.
        /// </summary>
        public static string ShowMessage( IWin32Window owner, string message, ButtonInfos buttonInfos )
        {
            KojiBasalAttrMessageForm form = new KojiBasalAttrMessageForm();
            form.lblMessage.Text = message;
            form.btnOperation1.Text = buttonInfos.Operation1.Title;
            form.btnOperation2.Text = buttonInfos.Operation2.Title;
            form.btnCancel.Text = buttonInfos.Cancel.Title;

            form.lblDescription.Text = "　" + buttonInfos.Operation1.Title + " … " + buttonInfos.Operation1.Description + "\n" +
                "　" + buttonInfos.Operation2.Title + " … " + buttonInfos.Operation2.Description + "\n" +
                "　" + buttonInfos.Cancel.Title + " … " + buttonInfos.Cancel.Description;

            form.button = buttonInfos.Cancel.Title;
            form.ShowDialog( owner );

            return form.button;
        }

        /// <summary>
        /// Caption of the last clicked button; set by Form_Click and read after ShowDialog returns.
        /// </summary>
        string button = "";
        private KojiBasalAttrMessageForm()
        {
            InitializeComponent();
            // TopMost stays on only until the form is first shown, which brings it to the front
            // once without keeping it above other windows.
            this.TopMost = true;
        }

        /// <summary>
        /// Paints the standard information icon at the picture box's top-left corner.
        /// </summary>
        void picIcon_Paint( object sender, PaintEventArgs e )
        {
            e.Graphics.DrawIcon( SystemIcons.Information, 0, 0 );
        }

        void KojiBasalAttrMessageForm_Shown( object sender, EventArgs e )
        {
            this.TopMost = false;
        }

        /// <summary>
        /// Shared click handler for all three buttons; records the caption and closes the form.
        /// </summary>
        void Form_Click( object sender, EventArgs e )
        {
            if( sender is Button )
                button = (sender as Button).Text;

            this.Close();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout; the texts set here are defaults that ShowMessage overwrites before the
        /// form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOperation2 = new System.Windows.Forms.Button();
            this.btnOperation1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Location = new System.Drawing.Point( 64, 14 );
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size( 304, 36 );
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "工事情報が変更されました。反映方法を選択してください。\r\n";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDescription.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192))))
                );
            this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDescription.Location = new System.Drawing.Point( 62, 54 );
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding( 5 );
            this.lblDescription.Size = new System.Drawing.Size( 306, 50 );
            this.lblDescription.TabIndex = 7;
            this.lblDescription.Text = "　設計変更 … 新しく「設計変更」を追加します。\r\n　情報更新 … 最新の履歴の工事情報を変更します。\r\n　キャンセル … 工事情報は反映しません。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point( 12, 12 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size( 36, 36 );
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler( this.picIcon_Paint );
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font( "MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)) );
            this.btnCancel.Image = null;
            this.btnCancel.Location = new System.Drawing.Point( 295, 116 );
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size( 89, 42 );
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler( this.Form_Click );
            // 
            // btnOperation2
            // 
            this.btnOperation2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOperation2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOperation2.Font = new System.Drawing.Font( "MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)) );
            this.btnOperation2.Image = null;
            this.btnOperation2.Location = new System.Drawing.Point( 165, 116 );
            this.btnOperation2.Name = "btnOperation2";
            this.btnOperation2.Size = new System.Drawing.Size( 124, 42 );
            this.btnOperation2.TabIndex = 9;
            this.btnOperation2.Text = "情報更新";
            this.btnOperation2.UseVisualStyleBackColor = true;
            this.btnOperation2.Click += new System.EventHandler( this.Form_Click );
            // 
            // btnOperation1
            // 
            this.btnOperation1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOperation1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOperation1.Font = new System.Drawing.Font( "MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)) );
            this.btnOperation1.Image = null;
            this.btnOperation1.Location = new System.Drawing.Point( 35, 116 );
            this.btnOperation1.Name = "btnOperation1";
            this.btnOperation1.Size = new System.Drawing.Size( 124, 42 );
            this.btnOperation1.TabIndex = 8;
            this.btnOperation1.Text = "設計変更";
            this.btnOperation1.UseVisualStyleBackColor = true;
            this.btnOperation1.Click += new System.EventHandler( this.Form_Click );
            // 
            // KojiBasalAttrMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size( 410, 169 );
            this.Controls.Add( this.btnCancel );
            this.Controls.Add( this.btnOperation2 );
            this.Controls.Add( this.btnOperation1 );
            this.Controls.Add( this.lblDescription );
            this.Controls.Add( this.lblMessage );
            this.Controls.Add( this.pictureBox1 );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KojiBasalAttrMessageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "確認";
            this.Shown += new System.EventHandler( this.KojiBasalAttrMessageForm_Shown );
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout( false );

        }

        /// <summary>
        /// Caption and description for each button; titles double as return values, so distinct
        /// titles keep the results apart.
        /// </summary>
        public class ButtonInfos
        {
            public ButtonInfo Operation1 = new ButtonInfo();
            public ButtonInfo Operation2 = new ButtonInfo();
            public ButtonInfo Cancel = new ButtonInfo();

            public class ButtonInfo
            {
                public void SetData( string title, string description )
                {
                    Title = title;
                    Description = description;
                }

                public string Title = "";
                public string Description = "";
            }
        }
    }
}
