/*
 * Exercises the DekiSpart environment and job helpers against one shared fixture. Each test reads
 * or builds files under the fixture's root, calls a single helper, and checks the resulting paths,
 * registry values, folder model, lock result or workbook contents. The constructor calls f.Use()
 * before every test body, so all tests see the same Root and DataDir. The "DekiSpart" collection
 * keeps these tests from running in parallel with each other. Tests that create files or registry
 * values put them back in finally blocks, so the next test starts from the same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using Valsano.DekiSpart;
using Valsano.DekiSpart.DEG;
using Valsano.DekiSpart.DNS;
using Valsano.DekiSpart.DNS.SendData;
using Xunit;

namespace Valsano.Tests.DekiSpart
{
    [Collection("DekiSpart")]
    public class DekiSpartJobsTests
    {
        /// <summary>
        /// Collection fixture shared by every test in the class; it supplies Root, DataDir and
        /// InRoot for building paths.
        /// </summary>
        readonly DekiSpartFixture f;
        /// <summary>
        /// xUnit runs the constructor once per test, so Use() always runs before each test body.
        /// </summary>
        public DekiSpartJobsTests(DekiSpartFixture fixture) { f = fixture; f.Use(); }

        /// <summary>
        /// Makes paths built with either separator comparable; for example "a\\b.pdf" becomes
        /// "a/b.pdf".
        /// </summary>
        static string Unix(string p) { return p.Replace('\\', '/'); }

        // 1. データフォルダをレジストリから
        [Fact]
        public void Job1_DataFolderAndCommonBinPaths()
        {
            // Both helpers return folders with a trailing backslash: the data folder is DataDir,
            // and the common bin folder is Root plus "\\Common Files\\Bin\\".
            Assert.Equal(f.DataDir + "\\", KsEnvironment.GetDataFolerPath());
            Assert.Equal(f.Root + "\\Common Files\\Bin\\", KsEnvironment.GetCommonFilesBinPath());
        }

        // 1. 企異人フォルダの検索：Utils の上に DssWin.exe が無い（kernel32 FindFirstFile のスタンドインで見る）のでレジストリの Install Folder
        [Fact]
        public void Job1_InstallFolderFromRegistryWhenNoDssWinBesideUtils()
        {
            // Passing an empty string makes GetLormedorPath search again instead of returning a
            // set value; here the result is the fixture Root with a trailing backslash.
            KsEnvironment.SetLormedorPath("");
            Assert.Equal(f.Root + "\\", KsEnvironment.GetLormedorPath());
        }

        /// <summary>
        /// A positive ID is zero-padded to eight digits, so 1234 gives "00001234". An ID of 0
        /// yields an empty string.
        /// </summary>
        [Theory]
        [InlineData(1234, "00001234")]
        [InlineData(0, "")]
        public void Job1_UserIdIsZeroPaddedAndZeroMeansNone(int id, string expected)
        {
            // 0 なら機械側のキーを見に行くので、そこに値があればテストの間だけ外す
            object machine = null;
            // Any machine-wide UserID is read first so it can be written back in finally. It is
            // removed only while the assertion runs.
            using (var m = Registry.LocalMachine.OpenSubKey(@"SoftWare\LormeDorKeep"))
                if (m != null) machine = m.GetValue("UserID");
            // CreateSubKey opens the per-user key and creates it if absent, so the SetValue below
            // always has a target.
            using (var k = Registry.CurrentUser.CreateSubKey(@"SoftWare\LormeDorKeep"))
            {
                // The previous per-user value, restored afterwards. Null means there was none, so
                // the value is deleted instead.
                object old = k.GetValue("UserID");
                k.SetValue("UserID", id);
                try
                {
                    // With the machine value gone, the result depends only on the per-user value
                    // just written.
                    if (machine != null)
                        using (var m = Registry.LocalMachine.OpenSubKey(@"SoftWare\LormeDorKeep", true)) m.DeleteValue("UserID");
                    Assert.Equal(expected, KsEnvironment.ReadUserIDFromRegistory());
                }
                finally
                {
                    // Passing false to DeleteValue means no exception when the value is already
                    // absent.
                    if (old == null) k.DeleteValue("UserID", false); else k.SetValue("UserID", old);
                    if (machine != null)
                        using (var m = Registry.LocalMachine.OpenSubKey(@"SoftWare\LormeDorKeep", true)) m.SetValue("UserID", machine);
                }
            }
        }

        // 2. 日付書式（和暦の変換はパイプ経由でここでは動かない。0 始まりの数字の空白化は動く）
        [Fact]
        public void Job2_LeadingZeroBecomesSpace()
        {
            // The format "dd" gives "05" for day 5, and the leading zero is turned into a space.
            // The two-digit month "10" is left alone, giving "10月 5日".
            Assert.Equal("10月 5日", KsDateTimeFormatter.GetStr(new DateTime(2019, 10, 5), "MM月dd日"));
        }

        /// <summary>
        /// Writes the key=value BinderInfo.dat for a folder, using Encoding.Default. The parent
        /// folder is created first, so nested binders can be written in any order.
        /// </summary>
        static void WriteBinderInfo(string dir, string text)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "BinderInfo.dat"), text, Encoding.Default);
        }

        // 3. 納品フォルダモデル：読み込み、並び順、書類の追加、写真 ID、削除
        [Fact]
        public void Job3_DnsSendDataLoadAddAndRemove()
        {
            string root = f.InRoot("dns1");
            // IconType=0 on the root maps to the 工事フォルダ icon, as the assertion below checks.
            WriteBinderInfo(root, "BinderName=工事\r\nIconType=0\r\n");
            // B2 is written before B1 but has FolderNumber=2. The binders therefore load as 図面
            // then 写真, so order follows FolderNumber and not creation order. CanRegist=FALSE makes
            // CanHasDocument false.
            WriteBinderInfo(Path.Combine(root, "B2"), "BinderName=写真\r\nFolderNumber=2\r\nCanRegist=FALSE\r\n");
            WriteBinderInfo(Path.Combine(root, "B1"), "BinderName=図面\r\nFolderNumber=1\r\n");
            // This folder has no BinderInfo.dat and does not appear among the loaded children,
            // which is why the root counts two.
            Directory.CreateDirectory(Path.Combine(root, "NoBinder"));
            // An existing document in B1. Its file name without the extension becomes the
            // DocumentName "plan".
            File.WriteAllText(Path.Combine(root, "B1", "plan.pdf"), "x");
            // The source has the same name as the existing document, so AddNewDocument must store
            // the copy under a different file name.
            string src = f.InRoot("plan.pdf");
            File.WriteAllText(src, "y");

            var data = new DNSSendData(DNSOptionType.土木);
            data.Load(root);
            Assert.Equal("工事", data.RootFolder.FolderName);
            Assert.Equal(DNSSENDFolderIconType.工事フォルダ, data.RootFolder.IconType);
            var binders = data.RootFolder.Cast<DNSSendFolder>().ToArray();
            Assert.Equal(new[] { "図面", "写真" }, binders.Select(b => b.FolderName).ToArray());
            var b1 = (DNSSendBinder)binders[0];
            Assert.False(binders[1].CanHasDocument);
            Assert.Equal("plan", Assert.Single(b1.Documents).DocumentName);

            // The copy is made inside the binder. The Documents array grows to two, and the copy's
            // path differs from the first document's path.
            var added = b1.AddNewDocument(src);
            Assert.Equal(2, b1.Documents.Length);
            Assert.True(File.Exists(added.FileName));
            Assert.NotEqual(Unix(b1.Documents[0].FileName), Unix(added.FileName));

            // The duplicate "P1" is collapsed: three IDs give two Link elements in the ".docinfo"
            // file next to the document.
            added.AddPctID(new[] { "P1", "P2", "P1" });
            var doc = new XmlDocument();
            doc.Load(added.FileName + ".docinfo");
            Assert.Equal(2, doc.GetElementsByTagName("Link").Count);
            added.AddPctID(new[] { "" });   // 空の ID は中身の無い <Link></Link> になる

            data.Load(root);   // 読み直しても木は重ならない
            Assert.Equal(2, data.RootFolder.Count());
            // After reloading, the copy is found by its ").pdf" suffix. Its .docinfo keeps P1, P2
            // and the later empty ID, in that order.
            added = ((DNSSendBinder)data.RootFolder.Child).Documents.Single(d => d.FileName.EndsWith(").pdf"));
            Assert.Equal(new[] { "P1", "P2", "" }, added.docInfoFile.PctIDItems);
            // Remove deletes both the document and its .docinfo, and after that the binder lists
            // one document.
            added.Remove();
            Assert.False(File.Exists(added.FileName));
            Assert.False(File.Exists(added.FileName + ".docinfo"));
            Assert.Single(((DNSSendBinder)data.RootFolder.Child).Documents);
        }

        // DocType 行はキーチェッカーの時だけ読める。他の出力型では読み込みを止める
        [Theory]
        [InlineData(DNSOptionType.KeyChecker, true)]
        [InlineData(DNSOptionType.土木, false)]
        public void Job3_DocTypeOnlyForKeyChecker(DNSOptionType type, bool ok)
        {
            // The enum value is part of the folder name, so the two theory cases never share
            // files.
            string root = f.InRoot("dns-" + type);
            WriteBinderInfo(root, "BinderName=R\r\n");
            // DocType=2 sits on the child binder; the root has no DocType line.
            WriteBinderInfo(Path.Combine(root, "B"), "BinderName=B\r\nDocType=2\r\n");
            var data = new DNSSendData(type);
            if (!ok)
            {
                // For other output types, Load throws a plain Exception with the message "未知の型"
                // instead of skipping the line.
                Assert.Equal("未知の型", Assert.Throws<Exception>(() => data.Load(root)).Message);
                return;
            }
            data.Load(root);
            Assert.Equal((DNSDocumentType)2, ((DNSSendFolder)data.RootFolder.Child).DocType);
        }

        // 4. DEG：DegUtils.dll の有無（ネイティブ DLL を使う部分はここでは動かない）
        [Fact]
        public void Job4_DegUtilsInstalledWhenDllInCommonBin()
        {
            // IsInstalled only needs the file to exist in Common Files\Bin, so an empty file is
            // enough.
            string dll = f.InRoot("Common Files", "Bin", "DegUtils.dll");
            Assert.False(DegUtils.IsInstalled());
            File.WriteAllText(dll, "");
            // The file is deleted in finally, so later tests see the DLL as absent again.
            try { Assert.True(DegUtils.IsInstalled()); }
            finally { File.Delete(dll); }
        }

        // 5. オプションの起動：インストール判定（exe の有無）と起動中プロセスの判定
        [Fact]
        public void Job5_OptionInstalledAndRunningChecks()
        {
            // An empty file with the executable's name in the fixture root is enough to flip
            // IsInstalled from false to true.
            string exe = f.InRoot(Valsano.DekiSpart.KSSafetyReport.KSSRUtils.KSSR_EXE_NAME);
            Assert.False(Valsano.DekiSpart.KSSafetyReport.KSSRUtils.IsInstalled());
            File.WriteAllText(exe, "");
            try { Assert.True(Valsano.DekiSpart.KSSafetyReport.KSSRUtils.IsInstalled()); }
            finally { File.Delete(exe); }
            // No process with that name is running, while the test's own process is always found
            // by its name.
            Assert.False(Valsano.DekiSpart.KSSafetyReport.KSSRUtils.IsRunningKSSR());
            Assert.NotNull(KsOptionLaunchTools.GetRunningProcess(System.Diagnostics.Process.GetCurrentProcess().ProcessName));
        }

        // 4. DEG：DegDll.dll を kernel32 LoadLibrary（スタンドイン）で読み、規格値名称を読む（DEG データは無いので空）
        [Fact]
        public void Job4_DegKikTitleReadRoundTripsThroughDegDll()
        {
            // The struct is passed by ref with the Read command and the cDDCSkKikTitle kind, and
            // is filled in place.
            var data = new DegDllKikTitle { CmdNo = KikTitleCommandType.Read, KikakuType = KikTitleTypeFlag.cDDCSkKikTitle };
            // A return value of 0 here goes with KikakuType coming back unchanged and Title coming
            // back empty.
            Assert.Equal(0, DegDllBridge.DegDllNative.ExecuteKikTitleCommand(ref data));
            Assert.Equal(KikTitleTypeFlag.cDDCSkKikTitle, data.KikakuType);
            Assert.Equal("", data.Title);
        }

        // 10. オプションの工事ロック（KsDataLock.dll を kernel32 LoadLibrary で読む）と版の確認
        [Fact]
        public void Job10_OptionExecutableAndProjectLock()
        {
            // Both files are created empty; only their paths matter. The option is named relative
            // to the fixture root.
            string exe = f.InRoot("Option.exe"), koji = f.InRoot("Data", "lock.kj");
            File.WriteAllText(exe, "");
            File.WriteAllText(koji, "");
            try
            {
                Assert.True(KsOptionLaunchTools.IsOptionExecutableNoMessage("Option.exe"));
                Assert.True(OptionLock.LockOptionKojiData(koji, "Option.exe", "オプション"));
                Assert.True(OptionLock.UnLockOptionKojiData(koji, "Option.exe"));
                // A second unlock returns false, so unlocking reports whether a lock was held.
                // Cleanup also removes koji + ".lock" in case locking left that file.
                Assert.False(OptionLock.UnLockOptionKojiData(koji, "Option.exe"));
            }
            finally
            {
                File.Delete(exe);
                File.Delete(koji);
                File.Delete(koji + ".lock");
            }
        }

        // 6. Excel ヘルパー：画像をアクティブセルに貼る（8cm 角に収め、縦横比を保つ）。スタンドイン上
        [Fact]
        public void Job6_PictureFitsInto8cmSquareAtActiveCell()
        {
            // Plug-ins are looked up in the test output folder before the application object is
            // created.
            Valsano.Utils.Office.Excel.ExcelUtils.SetPluginPath(AppDomain.CurrentDomain.BaseDirectory);
            var app = Valsano.Utils.Office.Excel.ExcelUtils.CreateExcelApplication(null);
            app.Books.AddXLSXBook();
            string png = f.InRoot("fig.png");
            using (var bmp = new System.Drawing.Bitmap(600, 300))
            {
                bmp.SetResolution(96, 96);
                // 600x300 pixels at 96 dpi is a 2:1 picture. Fitted into the 8 cm square with its
                // aspect ratio kept, it comes out 8 cm wide and 4 cm high.
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            ExcelUtilsEx.WritePictureActiveCell(app, png, true);
            var shape = app.ActiveSheet.Shapes.Item(1);
            // Shape sizes are in points: 8 cm is 8*72/2.54 ≈ 226.8 pt and 4 cm ≈ 113.4 pt,
            // compared to one decimal place.
            Assert.Equal(8 * 72 / 2.54, shape.Width, 1);
            Assert.Equal(4 * 72 / 2.54, shape.Height, 1);
            app.Quit();
        }

        // 6. 工事情報の名前をブックに反映：セルが "=名前" で参照する名前だけを置き換えて保存する（スタンドイン上）
        [Fact]
        public void Job6_ForceReplaceNameDataReplacesReferencedNames()
        {
            string dir = f.InRoot("Common Files", "KojiBasalAttr");
            Directory.CreateDirectory(dir);
            // The setting has comments at several levels and one item nested in an itemGroup.
            // Loading must yield the three items in document order.
            File.WriteAllText(Path.Combine(dir, "KojiBasalAttrSetting.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><KojiBasalAttrSetting><!-- 工事情報 --><category name=\"工事\"><!-- 項目 -->" +
                "<itemGroup title=\"名称\"><!-- 名称 --><item title=\"工事名\" nameRange=\"工事名\" /></itemGroup><item title=\"路線名\" nameRange=\"路線名\" /><item title=\"請負者\" nameRange=\"請負者\" /></category></KojiBasalAttrSetting>");
            var categories = new Valsano.DekiSpart.KojiBasalAttr.工事情報Categories(dir + "/");
            Assert.Equal(new[] { "工事名", "路線名", "請負者" }, categories[0].Get工事情報Items().Select(i => i.NameRange).ToArray());   // コメントは読み飛ばす
            // Every item gets new data, so any workbook name that keeps its old value was not
            // replaced.
            foreach (string name in new[] { "工事名", "路線名", "請負者" }) categories.GetItemByNameRange(name).Data = "新" + name;
            Valsano.Utils.Office.Excel.ExcelUtils.SetPluginPath(AppDomain.CurrentDomain.BaseDirectory);
            var app = Valsano.Utils.Office.Excel.ExcelUtils.CreateExcelApplication(null);
            var sheet = app.Books.AddXLSXBook().ActiveSheet;
            // Each workbook name starts as "旧" plus the name, so replaced and untouched names can
            // be told apart.
            foreach (string name in new[] { "工事名", "路線名", "請負者" }) sheet.Names.Add(name, "旧" + name);
            sheet.WriteText(2, 2, "=路線名");   // 使われている範囲の左上
            // 工事名 is referenced twice, and 請負者 is never referenced by any cell.
            sheet.WriteText(3, 3, "=工事名");
            sheet.WriteText(5, 4, "=工事名");
            string xlsx = f.InRoot("names.xlsx");
            app.ActiveBook.SaveAsXLSX(xlsx);
            app.ActiveBook.Close();

            // ForceReplaceNameData works on the saved and closed file and returns true on success.
            // The file is reopened to check the result.
            Assert.True(new Valsano.DekiSpart.KojiBasalAttr.KojiBasalAttrManager(app).ForceReplaceNameData(xlsx, categories));
            var names = app.Books.Open(xlsx, true, false).Names;
            // Names are indexed from 1 in the order they were added. 工事名 and 路線名 get the new data,
            // while 請負者 keeps "旧請負者" because no cell refers to it.
            Assert.Equal(new[] { "新工事名", "新路線名", "旧請負者" }, new[] { names[1].Value, names[2].Value, names[3].Value });
            app.Quit();
        }

        // 7. MEF プラグインが無いときは作れない
        [Fact]
        public void Job7_MissingPlugInThrowsFileNotFound()
        {
            // Reaching either singleton without its plug-in files throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Valsano.DekiSpart.KSSafetyReport.KSSRDataUtils.Instance);
            Assert.Throws<FileNotFoundException>(() => Valsano.DekiSpart.SpecificationManager.API.SpecificationModelApiFacade.Instance());
        }
    }
}
