/*
 * Runs each LorbeTra command against a local Web API server supplied by the LorbeTraServerFixture
 * that the constructor receives, and asserts both return values and what the server leaves in its
 * data directory, such as log.jsonl, updateinfo.jsonl and downloaded files. Several tests change
 * shared state for a while: the server being down, a maintenance.txt flag, DownloadSetting.ini, or
 * the process-wide WebRequest.DefaultWebProxy. Those tests put the state back in finally blocks.
 * Tests in the "LorbeTra" collection do not run in parallel with each other, because they all
 * share that one server and data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using global::LorbeTra.Command;
using global::LorbeTra.Common;
using global::LorbeTra.Common.Library;
using global::LorbeTra.Common.Process;
using global::LorbeTra.Common.Proxy;
using Xunit;

namespace Valsano.Tests.LorbeTra
{
    /// <summary>
    /// LorbeTra のコマンドをスタンドインの Web API サーバーに対して実行する
    /// </summary>
    [Collection("LorbeTra")]
    public class LorbeTraCommandTests
    {
        /// <summary>
        /// U and S are the registered user and support IDs. OldUserId and OldSupportId are a second
        /// pair that the tests below expect to come back as -10 remaining days and NOTMEMBER.
        /// </summary>
        private const string U = LorbeTraServerFixture.UserId, S = LorbeTraServerFixture.SupportId;
        private readonly LorbeTraServerFixture fx;

        public LorbeTraCommandTests(LorbeTraServerFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// Each call makes a new, uniquely named folder under the fixture's data directory, so a
        /// file downloaded by one test can't satisfy another test's File.Exists or content checks.
        /// </summary>
        private string TempDir()
        {
            var dir = Path.Combine(fx.DataDir, "out-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ValidCommand_ChecksConnection_WithCandidateAndStoredProxy_AndServerDown()
        {
            string summary, reason;
            // The first argument is 1 and the host, port and credentials are empty. While the
            // server is up the state is 1 and IsValid is true.
            Assert.Equal(1, new ValidCommand().GetValidState(1, "", 0, "", "", false, false, true, out summary, out reason));
            Assert.True(new ValidCommand().IsValid(false, out summary, out reason));
            // WithServerDown runs the body while the fixture's server can't be reached. The same
            // call then gives 0 with the summary "サーバー未接続", and IsValid turns false.
            fx.WithServerDown(() =>
            {
                Assert.Equal(0, new ValidCommand().GetValidState(1, "", 0, "", "", false, false, true, out summary, out reason));
                Assert.Equal("サーバー未接続", summary);
                Assert.False(new ValidCommand().IsValid(false, out summary, out reason));
            });
        }

        [Fact]
        public void ValidCommand_UsesCandidateManualProxy()
        {
            // 407 を返すだけのプロキシ: 候補のプロキシを通ると接続不可になる
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // Port 0 lets the OS choose a free port. The bound port is read back here and passed
            // to GetValidState as the proxy port.
            var port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            var seen = new StringBuilder();
            // The accept loop appends the first read of each request (up to 4096 bytes) to seen
            // and answers with a bare 407. A SocketException ends the loop. IsBackground means a
            // thread still blocked in AcceptTcpClient does not keep the test process alive.
            var thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (var c = proxy.AcceptTcpClient())
                        {
                            var s = c.GetStream();
                            var buf = new byte[4096];
                            seen.Append(Encoding.ASCII.GetString(buf, 0, s.Read(buf, 0, buf.Length)));
                            var res = Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            s.Write(res, 0, res.Length);
                        }
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true };
            thread.Start();
            try
            {
                // 127.0.0.1 宛てはプロキシを通らないので、名前だけのホスト（.invalid）を指す設定で試す
                fx.WithServerDown(() =>
                {
                    string summary, reason;
                    Assert.Equal(0, new ValidCommand().GetValidState(2, "127.0.0.1", port, "user", "pass", false, false, true, out summary, out reason));
                }, "http://lorbetra.invalid");
                // The proxy received an absolute-form request line, as HTTP sends through a proxy.
                // This proves the connection check actually went through the candidate proxy, and
                // that it requests maintenance_dssupdate.php under the given base URL.
                Assert.Contains("GET http://lorbetra.invalid/maintenance_dssupdate.php", seen.ToString());
            }
            finally
            {
                proxy.Stop();
            }
        }

        [Fact]
        public void MaintenanceCommand_ReadsFlag()
        {
            string summary, reason;
            // With no maintenance.txt the server reports no maintenance. Once the file exists, its
            // first line comes back as summary and its second as reason.
            Assert.False(new MaintenanceCommand().IsMaintenance(U, S, false, out summary, out reason, true));
            var flag = Path.Combine(fx.DataDir, "maintenance.txt");
            File.WriteAllLines(flag, new[] { "メンテナンス中", "12:00 まで" });
            try
            {
                Assert.True(new MaintenanceCommand().IsMaintenance(U, S, false, out summary, out reason, true));
                Assert.Equal("メンテナンス中", summary);
                Assert.Equal("12:00 まで", reason);
                // メンテナンス中はダウンロードしない
                Assert.False(new DownloadCommand().DownloadFile(null, U, S, "Setup.exe", TempDir(), true, false));
            }
            finally
            {
                // Deleting the flag in finally keeps a failed assert from leaving later tests in
                // maintenance, where DownloadFile returns false.
                File.Delete(flag);
            }
            // JSON でない本文（HTML のエラーページ）は接続できない（null）として返す
            var html = new HttpListener();
            // A separate HttpListener on a free port answers with an HTML page instead of JSON.
            string url = "http://127.0.0.1:" + LorbeTraServerFixture.FreePort() + "/";
            html.Prefixes.Add(url);
            html.Start();
            // BeginGetContext serves just the one request this test makes.
            html.BeginGetContext(r =>
            {
                var res = html.EndGetContext(r).Response;
                var body = Encoding.UTF8.GetBytes("<html><body>503</body></html>");
                res.OutputStream.Write(body, 0, body.Length);
                res.Close();
            }, null);
            // The trailing slash is trimmed before the base URL goes to GetMaintenanceInfo.
            // Closing the listener in finally frees the port whether or not the assert passes.
            try { Assert.Null(global::LorbeTra.HttpUtils.GetMaintenanceInfo(url.TrimEnd('/'), null, 5000, true)); }
            finally { html.Close(); }
        }

        /// <summary>
        /// Only the registered pair is valid. An unknown support ID and the old pair are both
        /// rejected.
        /// </summary>
        [Theory]
        [InlineData(U, S, true)]
        [InlineData(U, "99999", false)]
        [InlineData(LorbeTraServerFixture.OldUserId, LorbeTraServerFixture.OldSupportId, false)]
        public void UserSupportInfoCommand_IsValid(string userId, string supportId, bool expected)
        {
            Assert.Equal(expected, new UserSupportInfoCommand().IsValid(userId, supportId, true, false));
        }

        [Fact]
        public void UserSupportInfoCommand_MemberInfo_RemainingDays()
        {
            var command = new UserSupportInfoCommand();
            // With the third argument true the result is a comma pair: "30,0" for the current
            // member and "-10,1" for the old pair. The first number matches the LimitDays of 30 in
            // the XML form returned when the third argument is false.
            Assert.Equal("30,0", command.DownloadUserSupportInfo(U, S, true, true, false));
            Assert.Equal("-10,1", command.DownloadUserSupportInfo(LorbeTraServerFixture.OldUserId, LorbeTraServerFixture.OldSupportId, true, true, false));
            var xml = System.Xml.Linq.XElement.Parse(command.DownloadUserSupportInfo(U, S, false, true, false));
            Assert.Equal("東京都", (string)xml.Element("Address"));
            Assert.Equal(30, (int)xml.Element("LimitDays"));
            // ProductCodes joins the member's codes with commas. An unknown support ID gives an
            // empty string, not null.
            Assert.Equal("0462,1277", command.ProductCodes(U, S, true, false));
            Assert.Equal(string.Empty, command.ProductCodes(U, "99999", true, false));
        }

        [Fact]
        public void KeydlCommand_IsRefused()
        {
            // ライセンスサーバーは拒否する: 応答が無いのでコマンドは例外を投げる
            Assert.Throws<Exception>(() => new KeydlCommand().DownloadCustomerInfo(U, S, "B001", "H001", null, null, null, true, false));
        }

        [Fact]
        public void DownloadCommand_DownloadsWithProgress_LogsResult()
        {
            var dir = TempDir();
            var received = 0;
            // The callback returns true, so the download continues. The last count it receives is
            // 70000.
            Assert.True(new DownloadCommand().DownloadFile(n => { received = n; return true; }, U, S, "Setup.exe", dir, true, false));
            Assert.Equal(70000, received);
            // The saved copy must match blob/installer/Setup.exe byte for byte, and log.jsonl must
            // hold a Setup.exe record with UpdateResults "0".
            Assert.Equal(File.ReadAllBytes(Path.Combine(fx.DataDir, "blob", "installer", "Setup.exe")), File.ReadAllBytes(Path.Combine(dir, "Setup.exe")));
            Assert.Contains(File.ReadAllLines(Path.Combine(fx.DataDir, "log.jsonl")), l => l.Contains("\"FileName\":\"Setup.exe\"") && l.Contains("\"UpdateResults\":\"0\""));
        }

        [Fact]
        public void DownloadCommand_CancelFromCallback_And_HashMismatch()
        {
            var dir = TempDir();
            // A callback that returns false cancels the download: DownloadFile returns false and
            // no Setup.exe is left in the folder.
            Assert.False(new DownloadCommand().DownloadFile(n => false, U, S, "Setup.exe", dir, true, false));
            Assert.False(File.Exists(Path.Combine(dir, "Setup.exe")));
            // Broken.exe is the hash-mismatch case in the test name. It fails, and the server logs
            // UpdateResults "3" for it.
            Assert.False(new DownloadCommand().DownloadFile(null, U, S, "Broken.exe", dir, true, false));
            Assert.Contains(File.ReadAllLines(Path.Combine(fx.DataDir, "log.jsonl")), l => l.Contains("\"FileName\":\"Broken.exe\"") && l.Contains("\"UpdateResults\":\"3\""));
            // 登録の無いファイル
            Assert.False(new DownloadCommand().DownloadFile(null, U, S, "None.exe", dir, true, false));
        }

        [Fact]
        public void UpdateInfoCommand_WritesMemberStateIntoXml()
        {
            // PrepareUpdateInfo sets up the fixture data this command reads. MemberInfo State is
            // MEMBER for U/S and NOTMEMBER for the old pair.
            fx.PrepareUpdateInfo();
            var xml = System.Xml.Linq.XElement.Parse(new UpdateInfoCommand().DownloadFile(null, U, S, true, false));
            Assert.Equal("0462", (string)xml.Element("UpdateItem").Attribute("SoftCode"));
            Assert.Equal("MEMBER", (string)xml.Element("MemberInfo").Attribute("State"));
            xml = System.Xml.Linq.XElement.Parse(new UpdateInfoCommand().DownloadFile(null, LorbeTraServerFixture.OldUserId, LorbeTraServerFixture.OldSupportId, true, false));
            Assert.Equal("NOTMEMBER", (string)xml.Element("MemberInfo").Attribute("State"));
        }

        [Fact]
        public void WebInsSettingCommand_DownloadsSettingsFile()
        {
            var dir = TempDir();
            Assert.True(new WebInsSettingCommand().DownloadFile(null, U, S, "WebInsSetting.xml", dir, true, false));
            Assert.Equal("<WebInsSetting />", File.ReadAllText(Path.Combine(dir, "WebInsSetting.xml")));
        }

        [Fact]
        public void GetLatestVerListCommands_ReturnNewestPerFile()
        {
            // This replaces the server's dsswebins.jsonl with three records for A.exe. 1.10.0 must
            // win over 1.9.0, which a plain string comparison would rank higher, so versions
            // compare numerically. The 2.0.0 record with Release 1 is not the one returned.
            File.WriteAllLines(Path.Combine(fx.DataDir, "dsswebins.jsonl"), new[]
            {
                "{'Version':'1.9.0','FileName':'A.exe','Release':2,'SoftCode':'0462'}",
                "{'Version':'1.10.0','FileName':'A.exe','Release':2,'SoftCode':'0462'}",
                "{'Version':'2.0.0','FileName':'A.exe','Release':1,'SoftCode':'0462'}",
            });
            var list = new GetLatestVerDsswebinsListCommand().Execute(U, S, true, true);
            Assert.Equal("1.10.0", list.Single().Version);
            Assert.Empty(new GetLatestVerUpdateInfoListCommand().Execute(U, S, true, true));
        }

        [Fact]
        public void WriteCommands_AppendRecords()
        {
            var dir = TempDir();
            // Each write gets a full local path, but the FileName logged in updateinfo.jsonl is
            // only the file name, with FileHash dummy_hash.
            Assert.True(new WriteUpdateInfoCommand().Execute("3.0.0", Path.Combine(dir, "UpdateInfo.XML"), 1, "0000", true));
            Assert.True(new WriteDsswebinsCommand().Execute("3.0.0", Path.Combine(dir, "B.exe"), 1, "1277", true));
            Assert.Contains(File.ReadAllLines(Path.Combine(fx.DataDir, "updateinfo.jsonl")), l => l.Contains("\"FileName\":\"UpdateInfo.XML\"") && l.Contains("\"FileHash\":\"dummy_hash\""));
            // The new B.exe record is returned by the list command straight away.
            Assert.Equal("3.0.0", new GetLatestVerDsswebinsListCommand().Execute(U, S, false, true).Single(i => i.FileName == "B.exe").Version);
        }

        [Fact]
        public void ProxyManager_DownloadSettingIni_GivesItsProxy_And_UserSettingEndsInDirectConnection()
        {
            // DownloadSetting.ini は GetPrivateProfileString（kernel32 のスタンドイン）で読む: 手動設定のプロキシになる。
            // どちらのファイルも無い初回は UserSetting.dll（スタンドイン）で UserSetting.dat を書く（システム・ホスト無し＝直接接続）。
            var ini = DllStatic.Path_AD_Common_Au + "DownloadSetting.ini";
            // Backslashes become slashes before the directory is taken, so GetDirectoryName splits
            // the path on systems whose separator is '/'.
            Directory.CreateDirectory(Path.GetDirectoryName(ini.Replace('\\', '/')));
            File.WriteAllText(ini, "[HTTP]\r\nProxyUsed=1\r\nProxyServer=127.0.0.1\r\nProxyPort=1\r\n");
            // DefaultWebProxy is process-wide, so the old value is kept here and restored in
            // finally.
            IWebProxy before = WebRequest.DefaultWebProxy;
            try
            {
                new ProxyManager().ProxySetting().SetDefaultWebProxy();
                Assert.Equal(new Uri("http://127.0.0.1:1/"), ((WebProxy)WebRequest.DefaultWebProxy).Address);
            }
            finally
            {
                WebRequest.DefaultWebProxy = before;
                File.Delete(ini);
            }
            var dat = DllStatic.Path_AD_Common + "UserSetting.dat";
            // The ini was deleted in finally above. With UserSetting.dat also gone and
            // ReleaseProxy called, neither file exists, so ProxySetting writes a new
            // UserSetting.dat. The result is no default proxy and HttpProxyType 1, and the command
            // still reaches the server directly.
            File.Delete(dat);
            UserSetting.ReleaseProxy();
            new ProxyManager().ProxySetting().SetDefaultWebProxy();
            Assert.Null(WebRequest.DefaultWebProxy);
            Assert.True(File.Exists(dat));
            Assert.Equal(1, UserSetting.HttpProxyType);
            Assert.True(new UserSupportInfoCommand().IsValid(U, S, true, false));
        }

        [Fact]
        public void ProcessUtils_Execute()
        {
            string message;
            // The server's exe is looked up next to the assembly that defines
            // LorbeTraServer.Server. Running it returns 1. A missing file returns 2, with its name
            // in message.
            var exe = Path.Combine(Path.GetDirectoryName(typeof(global::LorbeTraServer.Server).Assembly.Location), "LorbeTraServer.exe");
            Assert.Equal(1, ProcessUtils.Execute(exe, out message));
            Assert.Equal(2, ProcessUtils.Execute(Path.Combine(fx.DataDir, "none.exe"), out message));
            Assert.Contains("none.exe", message);
        }
    }
}
