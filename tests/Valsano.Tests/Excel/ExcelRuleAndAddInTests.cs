/*
 * Checks the Excel helper layer: pure address and text rules, the version gate that follows the
 * registered Excel version, add-in registry entries, the SQLite-backed preview cache, and the
 * plug-in command and ribbon merging. Tests that need an application call the ExcelTestSupport
 * helpers first. WithExcelVersion sets a registered version only for the action it runs. The
 * "Excel" collection keeps these tests from running in parallel, since they share registry keys
 * and application state. Registry keys and cache files written by a test are removed before it
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Office.Excel.PlugIn;
using Valsano.Utils.Office.Excel.Preview;
using Xunit;
using static Valsano.Tests.Excel.ExcelTestSupport;

namespace Valsano.Tests.Excel
{
    /// <summary>Jobs 6, 9-12 of 009: string rules, version gate, add-in registry, preview cache, plug-in framework.</summary>
    [Collection("Excel")]
    public class ExcelRuleAndAddInTests
    {
        [Fact]
        public void AddressAndTextRules()
        {
            // Columns are 1-based: A to Z are 1 to 26, AA is 27 and AB is 28, so (28, 3) gives
            // "AB3". Column 0 throws OverflowException.
            Assert.Equal("AB3", ExcelUtils.CellAddress(28, 3, 16384, 1048576));
            Assert.Throws<OverflowException>(() => ExcelUtils.CellAddress(0, 1, 16384, 1048576));
            // 702 = 26*26 + 26 is the last two-letter column, ZZ.
            Assert.Equal("ZZ", ExcelUtils.GetColumunAddress(702, 16384));
            // The "$" markers are ignored, so column and row come out as 28 and 3.
            Assert.Equal(28, ExcelUtils.GetColumnIndex("$AB$3"));
            Assert.Equal(3, ExcelUtils.GetRowIndex("$AB$3"));
            // The result is wrapped in quotes and every quote is doubled. The ASCII quote becomes
            // two, and the two full-width ” become four.
            Assert.Equal("\"a\"\"b””””\"", ExcelUtils.GetTranslateCellData("a\"b””"));
            // The reverse step strips the outer quotes and turns each doubled quote back into one.
            Assert.Equal("a\"b", ExcelUtils.GetTranslateString("\"a\"\"b\""));
            // One apostrophe is prepended, so "'x" becomes "''x". Null yields an empty string
            // rather than an exception.
            Assert.Equal("''x", ExcelUtils.AddTopSingleQuotation("'x"));
            Assert.Equal("", ExcelUtils.AddTopSingleQuotation(null));
            // Quotes, colon, brackets and the question mark do not survive: "'履:歴'" gives "履歴 "
            // and "[?]" gives a single space.
            Assert.Equal("履歴 ", ExcelUtils.TranslateValidSheetName("'履:歴'"));
            Assert.Equal(" ", ExcelUtils.TranslateValidSheetName("[?]"));
            Assert.False(ExcelUtils.IsValidPictureType("a.fpx"));
            Assert.True(ExcelUtils.IsValidPictureType("a.png"));
            // An apostrophe inside the name is accepted, but one at the start is rejected, and so
            // is a slash.
            Assert.True(ExcelSheetNameKeyMask.IsValidSheetName("表 1's"));
            Assert.False(ExcelSheetNameKeyMask.IsValidSheetName("'表"));
            Assert.False(ExcelSheetNameKeyMask.IsValidSheetName("a/b"));
            Assert.Equal(3, ExcelUtils.GetExcel2003UnderColorIndex(0x000010F0));
            Assert.Equal(2, ExcelUtils.GetExcel2003UnderColorIndex(0x00FEFEFE));
        }

        [Fact]
        public void VersionGate_FollowsTheRegisteredExcelVersion()
        {
            UseStandIn();
            // Under the default registration the installed version is accepted.
            Assert.True(ExcelUtils.IsValidInstalledExcelVersion());
            // Version 12 passes the gate, and version 10 is refused.
            WithExcelVersion("Excel.Application.12", () => Assert.True(ExcelUtils.CheckEnableExcelVersion()));
            WithExcelVersion("Excel.Application.10", () => Assert.False(ExcelUtils.CheckEnableExcelVersion()));
        }

        [Fact]
        public void AddInRegistration_SwitchesLoadBehaviorAndTracksTheLoadedMarker()
        {
            // The ProgID's key under EXCEL_ADDINS is deleted in finally, whatever the assertions
            // did.
            const string progId = "LormedorExcelAddIn2007";
            WithExcelVersion("Excel.Application.12", () =>
            {
                try
                {
                    LoadBehaviors behavior;
                    // Setting AlwaysUsedAddIn to true makes the registry entry exist with
                    // LoadBehavior Always.
                    LormedorExcelAddInManager.AlwaysUsedAddIn = true;
                    Assert.True(ExcelAddInManager.GetLoadBehavior(progId, out behavior));
                    Assert.Equal(LoadBehaviors.Always, behavior);
                    Assert.True(ExcelAddInManager.ExistsRegistryEntry(progId));
                    // Setting it back to false and calling CreateAddInEntry rewrites LoadBehavior
                    // to Disconnect.
                    LormedorExcelAddInManager.AlwaysUsedAddIn = false;
                    LormedorExcelAddInManager.CreateAddInEntry();
                    Assert.True(ExcelAddInManager.GetLoadBehavior(progId, out behavior));
                    Assert.Equal(LoadBehaviors.Disconnect, behavior);
                    // Start and End toggle the state that IsAddInLoaded reports.
                    LormedorExcelAddInManager.StartLormedorAddIn();
                    Assert.True(LormedorExcelAddInManager.IsAddInLoaded());
                    LormedorExcelAddInManager.EndLormedorAddIn();
                    Assert.False(LormedorExcelAddInManager.IsAddInLoaded());
                }
                finally
                {
                    // Passing false means no exception if the key is already gone.
                    Registry.CurrentUser.DeleteSubKeyTree(ExcelAddInManager.EXCEL_ADDINS + @"\" + progId, false);
                }
            });
            // With an empty registered version, CreateAddInEntry throws
            // NotExistCompliantExcelException.
            WithExcelVersion("", () => Assert.Throws<NotExistCompliantExcelException>(() => LormedorExcelAddInManager.CreateAddInEntry()));
        }

        [Fact]
        public void PreviewCache_RegistersPreviewsInSqlite_RemovesThem_AndRebuildsADamagedFile()
        {
            UseStandIn();
            string dir = TempDir(), cache = Path.Combine(dir, "cache"), db = Path.Combine(cache, "PreviewCache.sqlite3");
            string book = WriteBook(dir, "p.xlsx", "", "<sheet name=\"A\"><c c=\"1\" r=\"1\">x</c></sheet>");
            string jpg;
            // GetPreviewFileName returns the JPEG path for the book even when no preview file was
            // made.
            using (var manager = new KsPreviewCacheManager(cache))
            {
                // The XPS to JPEG step needs WPF, which Mono lacks: no preview is made, so nothing is registered.
                jpg = manager.GetPreviewFileName(book);
                Assert.False(File.Exists(jpg));
                // Placing a small file at the returned path makes the next lookup return the same
                // path. Save then persists the entry for the next manager.
                File.WriteAllBytes(jpg, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                Assert.Equal(jpg, manager.GetPreviewFileName(book));
                manager.Save();
            }
            using (var manager = new KsPreviewCacheManager(cache))
            {
                // A new manager on the same folder finds the saved entry. RemoveCache followed by
                // Save deletes the JPEG.
                Assert.Equal(jpg, manager.GetPreviewFileName(book));
                manager.RemoveCache(book);
                manager.Save();
                Assert.False(File.Exists(jpg));
            }
            // Overwriting the database with text damages it. Opening a manager and calling
            // RemoveCache then leaves neither the database file nor the preview folder.
            File.WriteAllText(db, "damaged");
            using (var manager = new KsPreviewCacheManager(cache))
            {
                manager.RemoveCache(book);
            }
            Assert.False(File.Exists(db));
            Assert.False(Directory.Exists(Path.GetDirectoryName(jpg)));
            ExcelUtils.QuitBackApplication();
        }

        [Fact]
        public void PlugInManager_MergesTheRibbonAndRefusesCommandsWithoutKey()
        {
            UseStandIn();
            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            IExcelSheet sheet = app.Books.AddXLSXBook().Sheets[1];
            var manager = new PlugInManager(app);
            Assert.True(manager.StartUpPlugIn());
            // A command id is the plug-in type's full name, an underscore, and then the command
            // type's full name.
            string tag = manager.GetCustomUIXML().SelectSingleNode("//*[@command]").Attributes["command"].Value;
            const string plugIn = "Valsano.Utils.Office.Excel.Example.PlugIn.";
            Assert.Equal(plugIn + "ExamplePlugIn_" + plugIn + "WriteTitleCommand", tag);
            bool enabled = false, visible = true;
            // OnUpdateUI reports through ref arguments; enabled starts false so the assertion
            // shows the call set it.
            manager.OnUpdateUI(tag, app.UICondition, ref enabled, ref visible);
            Assert.True(enabled);
            // Executing through PlugInManager leaves A1 empty.
            manager.ExecuteCommand(tag, "見出し");
            Assert.Equal("", sheet.GetRange(1, 1).Text);

            // パネルを持たないコマンドも実行中と分かり、中断を頼める
            var commands = new Valsano.Utils.Office.Excel.Command.ExcelCommandManager(app, app.CustomTaskPaneManager);
            commands.LoadCommand(typeof(Valsano.Utils.Office.Excel.Example.PlugIn.ExamplePlugIn).Assembly.Location);
            commands.ExecuteCommand(plugIn + "WriteTitleCommand", "見出し");
            Assert.Equal("見出し", sheet.GetRange(1, 1).Text);
            Assert.True(commands.IsRunningCommand(plugIn + "WriteTitleCommand"));
            commands.SleepCommand(plugIn + "WriteTitleCommand");

            // XML 宣言とコメントのあるリボン XML も、ほかのプラグインのリボンとマージできる
            var plugIns = (List<IExcelPlugIn>)typeof(PlugInManager).GetField("m_listPlugIn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            plugIns.Insert(0, new CommentedPlugIn());
            // Its command comes first, prefixed with its own type name, followed by the example
            // plug-in's command.
            Assert.Equal(new[] { typeof(CommentedPlugIn).FullName + "_PrintCommand", tag },
                manager.GetCustomUIXML().SelectNodes("//@command").Cast<XmlNode>().Select(a => a.Value).ToArray());

            var owner = new XmlDocument();
            // Buttons from the second document go into the group with the same label by their
            // order attribute. B with order 2 lands between A and C despite the comments.
            owner.LoadXml("<customUI><!-- 標準 --><group label=\"表\"><button label=\"A\" order=\"1\"/><!-- 後 --><button label=\"C\" order=\"3\"/></group></customUI>");
            var extra = new XmlDocument();
            extra.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><!-- 追加 --><customUI><group label=\"表\"><button label=\"B\" order=\"2\"/></group></customUI>");
            PlugInUtils.MargeCommandXML(owner, extra);
            Assert.Equal(new[] { "A", "B", "C" }, owner.SelectNodes("//button/@label").Cast<XmlNode>().Select(a => a.Value).ToArray());
        }

        /// <summary>リボン XML に XML 宣言とコメントを持つプラグイン</summary>
        public class CommentedPlugIn : Valsano.Utils.Office.Excel.Example.PlugIn.ExamplePlugIn, IExcelPlugIn
        {
            /// <summary>
            /// The new method hides the base one. Because the class lists IExcelPlugIn again, calls
            /// through the interface reach this version.
            /// </summary>
            public new XmlDocument GetCustomUIXML()
            {
                var doc = new XmlDocument();
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><!-- 表 --><customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\"><ribbon><tabs><!-- 表 -->"
                    + "<tab id=\"TableTab\" label=\"例\"><group id=\"TableGroup\" label=\"表\"><!-- 印刷 --><button id=\"Print\" label=\"印刷\" command=\"PrintCommand\"/></group></tab></tabs></ribbon></customUI>");
                return doc;
            }
        }
    }
}
