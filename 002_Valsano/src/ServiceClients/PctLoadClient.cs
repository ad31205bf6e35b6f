/*
 * Connects to an out-of-process service over a local named pipe and forwards one request to it
 * through the generated client. The constructor keeps retrying until the client is open, so
 * `OpenPctLoad` can only be reached on an open channel.
 */
namespace ServiceClients
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;

    /// <summary>
    /// x86DLL を呼び出すためのサービスチャンネルクラス
    /// </summary>
    internal class PctLoadClient : IPctLoader
    {
        /// <summary>
        /// PctLoad サービスのクライアント
        /// </summary>
        private PctLoad.PctLoadClient pctLoadClient;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PctLoadClient()
        {
            int count = 0;
            bool result = false;
            // Allows up to 50 attempts, with a 100 ms pause after each failed one, so a service
            // that is not listening yet gets about 5 seconds (50 × 100 ms) of waiting, plus the
            // time of the attempts, before the constructor gives up.
            while (count < 50)
            {
                try
                {
                    EndpointAddress address = new EndpointAddress("net.pipe://localhost/Lormedor/x86Service/PctLoad");
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // With maximum timeouts a call waits without limit for the service. The
                    // int.MaxValue sizes lift the default message limits, and keeping
                    // `MaxBufferSize` equal to `MaxReceivedMessageSize` matches WCF's rule for
                    // buffered transfer.
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.SendTimeout = TimeSpan.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;

                    this.pctLoadClient = new PctLoad.PctLoadClient(binding, address);
                    this.pctLoadClient.Open();
                    // Only the Opened state ends the loop early. An exception from construction or
                    // `Open` is caught by the empty handler and just counts as a failed attempt.
                    if (this.pctLoadClient.State == CommunicationState.Opened)
                    {
                        result = true;
                        break;
                    }
                }
                catch
                {
                }

                count++;
                Thread.Sleep(100);
            }

            // Reached only when all 50 attempts failed, so the caller gets a `TimeoutException`
            // rather than an object without a usable client.
            if (result == false)
                throw new System.TimeoutException();
        }

        /// <summary>
        /// PctLoadを開きます。
        /// </summary>
        /// <param name="dstPath">展開先フォルダ</param>
        /// <param name="param">パラメータ</param>
        /// <param name="fileName">展開されたファイル名</param>
        /// <returns>1で成功</returns>
        public bool OpenPctLoad(string dstPath, string param, ref string fileName)
        {
            // `fileName` is passed by reference so the name produced by the service comes back
            // through it; the bool is the service's answer, passed on unchanged.
            return this.pctLoadClient.OpenPctLoad(dstPath, param, ref fileName);
        }
    }
}
