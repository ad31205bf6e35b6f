/*
 * Seeds the LorbeTra server fixture's data folder for the installer tests: an encoded installer
 * config built from the AppAreaIns/sample copy, an encoded product list, setup scripts, a manual,
 * a news index with a zipped area file, and matching entries in files.json. Prepare does its work
 * only once per data folder, since the existing config file marks the folder as done, and the lock
 * on the type keeps concurrent callers from writing at the same time. Every setup file has
 * identical bytes, so one size and one MD5 serve every product entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Valsano.Install.Common.Utils;
using Valsano.Tests.LorbeTra;

namespace Valsano.Tests.Install
{
    /// <summary>
    /// インストーラのテスト用に、スタンドインサーバーのデータへ見本の設定（AppAreaIns/sample）・製品一覧・インストーラ・
    /// ニュースの索引を加える
    /// </summary>
    internal static class InstallTestData
    {
        /// <summary>
        /// 製品一覧のインストーラ（0462, 0463, 0601, 0602, 0801）と KS データバンク（0700）。中身は同じ、名前と引数を隣の install.log に書く
        /// スクリプト
        /// </summary>
        public static readonly string[] Setups = { "InsSetup.exe", "InsSetupW.exe", "InsArea1.exe", "InsArea2.exe", "InsFree.exe", "InsKsDataBank.exe" };

        /// <summary>
        /// Setups[0], the file registered in files.json as the installer for soft code 0462.
        /// </summary>
        public const string Setup = "InsSetup.exe";

        /// <summary>
        /// Shell script that appends its own file name and its arguments to install.log in the
        /// folder it sits in. Tests read the first word of each line to learn which setups ran, and
        /// in what order.
        /// </summary>
        public static readonly byte[] SetupBytes = Encoding.ASCII.GetBytes("#!/bin/sh\necho \"${0##*/} $*\" >> \"${0%/*}/install.log\"\n");

        public static string SampleDir
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "AppAreaIns", "sample"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "AppAreaIns", "sample");
            }
        }

        public static string Md5(byte[] data)
        {
            // Lowercase hex with no dashes, e.g. bytes 0xAB 0x01 become "ab01"; this is the form
            // written into the product list's Hash attribute.
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).ToLower().Replace("-", "");
        }

        public static void Prepare(LorbeTraServerFixture fx)
        {
            lock (typeof(InstallTestData))
            {
                var config = Path.Combine(fx.DataDir, "blob", "setting", "INSTALLER_CONFIG.XML");
                // The config already exists, which means an earlier call prepared this data
                // folder.
                if (File.Exists(config)) return;
                fx.PrepareUpdateInfo();
                // MANUALPARENT in the sample is replaced by the server's manual URL before the
                // text is encoded with GetEncText.
                File.WriteAllText(config, TextUtility.GetEncText(File.ReadAllText(Path.Combine(SampleDir, "INSTALLER_CONFIG.xml")).Replace("MANUALPARENT", fx.Server.BaseUrl + "/blob/manual/")));
                // 製品一覧（UpdateServerInfo.dll のスタンドインが読む形）: 0470 はサーバーの持つハッシュと合わないファイル
                string item = "<UpdateItem SoftCode='{0}' Name='{1}' Version='1.2.0'><DownloadItem Name='' FileName='{2}' Size='{3}' Hash='{4}'/></UpdateItem>";
                // setup(code, name, i) formats one product entry for Setups[i], using the script's
                // real size and MD5.
                Func<string, string, int, string> setup = (code, name, i) => string.Format(item, code, name, Setups[i], SetupBytes.Length, Md5(SetupBytes));
                // Product 0470 lists Broken.exe with size 70000 and hash "00", values that no file
                // on the server matches.
                File.WriteAllText(Path.Combine(fx.DataDir, "blob", "updinfo", "UpdateInfo.XML"), TextUtility.GetEncText("<UpdateInfo InstallCheck='0'>"
                    + setup("0462", "施工計画", 0) + setup("0463", "施工計画W", 1) + string.Format(item, "0470", "壊れた製品", "Broken.exe", 70000, "00")
                    + setup("0601", "地域（北海道）", 2) + setup("0602", "地域（東北）", 3) + setup("0801", "無償ツール", 4) + "</UpdateInfo>"));
                File.WriteAllBytes(Path.Combine(fx.DataDir, "blob", "installer", Setup), SetupBytes);
                // KS データバンク・設定に載ったファイル・マニュアル（ハッシュとサイズは見本の設定にある）
                Directory.CreateDirectory(Path.Combine(fx.DataDir, "blob", "manual"));
                // Setups[5] is the KS data bank setup; it sits in the installer blob folder next
                // to InsSetup.exe.
                File.WriteAllBytes(Path.Combine(fx.DataDir, "blob", "installer", Setups[5]), SetupBytes);
                File.WriteAllText(Path.Combine(fx.DataDir, "blob", "setting", "AreaSetting.xml"), "<AreaSetting />\n");
                File.WriteAllText(Path.Combine(fx.DataDir, "blob", "manual", "manual.pdf"), "%PDF-1.4 sample manual\n");
                // ニュースの索引と、地域の一覧・既定の地域を収めた案内ファイル
                Directory.CreateDirectory(Path.Combine(fx.DataDir, "blob", "News"));
                File.WriteAllText(Path.Combine(fx.DataDir, "blob", "News", "NewsIndex.txt"), "Navigate=setting.dat\r\n");
                // setting.dat is a zip archive that NewsIndex.txt points to with Navigate=; it
                // carries the area list and the default area.
                using (var zip = ZipFile.Open(Path.Combine(fx.DataDir, "blob", "News", "setting.dat"), ZipArchiveMode.Create))
                {
                    // Two areas, A01 (北海道) and A02 (東北); DefaultSetting selects 東北.
                    using (var w = new StreamWriter(zip.CreateEntry("TreeIndex.xml").Open())) w.Write("<Tree><orderer name='北海道' id='A01'/><orderer name='東北' id='A02'/></Tree>");
                    using (var w = new StreamWriter(zip.CreateEntry("DefaultSetting.xml").Open())) w.Write("<ArrayOfString><string>東北</string></ArrayOfString>");
                }
                var files = JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "files.json")));
                // Each entry tells the server which blob folder holds a file, by kind and soft
                // code; Setting entries use soft code 0000, and every entry here has Release 2.
                files.Add(JObject.Parse("{'Kind':'Setting','FileName':'INSTALLER_CONFIG.XML','SoftCode':'0000','Version':'1.0.0','Release':2,'BlobContainsPath':'setting'}"));
                files.Add(JObject.Parse("{'Kind':'Installer','FileName':'" + Setup + "','SoftCode':'0462','Version':'1.2.0','Release':2,'BlobContainsPath':'installer'}"));
                files.Add(JObject.Parse("{'Kind':'Setting','FileName':'AreaSetting.xml','SoftCode':'0000','Version':'1.0.0','Release':2,'BlobContainsPath':'setting'}"));
                files.Add(JObject.Parse("{'Kind':'KsDataBank','FileName':'" + Setups[5] + "','SoftCode':'0700','Version':'1.0.0','Release':2,'BlobContainsPath':'installer'}"));
                File.WriteAllText(Path.Combine(fx.DataDir, "files.json"), files.ToString());
            }
        }

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
