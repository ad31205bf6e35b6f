/*
 * Builds a fresh folder tree in the output folder and points the product's registry values at it.
 * It then runs four demos in order: environment paths, the delivery folder model, the Excel
 * helpers, and MEF plug-in loading. Registry values are captured before anything is written and
 * put back in a `finally` block. `Job1` must run first, because the later jobs find their folders
 * through the paths it writes into the registry.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Valsano.DekiSpart.DNS;
using Valsano.DekiSpart.DNS.SendData;
using Valsano.DekiSpart.KojiBasalAttr;
using Valsano.DekiSpart.SpecificationManager.API;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.DekiSpart.Example
{
    /// <summary>
    /// 002 (Valsano.DekiSpart) の例。出力フォルダーに企異人フォルダとデータを作り、
    /// 1. 環境のパス（Mono のレジストリから）、3. 納品フォルダモデル、6. Excel ヘルパー（stubs/Excel のスタンドイン上）、
    /// 7. MEF プラグインの読み込み（例のプラグイン Valsano.SpecificationManager.Api.dll）を動かす。
    /// 使い方: Valsano.DekiSpart.Example.exe [出力フォルダー]
    /// HKCU\SoftWare\Lormedor と HKCU\SoftWare\LormeDorKeep の値を書き、終わりに元へ戻す。
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Both keys live under HKEY_CURRENT_USER and are created if missing.
        /// </summary>
        const string KEY = @"SoftWare\Lormedor";
        const string KEEP_KEY = @"SoftWare\LormeDorKeep";

        static int Main(string[] args)
        {
            // Resolved to an absolute path here, before the current directory is changed to "/"
            // below, so a relative argument still means the launch folder.
            string root = Path.GetFullPath(args.Length > 0 ? args[0] : "dekispart-example-out");
            // Deletes any earlier output recursively, so each run starts from an empty tree.
            if (Directory.Exists(root)) Directory.Delete(root, true);
            string data = Path.Combine(root, "Data");
            Directory.CreateDirectory(Path.Combine(root, "Common Files", "Bin"));
            Directory.CreateDirectory(Path.Combine(root, "Menu", "Dat"));
            Directory.CreateDirectory(Path.Combine(root, "User"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(root, "Menu", "Dat", "KenmenuW.Dat"), "TITLE=らくらくくん\r\n", Encoding.GetEncoding("Shift_JIS"));
            File.WriteAllLines(Path.Combine(root, "User", "Sokutei.mst"), new[] { "山田 太郎", "鈴木 花子" }, Encoding.GetEncoding("Shift_JIS"));
            // アセンブリの場所はコードベースから "file:///" を外して作られる（Windows の形）。Mono ではそれが
            // 先頭の / の無い相対パスになるので、ルートから解決されるようにする
            Environment.CurrentDirectory = "/";

            // Taken before `Job1` writes, so it holds the user's previous values, or null where
            // none existed.
            object[] old = Save();
            try
            {
                Job1(root, data);
                Job3(root);
                Job6(root);
                Job7(data);
            }
            finally
            {
                // Runs even when a job throws; the exception still propagates after the registry
                // is restored.
                Restore(old);
            }
            return 0;
        }

        static void Job1(string root, string data)
        {
            Console.WriteLine("== 1. 環境のパス（レジストリから）");
            using (var k = Registry.CurrentUser.CreateSubKey(KEY))
            {
                k.SetValue("Install Folder", root);
                k.SetValue("DataDir", data);
                k.SetValue("DataFile", "koji.kj");
            }
            // Stored as an integer value, and read back below through `GetUserIDFromRegistory`.
            using (var k = Registry.CurrentUser.CreateSubKey(KEEP_KEY)) k.SetValue("UserID", 1234);
            // DssWin.exe が Utils の上のフォルダに無いので、企異人フォルダはレジストリの Install Folder から
            Console.WriteLine("LormedorPath      : " + KsEnvironment.GetLormedorPath());
            Console.WriteLine("CommonFilesBinPath: " + KsEnvironment.GetCommonFilesBinPath());
            Console.WriteLine("MenuDatPath       : " + KsEnvironment.GetMenuDatPath());
            Console.WriteLine("DataFolerPath     : " + KsEnvironment.GetDataFolerPath());
            Console.WriteLine("UserID            : " + KsEnvironment.GetUserIDFromRegistory());
            Console.WriteLine("OEM               : " + KsEnvironment.GetOEMKind() + " " + KsEnvironment.GetOEMTitle());
            Console.WriteLine("TempPath          : " + KsEnvironment.GetTempPath());
        }

        static void Job3(string root)
        {
            Console.WriteLine("== 3. 納品フォルダモデル");
            string dns = Path.Combine(root, "DNS");
            WriteBinderInfo(dns, "BinderName=○○改良工事\r\nIconType=0\r\n");
            WriteBinderInfo(Path.Combine(dns, "B2"), "BinderName=写真\r\nFolderNumber=2\r\n");
            WriteBinderInfo(Path.Combine(dns, "B1"), "BinderName=図面\r\nFolderNumber=1\r\n");
            File.WriteAllText(Path.Combine(dns, "B1", "平面図.pdf"), "pdf");
            string src = Path.Combine(root, "平面図.pdf");
            File.WriteAllText(src, "pdf2");
            // BinderInfoLoader の作業フォルダ（アセンブリの場所 + Work）
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Work"));

            var sendData = new DNSSendData(DNSOptionType.土木);
            sendData.Load(dns);
            Print(sendData);
            // Throws if the root's child is not a binder.
            var binder = (DNSSendBinder)sendData.RootFolder.Child;
            var doc = binder.AddNewDocument(src);
            doc.AddPctID(new[] { "PCT0001", "PCT0002" });
            // Counts lines containing "<Link>" in the document's .docinfo sidecar, read as
            // Shift_JIS, to show how many links `AddPctID` wrote.
            Console.WriteLine("AddNewDocument -> " + Path.GetFileName(doc.FileName) + ", AddPctID -> " + File.ReadAllText(doc.FileName + ".docinfo", Encoding.GetEncoding("Shift_JIS")).Split('\n').Count(l => l.Contains("<Link>")) + " Link");
            // Removes the first document and reloads from disk, so the second listing shows what
            // is actually saved.
            binder.Documents[0].Remove();
            sendData.Load(dns);
            Print(sendData);
        }

        static void Job6(string root)
        {
            Console.WriteLine("== 6. Excel ヘルパー（スタンドイン）");
            ExcelUtils.SetPluginPath(AppDomain.CurrentDomain.BaseDirectory);
            // Zero retries, so lookup of an existing Excel process is not repeated.
            ExcelUtils.FindExcelProcessRetryCount = 0;
            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            IExcelBook book = app.Books.AddXLSXBook();
            string png = Path.Combine(root, "図.png");
            using (var bmp = new Bitmap(600, 300))
            {
                // At 96 dpi, 600×300 px is 450×225 pt, the picture's size before it is fitted into
                // the 8 cm square.
                bmp.SetResolution(96, 96);
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(png, ImageFormat.Png);
            }
            ExcelUtilsEx.WritePictureActiveCell(app, png, true);
            foreach (IExcelShape shape in app.ActiveSheet.Shapes)
                Console.WriteLine(string.Format("WritePictureActiveCell: 図 {0:0.0} x {1:0.0} pt（8cm 角に収める）", shape.Width, shape.Height));
            string xlsx = Path.Combine(root, "figure.xlsx");
            book.SaveAsXLSX(xlsx);
            Console.WriteLine("  -> " + xlsx);
            app.Quit();

            // The path is built by appending "User\\" to the environment path that `Job1` pointed
            // at the output folder.
            Console.WriteLine("人名マスタ (Sokutei.mst): " + string.Join(", ", new NameMasterManager(KsEnvironment.GetLormedorPath() + "User\\").GetNameMst()));

            string attrDir = Path.Combine(root, "Common Files", "KojiBasalAttr");
            Directory.CreateDirectory(attrDir);
            File.WriteAllText(Path.Combine(attrDir, "KojiBasalAttrSetting.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><KojiBasalAttrSetting><category name=\"工事\">" +
                "<item title=\"工事名\" nameRange=\"工事名\" constructionInfoKey=\"KojiName\" /><item title=\"請負者\" nameRange=\"請負者\" constructionInfoKey=\"Ukeoi\" />" +
                "<item title=\"路線名\" nameRange=\"路線名\" constructionInfoKey=\"Rosen\" /></category></KojiBasalAttrSetting>");
            var categories = new 工事情報Categories(KsEnvironment.GetCommonFilesPath() + "KojiBasalAttr\\");
            foreach (工事情報Category c in categories)
                Console.WriteLine("工事情報 " + c.CategoryName + ": " + string.Join(", ", c.Get工事情報Items().Select(i => i.Title + "=" + i.NameRange)));

            // 工事情報の名前をブックに反映（KojiBasalAttrManager.ForceReplaceNameData）: セルが "=名前" で参照する名前だけ置き換わる
            categories.GetItemByNameRange("工事名").Data = "○○改良工事";
            categories.GetItemByNameRange("請負者").Data = "山田建設";
            categories.GetItemByNameRange("路線名").Data = "国道1号";
            app = ExcelUtils.CreateExcelApplication(null);
            book = app.Books.AddXLSXBook();
            IExcelSheet sheet = book.ActiveSheet;
            sheet.Names.Add("工事名", "旧工事");
            sheet.Names.Add("請負者", "旧建設");
            sheet.Names.Add("路線名", "旧路線");
            sheet.WriteText(2, 2, "=請負者");
            sheet.WriteText(3, 4, "=工事名");
            sheet.WriteText(5, 6, "=工事名");
            // Written as bare text without "=", so `Referring` finds no cell for "路線名".
            sheet.WriteText(2, 6, "路線名");
            string names = Path.Combine(root, "names.xlsx");
            book.SaveAsXLSX(names);
            // Closed before `ForceReplaceNameData` works on the saved file, which is then reopened
            // to read the result.
            book.Close();
            Console.WriteLine("ForceReplaceNameData -> " + new KojiBasalAttrManager(app).ForceReplaceNameData(names, categories));
            book = app.Books.Open(names, true, false);
            foreach (IExcelName n in book.Names)
                Console.WriteLine("  " + n.Name + " = " + n.Value + "  参照するセル: " + Referring(book.ActiveSheet, n.Name.Substring(n.Name.IndexOf('!') + 1)));
            app.Quit();
        }

        static string Referring(IExcelSheet sheet, string name)
        {
            IExcelRange used = sheet.UsedRange;
            var cells = new System.Collections.Generic.List<string>();
            // Collects the address of every cell whose content matches "=name", repeating
            // `FindNext` until it returns null, then ends the search.
            for (IExcelRange r = used.Find("=" + name); r != null; r = used.FindNext(r)) cells.Add(r.Address);
            used.FindClose();
            return cells.Count == 0 ? "なし" : string.Join(" ", cells);
        }

        static void Job7(string data)
        {
            Console.WriteLine("== 7. MEF プラグイン（例のプラグイン Valsano.SpecificationManager.Api.dll が実行フォルダーにある）");
            try
            {
                // Only `FileNotFoundException` is handled; any other failure goes up to `Main`'s
                // `finally`.
                var api = SpecificationModelApiFacade.Instance();
                api.ReloadKoji();
                Guid[] ids;
                api.Add出来形管理基準(data, Guid.Empty, 2, out ids);
                // Because the output tree was deleted at startup, the file starts empty, so on a
                // normal run the line count equals `ids.Length`.
                Console.WriteLine("Add出来形管理基準 -> " + ids.Length + " 件 (" + File.ReadAllLines(Path.Combine(data, "SpecificationManager.txt")).Length + " 行)");
            }
            catch (FileNotFoundException e)
            {
                // Mono では探す名前が "<相対パス>\Valsano.SpecificationManager.Api.dll" になり、File.Exists が見つけられない
                Console.WriteLine("SpecificationModelApiFacade: " + e.Message);
            }
        }

        static void WriteBinderInfo(string dir, string text)
        {
            Directory.CreateDirectory(dir);
            // Writes with the system's default encoding, unlike the Shift_JIS files above.
            File.WriteAllText(Path.Combine(dir, "BinderInfo.dat"), text, Encoding.Default);
        }

        static void Print(DNSSendData data)
        {
            Console.WriteLine(data.RootFolder.FolderName + " (" + data.RootFolder.IconType + ")");
            foreach (DNSSendFolder f in data.RootFolder)
            {
                var b = f as DNSSendBinder;
                Console.WriteLine("  " + f.Index + " " + f.FolderName + (b == null ? "" : ": " + string.Join(", ", b.Documents.Select(d => d.DocumentName + " [" + Path.GetFileName(d.FileName) + "]"))));
            }
        }

        /// <summary>
        /// The order here matches the first three slots of the saved array; slot 3 holds the
        /// UserID.
        /// </summary>
        static readonly string[] Names = { "Install Folder", "DataDir", "DataFile" };

        static object[] Save()
        {
            using (var k = Registry.CurrentUser.CreateSubKey(KEY))
            using (var keep = Registry.CurrentUser.CreateSubKey(KEEP_KEY))
                return Names.Select(n => k.GetValue(n)).Concat(new[] { keep.GetValue("UserID") }).ToArray();
        }

        static void Restore(object[] old)
        {
            using (var k = Registry.CurrentUser.CreateSubKey(KEY))
                for (int i = 0; i < Names.Length; i++)
                    if (old[i] == null) k.DeleteValue(Names[i], false); else k.SetValue(Names[i], old[i]);
            using (var keep = Registry.CurrentUser.CreateSubKey(KEEP_KEY))
                if (old[3] == null) keep.DeleteValue("UserID", false); else keep.SetValue("UserID", old[3]);
        }
    }
}
