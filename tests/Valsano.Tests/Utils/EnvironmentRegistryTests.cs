/*
 * Exercises three utilities on the real machine. The first test covers the temp and common-files
 * paths that LormedorEnvironment exposes through the static LormedorEnvironmentWrapper. The second
 * covers the typed values, subkeys and XML round trip of ExtRegistry. The third runs
 * NetUtils.Set100ContinueFlag against a local HTTP listener. The registry and network tests change
 * per-user registry data and the process-wide ServicePointManager.Expect100Continue, and their
 * finally blocks delete or restore that state so later tests see the old values.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Valsano.Utils;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Jobs 1, 2 and 12: process environment, registry settings, network probe.</summary>
    public class EnvironmentRegistryTests
    {
        [Fact]
        public void LormedorEnvironment_CreatesTempFolderAndGivesPathsThroughWrapper()
        {
            var env = new LormedorEnvironment();
            // SetEnvironment registers the instance globally, and every check below goes through
            // the wrapper, so the test covers the wrapper's forwarding as well as the environment.
            LormedorEnvironmentWrapper.SetEnvironment(env);

            Assert.True(LormedorEnvironmentWrapper.HasEnvironment());
            Assert.True(LormedorEnvironmentWrapper.Is<LormedorEnvironment>());
            string temp = LormedorEnvironmentWrapper.GetTempPath();
            Assert.True(Directory.Exists(temp));
            Assert.Equal("Lormedor", new DirectoryInfo(temp).Name);
            string name = LormedorEnvironmentWrapper.GetTempFileName();
            Assert.StartsWith(temp, name);
            // GetTempFileName must return a path inside the temp folder without creating the file,
            // and a second call must give a different name.
            Assert.False(File.Exists(name));
            Assert.NotEqual(name, LormedorEnvironmentWrapper.GetTempFileName());
            // The expected values end in a backslash, so callers can append a file name directly.
            Assert.EndsWith("Common Files\\Bin\\", LormedorEnvironmentWrapper.GetCommonFilesBinPath());
            Assert.EndsWith("Common Files\\ExternalBin\\", LormedorEnvironmentWrapper.GetCommonFilesExternalBinPath());
        }

        [Fact]
        public void ExtRegistry_TypedValuesSubKeysAndXmlExportImport()
        {
            // A GUID-based section name keeps each run apart from other runs and from real
            // settings under the same application key.
            string section = "test" + Guid.NewGuid().ToString("N");
            var reg = new ExtRegistry(section);
            var copy = new ExtRegistry(section + "Copy");
            try
            {
                // The default is returned while the value does not exist yet.
                Assert.Equal("def", reg.ReadString("S", "def"));
                // A non-ASCII string checks that text survives the write and read unchanged.
                Assert.True(reg.WriteString("S", "値"));
                Assert.True(reg.WriteInteger("I", 42));
                Assert.True(reg.WriteBoolean("B", true));
                Assert.True(reg.WriteDouble("D", 1.25));
                Assert.True(reg.WriteBinary("X", new byte[] { 1, 2, 3 }));
                Assert.Equal("値", reg.ReadString("S", ""));
                Assert.Equal(42, reg.ReadInteger("I", 0));
                Assert.True(reg.ReadBoolean("B", false));
                Assert.Equal(1.25, reg.ReadDouble("D", 0));
                Assert.Equal(new byte[] { 1, 2, 3 }, reg.ReadBinary("X", null));

                // An ExtRegistry opened on a backslash path addresses a subkey of the first
                // section, so the parent's GetSubKeyNames must list exactly "child".
                var child = new ExtRegistry(section + "\\child");
                child.WriteInteger("N", 7);
                Assert.Equal(new[] { "child" }, reg.GetSubKeyNames());

                var doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("registry"));
                // Serializing the parent and deserializing into the copy section must carry both
                // the values and the child subkey, which is then read through a fresh instance.
                reg.SerializeXML(doc.DocumentElement);
                copy.DeserializeXML(doc.DocumentElement);
                Assert.Equal("値", copy.ReadString("S", ""));
                Assert.Equal(new byte[] { 1, 2, 3 }, copy.ReadBinary("X", null));
                Assert.Equal(7, new ExtRegistry(section + "Copy\\child").ReadInteger("N", 0));
            }
            finally
            {
                // Rebuilds the key under which ExtRegistry keeps its sections (root section plus
                // the executable name without extension) so both test trees can be removed.
                // Passing false means nothing is thrown if a tree was never created.
                string app = ExtRegistry.KS_REGISTRY_KEY_ROOTSECTION + "\\" + Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(app, true))
                {
                    key.DeleteSubKeyTree(section, false);
                    key.DeleteSubKeyTree(section + "Copy", false);
                }
            }
        }

        [Fact]
        public void NetUtils_Set100ContinueFlag_TurnsOffExpect100ContinueOn417FromRegistryUrl()
        {
            // The current registry values and flag are saved so the finally block can put them
            // back.
            object oldUrl = GetNetUtilsValue("Url"), oldTimeOut = GetNetUtilsValue("TimeOut");
            bool oldExpect = ServicePointManager.Expect100Continue;
            var listener = new HttpListener();
            try
            {
                SetNetUtilsValue("Url", StartListener(listener));
                // Removing TimeOut makes the later check show the value that the call itself
                // wrote.
                SetNetUtilsValue("TimeOut", null);
                // The server thread takes exactly one request, drains its body and answers 417
                // Expectation Failed. IsBackground keeps the thread from holding the process open.
                var server = new Thread(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    ctx.Request.InputStream.CopyTo(Stream.Null);
                    ctx.Response.StatusCode = 417;
                    ctx.Response.Close();
                }) { IsBackground = true };
                server.Start();
                // The flag is forced on so that the later assert proves the call turned it off.
                ServicePointManager.Expect100Continue = true;

                NetUtils.Set100ContinueFlag();

                // The timed Join fails the test instead of hanging if no request reaches the
                // listener within 10 seconds.
                Assert.True(server.Join(10000));
                Assert.False(ServicePointManager.Expect100Continue);
                // With TimeOut deleted beforehand, the call is expected to have stored 5000 there.
                Assert.Equal(5000, GetNetUtilsValue("TimeOut"));
            }
            finally
            {
                listener.Close();
                ServicePointManager.Expect100Continue = oldExpect;
                SetNetUtilsValue("Url", oldUrl);
                SetNetUtilsValue("TimeOut", oldTimeOut);
            }
        }

        /// <summary>
        /// The path is relative to HKEY_CURRENT_USER. CreateSubKey opens the key or creates it if
        /// it is missing.
        /// </summary>
        private const string NetUtilsKey = @"SoftWare\Lormedor\Common\NetUtils";

        private static object GetNetUtilsValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NetUtilsKey))
                return key.GetValue(name);
        }

        private static void SetNetUtilsValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NetUtilsKey))
            {
                // A null value deletes the entry instead of writing it, so restoring a value that
                // was absent before removes it again.
                if (value == null) key.DeleteValue(name, false); else key.SetValue(name, value);
            }
        }

        /// <summary>空いているループバックのポートで待ち受けを始め、その URL を返す。</summary>
        private static string StartListener(HttpListener listener)
        {
            // Binding to port 0 lets the system pick a free loopback port. The probe is stopped
            // again so that HttpListener can bind that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            string url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            return url;
        }
    }
}
