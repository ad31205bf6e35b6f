/*
 * Prepares a temporary data folder holding member records, a file catalogue and blob files, starts
 * LorbeTraServer.Server over it on a free loopback port, and writes the client config into the
 * test process's directory. XDG_DATA_HOME is redirected into the folder, so local application data
 * written by the code under test lands there too. WithServerDown swaps the config to another URL
 * for one action and then restores the server config. Dispose stops the server, removes the config
 * and folder, and restores the environment variable.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Valsano.Tests.LorbeTra
{
    /// <summary>
    /// スタンドインの Web API サーバーを空きポートで起動し、exe の隣に LorbeTraConfig.TestSetting.xml を置く
    /// </summary>
    public sealed class LorbeTraServerFixture : IDisposable
    {
        /// <summary>
        /// The first pair has an expiry 30 days ahead; the Old pair expired 10 days ago and is
        /// marked IsRemindUser in users.json.
        /// </summary>
        public const string UserId = "12345678", SupportId = "54321", OldUserId = "87654321", OldSupportId = "11111";

        public LorbeTraServerFixture()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "lorbetra-" + Guid.NewGuid().ToString("N"));
            // LocalApplicationData（UserSetting.dat・DownloadSetting.ini・ログ）も一時フォルダに置く
            previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(DataDir, "appdata"));
            Directory.CreateDirectory(Path.Combine(DataDir, "blob", "installer"));
            Directory.CreateDirectory(Path.Combine(DataDir, "blob", "setting"));
            Directory.CreateDirectory(Path.Combine(DataDir, "blob", "updinfo"));
            // 会員（保守契約が有効・期限切れ）はテストのこの一時データフォルダーにだけ登録する
            File.WriteAllText(Path.Combine(DataDir, "users.json"), string.Format(
                "[{{'UserId':'{0}','SupportId':'{1}','ExpirationDate':'{2:yyyy-MM-dd}T00:00:00','Address':'東京都','ProductCodes':'0462,1277'}},"
                + "{{'UserId':'{3}','SupportId':'{4}','ExpirationDate':'{5:yyyy-MM-dd}T00:00:00','Address':'大阪府','IsRemindUser':true,'ProductCodes':'0462'}}]",
                UserId, SupportId, DateTime.Today.AddDays(30), OldUserId, OldSupportId, DateTime.Today.AddDays(-10)));
            // Seeding Random with 1 gives identical bytes on every run; Setup.exe and Broken.exe
            // share this content, and only Broken.exe's catalogue entry carries a FileHash.
            var bytes = new byte[70000];
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(DataDir, "blob", "installer", "Setup.exe"), bytes);
            File.WriteAllBytes(Path.Combine(DataDir, "blob", "installer", "Broken.exe"), bytes);
            File.WriteAllText(Path.Combine(DataDir, "blob", "setting", "WebInsSetting.xml"), "<WebInsSetting />");
            // Each catalogue entry points to its blob subfolder through BlobContainsPath;
            // UpdateInfo.XML is listed, but its blob only exists after PrepareUpdateInfo runs.
            File.WriteAllText(Path.Combine(DataDir, "files.json"), "["
                + "{'Kind':'Installer','FileName':'Setup.exe','SoftCode':'0462','Version':'1.2.0','Release':2,'BlobContainsPath':'installer'},"
                + "{'Kind':'Installer','FileName':'Broken.exe','SoftCode':'0462','Version':'1.2.0','Release':2,'BlobContainsPath':'installer','FileHash':'00112233445566778899aabbccddeeff'},"
                + "{'Kind':'Installer','FileName':'UpdateInfo.XML','SoftCode':'0000','Version':'1.0.0','Release':2,'BlobContainsPath':'updinfo'},"
                + "{'Kind':'Setting','FileName':'WebInsSetting.xml','SoftCode':'0462','Version':'1.0.0','Release':2,'BlobContainsPath':'setting'}]");
            Server = new global::LorbeTraServer.Server(FreePort(), DataDir);
            Server.Start();
            // WithServerDown and Dispose write and delete the config in this same directory.
            ExeDir = Path.GetDirectoryName(global::LorbeTra.Utils.FolderUtils.GetProcessFileName());
            Server.WriteClientConfig(ExeDir);
        }

        private readonly string previousDataHome;
        public string DataDir { get; }
        public string ExeDir { get; }
        public global::LorbeTraServer.Server Server { get; }

        /// <summary>
        /// Binding port 0 makes the OS assign a free loopback port; the listener is stopped right
        /// after reading the number, so the port is released for the caller.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>設定の接続先を baseUrl（既定: 閉じたポート＝サーバー停止）にして実行する</summary>
        public void WithServerDown(Action action, string baseUrl = null)
        {
            // Both URLs become baseUrl; by default that is a freshly freed port with nothing
            // listening, so connections fail.
            File.WriteAllText(Path.Combine(ExeDir, "LorbeTraConfig.TestSetting.xml"), string.Format(
                "<AzureConfig xmlns='http://schemas.datacontract.org/2004/07/LorbeTra'><MaintenanceUrl>{0}</MaintenanceUrl><WebServiceUrl>{0}</WebServiceUrl><WebSettingFileName>WebSetting.dat</WebSettingFileName></AzureConfig>",
                baseUrl ?? "http://127.0.0.1:" + FreePort()));
            // The finally block restores the live server's config even when the action throws, for
            // example on a failed Assert, so later tests reach the server.
            try { action(); }
            finally { Server.WriteClientConfig(ExeDir); }
        }

        /// <summary>
        /// UpdateInfo.XML（暗号化テキスト）を置く
        /// </summary>
        public void PrepareUpdateInfo()
        {
            var file = Path.Combine(DataDir, "blob", "updinfo", "UpdateInfo.XML");
            // The blob lasts for the fixture's lifetime, so only the first call writes it.
            if (File.Exists(file))
            {
                return;
            }
            // Stored as the text GetEncText produces from XML with one UpdateItem for soft code
            // 0462.
            File.WriteAllText(file, global::Valsano.Install.Common.Utils.TextUtility.GetEncText("<UpdateInfo><UpdateItem SoftCode=\"0462\" /></UpdateInfo>"));
        }

        public void Dispose()
        {
            Server.Stop();
            File.Delete(Path.Combine(ExeDir, "LorbeTraConfig.TestSetting.xml"));
            // WebSetting はファイナライザで LocalApplicationData（この一時フォルダ）に保存する: 済ませてから消し、消す間に書かれたらやり直す
            for (int i = 0; ; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(DataDir, true); break; }
                catch (IOException) when (i < 5) { System.Threading.Thread.Sleep(100); }
            }
            // Restored only after the folder is gone, since finalizers run in the loop above still
            // write to the redirected location.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", previousDataHome);
        }
    }

    /// <summary>
    /// Test classes marked [Collection("LorbeTra")] share one fixture instance and do not run in
    /// parallel with each other.
    /// </summary>
    [CollectionDefinition("LorbeTra")]
    public class LorbeTraCollection : ICollectionFixture<LorbeTraServerFixture> { }
}
