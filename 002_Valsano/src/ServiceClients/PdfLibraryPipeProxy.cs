/*
 * Implements IKsPDFLibraryWrapper by forwarding each call to a PdfClient connected over a named
 * pipe to the x86 service's KsPDFLibrary endpoint. The constructor keeps trying to open that
 * connection and throws TimeoutException if it never reaches Opened; after that, each method
 * passes its arguments unchanged and returns the service's reply. PDF handles are IntPtr values
 * produced by the service, so the caller treats them as opaque tokens and passes them back
 * unchanged.
 */
using System;
using System.ServiceModel;

using Valsano.DekiSpart.x86;
using KsPdfLibraryServiceContracts;

namespace ServiceClients
{
    /// <summary>
    /// KsPDFLibraryWrapper用ラッパークラス
    /// </summary>
    internal class PdfLibraryPipeProxy : IKsPDFLibraryWrapper
    {
        #region serviceClient_フィールド
        /// <summary>
        /// Set by the constructor and never replaced, so if the channel later faults, calls throw
        /// from WCF instead of reconnecting.
        /// </summary>
        private PdfClient serviceClient_;
        #endregion

        #region コンストラクタ
        public PdfLibraryPipeProxy()
        {
            int iCount = 0;
            bool bOpened = false;

            // Up to 50 attempts with a 100 ms pause after each unsuccessful one gives roughly 5
            // seconds of sleep, plus the time each Open takes, before giving up.
            while (iCount < 50)
            {
                // Any exception from building or opening the client is swallowed so the loop moves
                // on to the next attempt.
                try
                {
                    EndpointAddress addr =
                        new EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KsPDFLibrary");

                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    // MaxValue timeouts mean a send or receive waits as long as the service takes,
                    // so a hung service blocks the caller indefinitely.
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.SendTimeout = TimeSpan.MaxValue;
                    // Raising the buffer and message limits to int.MaxValue lets large replies
                    // through without hitting the binding's default size limits.
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;

                    serviceClient_ = new PdfClient(binding, addr);
                    serviceClient_.Open();

                    // Success is judged by State rather than by the absence of an exception, and
                    // only Opened ends the loop.
                    if (serviceClient_.State == CommunicationState.Opened)
                    {
                        bOpened = true;
                        break;
                    }
                }
                catch
                {
                    //ここが結構重要。ブロックが無いと例外の制御が不能！
                }
                iCount++;
                System.Threading.Thread.Sleep(100);
            }

            if (!bOpened)
            {
                // No proxy object is produced; callers get TimeoutException rather than an
                // instance without a working channel.
                throw new TimeoutException();
            }
        }
        #endregion

        /// <summary>
        /// キーコードがあるか？
        /// </summary>
        /// <returns>true:キーコードあり, false:キーコード無し</returns>
        public bool KeycodeCheck()
        {
            return serviceClient_.KeycodeCheck();
        }

        /// <summary>
        /// PDFを読み込みハンドルを返す
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="password">パスワード</param>
        /// <returns>PDFのハンドル</returns>
        public IntPtr LoadPDF(string fileName, string password)
        {
            // The returned IntPtr is not checked here; IsValidPDF can test it by sending it back
            // to the service.
            return serviceClient_.LoadPDF(fileName, password);
        }

        /// <summary>
        /// Same arguments and forwarding as LoadPDF but through the service's OpenPDF operation;
        /// both return an IntPtr handle.
        /// </summary>
        public IntPtr OpenPDF(string fileName, string password)
        {
            return serviceClient_.OpenPDF(fileName, password);
        }

        /// <summary>
        /// PDFハンドルが正常かを確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>true:PDFハンドルは有効, false:PDFハンドルは無効</returns>
        public bool IsValidPDF(IntPtr pdfHandle)
        {
            return serviceClient_.IsValidPDF(pdfHandle);
        }

        /// <summary>
        /// PDFを結合
        /// もし、PDFファイルを結合しないのならSavePDFを使用すること
        /// </summary>
        /// <param name="pdfHandle">結合されるハンドル</param>
        /// <param name="fileName">結合するファイル名</param>
        /// <param name="password">結合するファイルのパスワード</param>
        public void MergePDF(IntPtr pdfHandle, string fileName, string password)
        {
            serviceClient_.MergePDF(pdfHandle, fileName, password);
        }

        /// <summary>
        /// PDFを保存する
        /// </summary>
        /// <param name="pdfHandle">ハンドル</param>
        /// <param name="fileName">保存するファイル名</param>
        public void SavePDF(IntPtr pdfHandle, string fileName)
        {
            serviceClient_.SavePDF(pdfHandle, fileName);
        }

        /// <summary>
        /// PDFのハンドルを閉じる
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        public void ClosePDF(IntPtr pdfHandle)
        {
            serviceClient_.ClosePDF(pdfHandle);
        }

        /// <summary>
        /// PDFのハンドルを指定したページの指定したファイル名にBMP形式で保存
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">保存ファイル名</param>
        /// <param name="page">ページ</param>
        /// <returns>値を返す。true:正常、false:エラー</returns>
        public bool SaveToImage(IntPtr pdfHandle, string fileName, int page)
        {
            // The page number is forwarded without range checks, so its base and bounds are
            // decided by the service.
            return serviceClient_.SaveToImage(pdfHandle, fileName, page);
        }

        /// <summary>
        /// PDFのページ数を返す
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>ページ数</returns>
        public int GetPDFPageCount(IntPtr pdfHandle)
        {
            return serviceClient_.GetPDFPageCount(pdfHandle);
        }

        /// <summary>
        /// PDFにサムネイルがあるか確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>サムネイルがあるか： true:あり, false:なし</returns>
        public bool ExistsThumbnail(IntPtr pdfHandle)
        {
            return serviceClient_.ExistsThumbnail(pdfHandle);
        }

        /// <summary>
        /// PDFにしおりがあるか確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>しおりがあるか： true:あり, false:なし</returns>
        public bool ExistsBookmark(IntPtr pdfHandle)
        {
            return serviceClient_.ExistsBookmark(pdfHandle);
        }

        /// <summary>
        /// PDFがデフォルトで表示されたファイルかを確認
        /// </summary>
        /// <param name="pdfHandle">PDFのハンドル</param>
        /// <returns>デフォルトで表示されたPDFかの判定: true:はい, false:いいえ</returns>
        public bool IsOpenActionDefault(IntPtr pdfHandle)
        {
            return serviceClient_.IsOpenActionDefault(pdfHandle);
        }

        /// <summary>
        /// PDFの用紙がA4ポートレートかを調べる
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="page">ページ</param>
        /// <returns>A4ポートレートならtrue,それ以外はfalse</returns>
        public bool IsA4Portrait(IntPtr pdfHandle, int page)
        {
            return serviceClient_.IsA4Portrait(pdfHandle, page);
        }



    }
}
