using System;
using System.IO;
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
            // Columns are 1-based base-26 letters: 28 = 1×26 + 2 gives "AB", and 702 = 26×26 + 26
            // gives "ZZ". Column 0 has no letter and throws.
            Assert.Equal("AB3", ExcelUtils.CellAddress(28, 3, 16384, 1048576));
            Assert.Throws<OverflowException>(() => ExcelUtils.CellAddress(0, 1, 16384, 1048576));
            Assert.Equal("ZZ", ExcelUtils.GetColumunAddress(702, 16384));
            Assert.Equal(28, ExcelUtils.GetColumnIndex("$AB$3"));
            Assert.Equal(3, ExcelUtils.GetRowIndex("$AB$3"));
            // The value is wrapped in double quotes, and both the ASCII quote and the full-width
            // closing quote are doubled, so "””" becomes "””””".
            Assert.Equal("\"a\"\"b””””\"", ExcelUtils.GetTranslateCellData("a\"b””"));
            Assert.Equal("a\"b", ExcelUtils.GetTranslateString("\"a\"\"b\""));
            // Only a leading apostrophe is doubled; null yields an empty string rather than an
            // exception.
            Assert.Equal("''x", ExcelUtils.AddTopSingleQuotation("'x"));
            Assert.Equal("", ExcelUtils.AddTopSingleQuotation(null));
            // Characters a sheet name may not hold are dropped or replaced as asserted; a name
            // with nothing valid left becomes a single space, never empty.
            Assert.Equal("履歴 ", ExcelUtils.TranslateValidSheetName("'履:歴'"));
            Assert.Equal(" ", ExcelUtils.TranslateValidSheetName("[?]"));
            Assert.False(ExcelUtils.IsValidPictureType("a.fpx"));
            Assert.True(ExcelUtils.IsValidPictureType("a.png"));
            // An apostrophe inside a name is accepted but not at its start, and a slash is refused
            // anywhere.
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
            Assert.True(ExcelUtils.IsValidInstalledExcelVersion());
            // Only the registered version decides: 12 passes the gate, 10 does not.
            WithExcelVersion("Excel.Application.12", () => Assert.True(ExcelUtils.CheckEnableExcelVersion()));
            WithExcelVersion("Excel.Application.10", () => Assert.False(ExcelUtils.CheckEnableExcelVersion()));
        }

        [Fact]
        public void AddInRegistration_SwitchesLoadBehaviorAndTracksTheLoadedMarker()
        {
            const string progId = "LormedorExcelAddIn2007";
            WithExcelVersion("Excel.Application.12", () =>
            {
                try
                {
                    LoadBehaviors behavior;
                    // With AlwaysUsedAddIn set, the entry is registered as Always; clearing it and
                    // recreating the entry switches LoadBehavior to Disconnect.
                    LormedorExcelAddInManager.AlwaysUsedAddIn = true;
                    Assert.True(ExcelAddInManager.GetLoadBehavior(progId, out behavior));
                    Assert.Equal(LoadBehaviors.Always, behavior);
                    Assert.True(ExcelAddInManager.ExistsRegistryEntry(progId));
                    LormedorExcelAddInManager.AlwaysUsedAddIn = false;
                    LormedorExcelAddInManager.CreateAddInEntry();
                    Assert.True(ExcelAddInManager.GetLoadBehavior(progId, out behavior));
                    Assert.Equal(LoadBehaviors.Disconnect, behavior);
                    LormedorExcelAddInManager.StartLormedorAddIn();
                    Assert.True(LormedorExcelAddInManager.IsAddInLoaded());
                    LormedorExcelAddInManager.EndLormedorAddIn();
                    Assert.False(LormedorExcelAddInManager.IsAddInLoaded());
                }
                finally
                {
                    // The key lives in the current user's registry, so it is removed even when an
                    // assertion fails, and later tests in the collection start without it.
                    Registry.CurrentUser.DeleteSubKeyTree(ExcelAddInManager.EXCEL_ADDINS + @"\" + progId, false);
                }
            });
            // With no registered Excel version, creating the entry throws instead of writing a
            // key.
            WithExcelVersion("", () => Assert.Throws<NotExistCompliantExcelException>(() => LormedorExcelAddInManager.CreateAddInEntry()));
        }

        [Fact]
        public void PreviewCache_RegistersPreviewsInSqlite_RemovesThem_AndRebuildsADamagedFile()
        {
            UseStandIn();
            string dir = TempDir(), cache = Path.Combine(dir, "cache"), db = Path.Combine(cache, "PreviewCache.sqlite3");
            string book = WriteBook(dir, "p.xlsx", "", "<sheet name=\"A\"><c c=\"1\" r=\"1\">x</c></sheet>");
            string jpg;
            using (var manager = new KsPreviewCacheManager(cache))
            {
                // The XPS to JPEG step needs WPF, which Mono lacks: no preview is made, so nothing is registered.
                jpg = manager.GetPreviewFileName(book);
                Assert.False(File.Exists(jpg));
                // Any file at the returned path counts as a cached preview; the name stays the
                // same between calls and, after Save, across instances.
                File.WriteAllBytes(jpg, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                Assert.Equal(jpg, manager.GetPreviewFileName(book));
                manager.Save();
            }
            using (var manager = new KsPreviewCacheManager(cache))
            {
                Assert.Equal(jpg, manager.GetPreviewFileName(book));
                manager.RemoveCache(book);
                manager.Save();
                Assert.False(File.Exists(jpg));
            }
            // A database that cannot be read is not an error: the next removal deletes both the
            // database and the preview folder.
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
            // The command tag joins the plug-in type name and the command type name with an
            // underscore.
            string tag = manager.GetCustomUIXML().SelectSingleNode("//*[@command]").Attributes["command"].Value;
            const string plugIn = "Valsano.Utils.Office.Excel.Example.PlugIn.";
            Assert.Equal(plugIn + "ExamplePlugIn_" + plugIn + "WriteTitleCommand", tag);
            bool enabled = false, visible = true;
            manager.OnUpdateUI(tag, app.UICondition, ref enabled, ref visible);
            Assert.True(enabled);
            // The command reports enabled, but without a key executing it leaves A1 empty.
            manager.ExecuteCommand(tag, "見出し");
            Assert.Equal("", sheet.GetRange(1, 1).Text);
        }
    }
}
