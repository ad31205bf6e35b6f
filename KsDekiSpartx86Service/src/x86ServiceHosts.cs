/*
 * Publishes every service over named pipes under one root address, all with the same binding. Open
 * creates one host per service at BASE_ADDRESS/<name> and opens the owner-registration host on the
 * root address last. If any step fails, Open closes what it has opened and rethrows. Close shuts
 * each host down and falls back to Abort when a graceful close fails.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Valsano.DekiSpart.x86;

namespace KsDekiSpartx86Service
{
    /// <summary>
    /// 各サービスを、そのクライアントが接続するアドレスとバインディングで開く
    /// </summary>
    internal static class x86ServiceHosts
    {
        /// <summary>
        /// ルートアドレス（オーナー登録 Ix86Service）。各サービスはこの下の &lt;Name&gt;
        /// </summary>
        public const string BASE_ADDRESS = "net.pipe://localhost/Lormedor/x86Service";

        /// <summary>
        /// クライアントと同じ設定のバインディング（タイムアウト無制限、サイズ上限 int.MaxValue）
        /// </summary>
        internal static NetNamedPipeBinding CreateBinding()
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            // TimeSpan.MaxValue for both timeouts means neither a send nor an idle receive ever
            // times out.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.SendTimeout = TimeSpan.MaxValue;
            // With the default buffered transfer mode, WCF requires MaxBufferSize to equal
            // MaxReceivedMessageSize, and both are int.MaxValue here.
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            return binding;
        }

        /// <summary>
        /// すべてのサービスホストを開く
        /// </summary>
        /// <param name="owner">オーナー登録のサービス（ルートアドレスで公開する）</param>
        internal static List<ServiceHost> Open(x86Service owner)
        {
            List<ServiceHost> hosts = new List<ServiceHost>();
            try
            {
                hosts.Add(Open(typeof(KojiDataService), typeof(IKojiDataService), "KojiData"));
                hosts.Add(Open(typeof(PctViewService), typeof(IPctViewService), "PctView"));
                hosts.Add(Open(typeof(PctLoadService), typeof(IPctLoadService), "PctLoad"));
                hosts.Add(Open(typeof(KsFileUtilsService), typeof(IKsFileUtilsService), "KsFileUtils"));
                hosts.Add(Open(typeof(PDFPrinterService), typeof(IPDFPrinterService), "PDFPrinter"));
                hosts.Add(Open(typeof(KsCvUtilsService), typeof(IKsCvUtilsService), "KsCvUtils"));
                hosts.Add(Open(typeof(UserSettingService), typeof(IUserSettingService), "UserSetting"));
                hosts.Add(Open(typeof(KsExplorerService), typeof(IKsExplorerService), "KsExplorer"));
                hosts.Add(Open(typeof(KsPDFLibraryService), typeof(IKsPDFLibraryService), "KsPDFLibrary"));
                hosts.Add(Open(typeof(DssUtilsService), typeof(IDssUtilsService), "DssUtils"));
                hosts.Add(Open(typeof(Ks3DIllustService), typeof(IKs3DIllustService), "Ks3DIllust"));
                hosts.Add(Open(typeof(KsUtilsOfficeExcelService), typeof(IKsUtilsOfficeExcelService), "KsUtilsOfficeExcel"));
                // Valsano.Utils のサービスは internal のため型名で取る（KsdxPipeClient が接続する）
                hosts.Add(Open(Type.GetType("Valsano.Utils.x86.KSDXUtilsService, Valsano.Utils", true),
                    Type.GetType("Valsano.Utils.x86.IKSDXUtilsService, Valsano.Utils", true), "KSDXUtils"));

                // Passing an instance to ServiceHost requires InstanceContextMode.Single, which
                // x86Service declares. Every registration call therefore reaches this one object.
                ServiceHost ownerHost = new ServiceHost(owner);
                ownerHost.AddServiceEndpoint(typeof(ProcessOwner.Ix86Service), CreateBinding(), BASE_ADDRESS);
                // The root registration endpoint opens only after all thirteen named service hosts
                // have opened.
                ownerHost.Open();
                hosts.Add(ownerHost);
            }
            catch
            {
                // Hosts opened before the failure are closed so their pipes are released, and the
                // original exception goes on to the caller.
                Close(hosts);
                throw;
            }
            return hosts;
        }

        private static ServiceHost Open(Type serviceType, Type contractType, string name)
        {
            // Passing a type rather than an instance lets WCF create service instances according
            // to that type's own behavior settings.
            ServiceHost host = new ServiceHost(serviceType);
            host.AddServiceEndpoint(contractType, CreateBinding(), BASE_ADDRESS + "/" + name);
            host.Open();
            return host;
        }

        /// <summary>
        /// サービスホストを閉じる
        /// </summary>
        internal static void Close(List<ServiceHost> hosts)
        {
            foreach (ServiceHost host in hosts)
            {
                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    // Abort tears the host down at once when Close fails with a communication or
                    // timeout error. Any other exception leaves the loop and skips the remaining
                    // hosts.
                    host.Abort();
                }
                catch (TimeoutException)
                {
                    host.Abort();
                }
            }
        }
    }
}
