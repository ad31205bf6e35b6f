using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Valsano.Install.Common.Utils;
using Valsano.Install.Utils.DssUtils;
using Valsano.Tests.LorbeTra;

namespace Valsano.Tests.Install
{
    /// <summary>
    /// インストーラのテスト用に、スタンドインサーバーのデータへ見本の設定（AppAreaIns/sample）と汎用IDの利用者を加える
    /// </summary>
    internal static class InstallTestData
    {
        public static string SampleDir
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "AppAreaIns", "sample"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "AppAreaIns", "sample");
            }
        }

        public static void Prepare(LorbeTraServerFixture fx)
        {
            lock (typeof(InstallTestData))
            {
                // 製品一覧（UpdateInfo.XML）は実行順に依らず置く
                fx.PrepareUpdateInfo();
                var config = Path.Combine(fx.DataDir, "blob", "setting", "INSTALLER_CONFIG.XML");
                if (File.Exists(config)) return;
                File.WriteAllText(config, TextUtility.GetEncText(File.ReadAllText(Path.Combine(SampleDir, "INSTALLER_CONFIG.xml"))));
                // 汎用IDはコードから実行時に取り、一時データフォルダーにだけ置く
                string gu, gs;
                AuthAndGetBuyApps.GetGENE(out gu, out gs);
                var users = JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "users.json")));
                users.Add(new JObject { ["UserId"] = gu, ["SupportId"] = gs, ["ExpirationDate"] = DateTime.Today.AddYears(1) });
                File.WriteAllText(Path.Combine(fx.DataDir, "users.json"), users.ToString());
                var files = JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "files.json")));
                files.Add(JObject.Parse("{'Kind':'Setting','FileName':'INSTALLER_CONFIG.XML','SoftCode':'0000','Version':'1.0.0','Release':2,'BlobContainsPath':'setting'}"));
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
