/*
 * Public wrapper that reaches the printer service over a local named pipe. The constructor retries
 * until the client is open, and each method then forwards one call. The public names drop the
 * StdCall suffix of the service operations, so callers never see which convention the native side
 * uses.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;

    /// <summary>
    /// DLLPDFPrinter ラッパークラス
    /// </summary>
    public class PDFPrinterWrapper : IPDFPrinterWrapper
    {
        /// <summary>
        /// PDFPrinter サービスのクライアント
        /// </summary>
        private global::PdfPrinter.PdfPrinterClient pdfPrinterClient;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PDFPrinterWrapper()
        {
            int count = 0;
            bool result = false;
            // Up to 50 attempts with a 100 ms pause after each failure, so about 5 seconds of
            // waiting before giving up.
            while (count < 50)
            {
                try
                {
                    // Same binding setup as the other pipe clients; only the endpoint's last
                    // segment selects the printer service.
                    EndpointAddress address = new EndpointAddress("net.pipe://localhost/Lormedor/x86Service/PDFPrinter");
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // No send or receive timeout and no practical size limit, so a slow service
                    // call blocks the caller instead of failing.
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.SendTimeout = TimeSpan.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;

                    this.pdfPrinterClient = new global::PdfPrinter.PdfPrinterClient(binding, address);
                    this.pdfPrinterClient.Open();
                    // An exception from construction or `Open` is swallowed by the empty handler
                    // and the loop simply tries again.
                    if (this.pdfPrinterClient.State == CommunicationState.Opened)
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

            // All 50 attempts failed, and the constructor throws so no instance without an open
            // client is handed out.
            if (result == false)
                throw new System.TimeoutException();
        }

        /// <summary>
        /// プリンタドライバからPDFを作るための制御を入れます。
        /// </summary>
        public void StartPDFPrinter()
        {
            // Maps to the service's StdCall-named start operation.
            this.pdfPrinterClient.StartPDFPrinterWithStdCall();
        }

        /// <summary>
        /// プリンタドライバからPDFを作るための制御を解除します。
        /// </summary>
        public void StopPDFPrinter()
        {
            // Undoes `StartPDFPrinter` through the service.
            this.pdfPrinterClient.StopPDFPrinter();
        }

        /// <summary>
        /// 指定序数のプリンタドライバの名称を教えます。
        /// </summary>
        /// <param name="index">指定序数</param>
        /// <param name="name">値を教える文字列</param>
        public void TeachPrinterName(int index, string name)
        {
            // Maps to the StdCall-named operation; the service copies the name into a builder
            // before the native call.
            this.pdfPrinterClient.TeachPrinterNameStdCall(index, name);
        }

        public int GetPDFMakerIndex(int AKind)
        {
            // The kind number goes to the service, and its index comes back unchanged.
            return this.pdfPrinterClient.GetPDFMakerIndex(AKind);
        }
    }
}
