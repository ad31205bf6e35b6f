/*
 * Writes proxy settings through UserSettingProxy and checks that they are read back from
 * UserSetting.dat in the fixture's redirected data folder. It then checks that ValidCommand sends
 * its request through a stored manual proxy. For that, a small relay on a background thread logs
 * each request line and forwards it as an HTTP/1.0 GET to the fixture's server. Dispose runs after
 * each test and resets the stored proxy to System, so later tests in the collection connect
 * directly.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using global::LorbeTra.Command;
using global::LorbeTra.Common.Library;
using global::LorbeTra.Common.Proxy;
using Valsano.Tests.LorbeTra;
using Xunit;

namespace Valsano.Tests.Native
{
    /// <summary>
    /// 013 の UserSettingProxy を UserSetting.dll のスタンドイン（stubs/native）に対して使う
    /// （保存先は LorbeTraServerFixture が一時フォルダに向けた LocalApplicationData）
    /// </summary>
    [Collection("LorbeTra")]
    public sealed class UserSettingProxyTests : IDisposable
    {
        private readonly LorbeTraServerFixture fx;

        public UserSettingProxyTests(LorbeTraServerFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>保存したプロキシを既定（システム・ホスト無し＝直接接続）に戻す</summary>
        public void Dispose()
        {
            new UserSettingProxy().WriteProxySetting(new BaseProxy { Type = ProxyType.System });
        }

        [Theory]
        [InlineData(ProxyType.Manual, "8080", "8080")]
        [InlineData(ProxyType.System, "8o80", "80")]
        public void WriteProxySetting_IsReadBackFromStore(ProxyType type, string port, string expectedPort)
        {
            new UserSettingProxy().WriteProxySetting(new BaseProxy { Type = type, Address = "proxy.local", Port = port, UserName = "user", Password = "pass" });
            // Confirms the store path lies under the fixture's temp folder, which means the
            // XDG_DATA_HOME redirect took effect. The path is joined directly to the file name, so
            // it must end with a separator.
            Assert.StartsWith(fx.DataDir, DllStatic.Path_AD_Common);
            Assert.True(File.Exists(DllStatic.Path_AD_Common + "UserSetting.dat"));
            // A new instance and an explicit Load make the values come from the stored file, not
            // from the writer object.
            var proxy = new UserSettingProxy().GetProxy();
            proxy.Load();
            Assert.Equal(new[] { type.ToString(), "proxy.local", expectedPort, "user", "pass" }, new[] { proxy.Type.ToString(), proxy.Address, proxy.Port, proxy.UserName, proxy.Password });
        }

        [Fact]
        public void ValidCommand_IsValid_GoesThroughStoredManualProxy()
        {
            // 受けた要求を記録してスタンドインのサーバーへ中継するだけのプロキシ
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var seen = new StringBuilder();
            var server = new Uri(fx.Server.BaseUrl);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (var c = listener.AcceptTcpClient())
                        {
                            var s = c.GetStream();
                            // 接続を使い回す（keep-alive）次の要求も、要求ごとに中継する
                            while (true)
                            {
                                var head = new StringBuilder();
                                int b;
                                // Reads byte by byte up to the blank line that ends the headers,
                                // or until ReadByte returns -1 at end of stream; request bodies
                                // are never read.
                                while (!head.ToString().EndsWith("\r\n\r\n") && (b = s.ReadByte()) >= 0)
                                {
                                    head.Append((char)b);
                                }
                                // End of stream before a complete header means the client closed
                                // the connection, so the relay leaves the inner loop and accepts
                                // the next client.
                                if (!head.ToString().EndsWith("\r\n\r\n")) break;
                                var target = new Uri(head.ToString().Split(' ')[1]);
                                // The test thread reads seen concurrently, so both sides lock it.
                                lock (seen) seen.Append(head.ToString().Split('\r')[0]).Append('\n');
                                using (var up = new TcpClient(server.Host, server.Port))
                                {
                                    // Only the path and query go to the real server, over
                                    // HTTP/1.0, so the upstream closes after responding and CopyTo
                                    // returns. The response is then copied back onto the client's
                                    // still-open connection.
                                    var req = Encoding.ASCII.GetBytes(string.Format("GET {0} HTTP/1.0\r\nHost: {1}:{2}\r\n\r\n", target.PathAndQuery, server.Host, server.Port));
                                    up.GetStream().Write(req, 0, req.Length);
                                    up.GetStream().CopyTo(s);
                                }
                            }
                        }
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            try
            {
                new UserSettingProxy().WriteProxySetting(new BaseProxy { Type = ProxyType.Manual, Address = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString() });
                // 127.0.0.1 宛てはプロキシを通らないので、名前だけのホスト（.invalid）を指す設定で試す
                fx.WithServerDown(() =>
                {
                    string summary, reason;
                    Assert.True(new ValidCommand().IsValid(false, out summary, out reason));
                }, "http://lorbetra.invalid");
                // The absolute URL in the logged request line shows that the request passed
                // through the proxy rather than going directly.
                lock (seen) Assert.Contains("GET http://lorbetra.invalid/api/isvalid", seen.ToString());
            }
            finally
            {
                // Stopping the listener makes AcceptTcpClient throw SocketException, which the
                // thread catches and then exits.
                listener.Stop();
            }
        }
    }
}
