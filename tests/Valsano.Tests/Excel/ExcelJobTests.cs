/*
 * Runs ExcelUtils, LormedorExcelAddInManager, ExcelRangeUtils and the print controller against the
 * Excel implementation loaded from the test assembly's folder, which the constructor selects
 * through UseStandIn. Books are written by WriteBook as small XML files in new temporary folders,
 * so every test starts from known content. The shared background and invisible Excel instances are
 * process-wide, so several tests end with QuitBackApplication, and the "Excel" collection makes
 * the tests run one at a time.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Valsano.Drawing;
using Valsano.Utils;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Office.Excel.Print;
using Xunit;
using static Valsano.Tests.Excel.ExcelTestSupport;

namespace Valsano.Tests.Excel
{
    /// <summary>Jobs 1-5, 7, 8 of 009 on the Excel stand-in.</summary>
    [Collection("Excel")]
    public class ExcelJobTests
    {
        /// <summary>
        /// One visible sheet "A" with "data" in column 1, row 1: the smallest book that still
        /// counts as having content.
        /// </summary>
        const string DataSheet = "<sheet name=\"A\"><c c=\"1\" r=\"1\">data</c></sheet>";

        /// <summary>
        /// xUnit creates a new instance for each test, so the plug-in path and the retry count of
        /// zero are set again before every test.
        /// </summary>
        public ExcelJobTests() { UseStandIn(); }

        [Fact]
        public void ExecuteNewApplicationWaitFor_OpensTheFileAndRunsTheEvents()
        {
            string file = WriteBook(TempDir(), "open.xlsx", "", DataSheet);
            string opened = null;
            bool shown = false;
            // The callbacks record which book the launched application had open and whether the
            // after-show event ran; both are checked after the call returns.
            var events = new ExcelUtils.ExcelExecuteEvents { ExcelExecutedCallBack = app => opened = app.ActiveBook.FullName, AfterExcelShowCallBack = app => shown = true };
            ExcelUtils.ExecuteNewApplicationWaitFor(file, false, null, true, false, "", events);
            Assert.Equal(file, opened);
            Assert.True(shown);

            LormedorExcelAddInManager.StartLormedorAddIn();
            LormedorExcelAddInManager.ExecuteNewApplicationWaitFor(file, false, null, true, false, "");
            // After StartLormedorAddIn, launching through the manager still reports that no add-in
            // is loaded, because this Excel loads none.
            Assert.False(LormedorExcelAddInManager.IsAddInLoaded());
        }

        [Fact]
        public void ExecuteNewApplicationWaitFor_WaitsAndReportsTheAddInLoadState()
        {
            // waitFor=true: the caller's visible forms are hidden while Excel runs and shown again after the wait
            string file = WriteBook(TempDir(), "wait.xlsx", "", DataSheet);
            var form = new System.Windows.Forms.Form();
            form.Show();
            bool hidden = false;
            // Visibility is read inside the callback while Excel is running, so it captures the
            // hidden state; the next assert then checks that the form is shown again.
            var events = new ExcelUtils.ExcelExecuteEvents { ExcelExecutedCallBack = app => hidden = !form.Visible };
            ExcelUtils.ExecuteNewApplicationWaitFor(file, true, null, false, false, "", events);
            Assert.True(hidden);
            Assert.True(form.Visible);
            form.Close();

            var states = new List<LormedorExcelAddInManager.AddInLoadState>();
            // OnLoadAddIn is a static hook, so it is reset to null in finally and cannot record
            // anything in later tests.
            LormedorExcelAddInManager.OnLoadAddIn = (state, waitani) => states.Add(state);
            try
            {
                // WithExcelVersion sets CurVer to Excel.Application.12 for this call only and
                // restores the earlier registry value afterwards.
                WithExcelVersion("Excel.Application.12", () => LormedorExcelAddInManager.ExecuteNewApplicationWaitFor(file, true, null, false, false, ""));
            }
            finally
            {
                LormedorExcelAddInManager.OnLoadAddIn = null;
            }
            // The stand-in Excel loads no add-in: the report after the polls is a loading error
            Assert.Equal(LormedorExcelAddInManager.AddInLoadState.LoadingError, Assert.Single(states));
        }

        [Fact]
        public void BackgroundAndInvisibleInstances_AreSharedOrPrivateAndQuit()
        {
            IExcelApplication back = ExcelUtils.GetBackApplication();
            // GetBackApplication returns the same non-interactive instance on every call, while
            // GetInvisibleApplication gives a separate one.
            Assert.Same(back, ExcelUtils.GetBackApplication());
            Assert.False(back.Interactive);
            IExcelApplication own = ExcelUtils.GetInvisibleApplication();
            Assert.NotSame(back, own);
            own.Books.AddXLSBook();
            ExcelUtils.QuitInvisibleApplication(own);
            // Quitting the private instance closes its books, so the count drops to 0.
            Assert.Equal(0, own.Books.Count);
            ExcelUtils.QuitBackApplication();

            IExcelApplication printing;
            using (var controller = new PrintExcelController())
            {
                printing = controller.Application;
                Assert.NotSame(back, printing);
                // The controller makes one XLS book and one XLSX book in its own application,
                // which gives the count of 2; disposing the controller closes both, leaving 0.
                Assert.True(controller.CreateNewBook().IsXLSFileFormat());
                Assert.True(controller.CreateNewBookXLSX().IsXLSXFileFormat());
                Assert.Equal(2, printing.Books.Count);
            }
            Assert.Equal(0, printing.Books.Count);
        }

        [Fact]
        public void CombineExcelFiles_TakesValidBooksAndListsTheRest_ImportBooksAppends()
        {
            string dir = TempDir();
            string good = WriteBook(dir, "good.xlsx", "", DataSheet + "<sheet name=\"Empty\"/>");
            string shared = WriteBook(dir, "shared.xlsx", "shared=\"true\"", "<sheet name=\"S\"><c c=\"1\" r=\"1\">x</c></sheet>");
            string missing = Path.Combine(dir, "missing.xlsx");
            string target = Path.Combine(dir, "combined.xlsx");
            var errors = new List<string>();
            bool linkLeft = true;
            // Inputs: good has sheet "A" with data plus an empty sheet, shared is marked shared,
            // and missing does not exist. Only good is combined, the other two come back in errors
            // in input order, and linkLeft ends false.
            Assert.True(ExcelUtils.CombineExcelFiles(target, true, new List<string> { good, shared, missing }, ref errors, ref linkLeft));
            Assert.Equal(new[] { shared, missing }, errors);
            Assert.False(linkLeft);

            IExcelApplication app = ExcelUtils.GetInvisibleApplication();
            IExcelBook combined = app.Books.OpenReadOnly(target);
            // The empty sheet from good is not carried over, so the combined book holds only "A".
            Assert.Equal(new[] { "A" }, SheetNames(combined));
            Assert.True(combined.IsXLSXFileFormat());

            // ImportBooks then runs with a plain LormedorEnvironment set for the whole process.
            LormedorEnvironmentWrapper.SetEnvironment(new LormedorEnvironment());
            IExcelBook book = app.Books.AddXLSXBook();
            errors.Clear();
            ExcelUtils.ImportBooks(book, new List<string> { good }, true, ref errors);
            Assert.Empty(errors);
            // A new XLSX book starts with Sheet1 to Sheet3, and the imported "A" is appended after
            // them; the empty sheet is skipped again.
            Assert.Equal(new[] { "Sheet1", "Sheet2", "Sheet3", "A" }, SheetNames(book));
            ExcelUtils.QuitInvisibleApplication(app);
            ExcelUtils.QuitBackApplication();
        }

        [Fact]
        public void PrintBackGround_PrintsTheFirstVisibleSheetWithData()
        {
            string dir = TempDir();
            // H is hidden, E is empty, and P holds 印刷 in column 2, row 3, while Q also has data.
            // The output must come from P, the first sheet that is both visible and not empty.
            string file = WriteBook(dir, "print.xls", "", "<sheet name=\"H\" visible=\"false\"><c c=\"1\" r=\"1\">hidden</c></sheet><sheet name=\"E\"/><sheet name=\"P\"><c c=\"2\" r=\"3\">印刷</c></sheet><sheet name=\"Q\"><c c=\"1\" r=\"1\">q</c></sheet>");
            var settings = new PrinterSettings { PrintToFile = true, PrintFileName = Path.Combine(dir, "out.prn") };
            ExcelUtils.PrintBackGround(file, settings);
            ExcelUtils.QuitBackApplication();
            // The print file begins with the cell address, a tab and then the text, so column 2,
            // row 3 appears as B3.
            Assert.StartsWith("B3\t印刷", File.ReadAllText(settings.PrintFileName));
        }

        [Fact]
        public void WritePicturesNewSheet_PutsOnePicturePerPageAndDeletesTheFiles()
        {
            string dir = TempDir();
            var files = new List<string>();
            for (int i = 0; i < 2; i++)
            {
                files.Add(Path.Combine(dir, i + ".png"));
                using (var bmp = new Bitmap(30, 40)) bmp.Save(files[i], ImageFormat.Png);
            }
            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            app.Books.AddXLSXBook();
            // Two 30 by 40 PNG files are placed on a copy of Sheet1, which is named "Sheet1 (2)".
            ExcelUtils.WritePicturesNewSheet(app, files.ToArray(), "Sheet1", false);

            IExcelSheet sheet = app.ActiveBook.Sheets[app.ActiveBook.Sheets.IndexOf("Sheet1 (2)")];
            Assert.Equal(EXCEL_PAGE_ORIENTATION.XL_PORTRAIT, sheet.PageSetup.Orientation);
            // A page is 54 rows by 34 columns, and each picture starts on its own page. The second
            // picture's top is therefore 54 rows times 13.5 points, which is 729.
            Assert.Equal(54, ExcelUtils.GetPageRowCount(sheet));
            Assert.Equal(34, ExcelUtils.GetPageColCount(sheet));
            Assert.Equal(2, sheet.Shapes.Count);
            Assert.Equal(54 * 13.5f, sheet.Shapes.Item(2).Top);
            Assert.True(sheet.Shapes.Item(2).LockAspectRatio);
            // Once the pictures are placed, their source files are deleted.
            Assert.False(files.Any(File.Exists));
        }

        [Fact]
        public void PageBreaksAndNames_OnAnOpenSheet()
        {
            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            IExcelSheet sheet = app.Books.AddXLSXBook().Sheets[1];
            // GetRange takes the column first, so these calls mark rows 20 and then 30. After
            // them, the first horizontal break is at row 30 and the view switches to page break
            // preview.
            ExcelUtils.SetHPageBreak(sheet.GetRange(1, 20), false);
            ExcelUtils.SetHPageBreak(sheet.GetRange(1, 30), false);
            Assert.Equal(EXCEL_WINDOW_VIEW.EWV_PAGEBREAKPREVIEW, app.ActiveWindow.View);
            Assert.Equal(30, sheet.HPageBreaks[1].Location.Row);
            ExcelUtils.SetVPageBreak(sheet.GetRange(5, 1), false);
            Assert.Equal(5, sheet.VPageBreaks[1].Location.Column);
            // Passing true, here at row 40, leaves no horizontal breaks at all.
            ExcelUtils.SetHPageBreak(sheet.GetRange(1, 40), true);
            Assert.Equal(0, sheet.HPageBreaks.Count);

            sheet.Name = "My Sheet";
            sheet.Names.Add("key", "='My Sheet'!$B$2:$C$3");
            sheet.Names.Add("gone", "=#REF!");
            IExcelRange range = ExcelUtils.GetExcelNameRange(sheet, "key");
            // '$B$2:$C$3' starts at column 2, row 2 and spans two columns and two rows, which
            // gives {2, 2, 2, 2} in the order Column, Row, ColumnsCount, RowsCount.
            Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { range.Column, range.Row, range.ColumnsCount, range.RowsCount });
            // A name whose reference is #REF! yields null instead of a range.
            Assert.Null(ExcelUtils.GetExcelName(sheet, "gone"));
            // A new book already has "Sheet2", so " (2)" is appended.
            Assert.Equal("Sheet2 (2)", ExcelUtils.GetValidSheetNameFormCheckedName(app.ActiveBook.Sheets, "Sheet2"));
            app.ActiveBook.Sheets.Add(new string('x', 31));
            // With a 31-character name already taken, the base is cut to 27 characters, so the
            // name plus " (2)" still has 31 characters.
            Assert.Equal(new string('x', 27) + " (2)", ExcelUtils.GetValidSheetNameFormCheckedName(app.ActiveBook.Sheets, new string('x', 31)));
        }

        [Theory]
        [InlineData(StringAlignmentEx.Near, EXCEL_HORIZONTAL_ALIGNMENT.EHA_LEFT, false)]
        [InlineData(StringAlignmentEx.Far, EXCEL_HORIZONTAL_ALIGNMENT.EHA_RIGHT, false)]
        [InlineData(StringAlignmentEx.Justify, EXCEL_HORIZONTAL_ALIGNMENT.EHA_DISTRIBUTED, false)]
        [InlineData(StringAlignmentEx.JustifyAndSpaceEqually, EXCEL_HORIZONTAL_ALIGNMENT.EHA_DISTRIBUTED, true)]
        public void SetHorizontalAlignment_MapsToExcelAlignmentAndIndent(StringAlignmentEx align, EXCEL_HORIZONTAL_ALIGNMENT expected, bool indent)
        {
            // Each row of data runs on a new 2 by 2 range in a new book, so no alignment carries
            // over from an earlier row.
            IExcelRange range = ExcelUtils.CreateExcelApplication(null).Books.AddXLSBook().Sheets[1].GetRange(1, 1, 2, 2);
            ExcelUtils.SetHorizontalAlignment(align, range);
            // Near maps to left and Far to right. Justify and JustifyAndSpaceEqually both map to
            // distributed, and only the second turns on AddIndent.
            Assert.Equal(expected, range.HorizontalAlignment);
            Assert.Equal(indent, range.AddIndent);
        }

        [Fact]
        public void SheetChecks_AutoFitOverMergedWidth_PivotIntersection_Protection()
        {
            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            IExcelSheet sheet = app.Books.AddXLSXBook().Sheets[1];
            foreach (int row in new[] { 2, 4 })
            {
                sheet.GetRange(2, row).Text = "あいうえおかきくけこ";
                sheet.GetRange(2, row).WrapText = true;
            }
            sheet.GetRange(2, 2, 4, 2).Merge();
            // In B2:D2 the merged width holds the wrapped text on one line, 13.5 points. In row 4,
            // the single column wraps it to three lines, 40.5 = 3 × 13.5, yet RowHeight stays
            // 13.5, so the height is computed without being applied.
            Assert.Equal(13.5f, ExcelRangeUtils.GetAutoFitRowHeight(sheet, 2, 2));
            Assert.True(sheet.GetRange(2, 2).MergeCells);
            Assert.Equal(40.5f, ExcelRangeUtils.GetAutoFitRowHeight(sheet, 2, 4));
            Assert.Equal(13.5f, sheet.GetRange(2, 4).RowHeight);
            Assert.False(ExcelUtils.ProtectedSheetsExsists(app.ActiveBook));

            // Sheet P is protected and has a pivot over columns 1-3, rows 1-5. The cell at column
            // 2, row 3 lies inside it; the cell at column 4, row 6 lies outside.
            string file = WriteBook(TempDir(), "pivot.xlsx", "", "<sheet name=\"P\" protect=\"true\"><c c=\"1\" r=\"1\">x</c><pivot c1=\"1\" r1=\"1\" c2=\"3\" r2=\"5\"/></sheet>");
            IExcelBook book = app.Books.Open(file);
            Assert.True(ExcelUtils.ProtectedSheetsExsists(book));
            Assert.True(ExcelConditionCheck.HasIntersectionWithPivotTable(app, book.Sheets[1].GetRange(2, 3), false));
            Assert.False(ExcelConditionCheck.HasIntersectionWithPivotTable(app, book.Sheets[1].GetRange(4, 6), false));
        }
    }
}
