/*
 * Downloads a URL to a file on a background thread, streaming 8 KB chunks and reporting progress
 * and completion through the handlers given to the constructor. Execute resets Result and
 * ResultException and starts the thread. Download sets both and raises the completed handler last,
 * so that handler, or a caller returning from WaitForDownload, reads the final result. When a
 * synchronizing object needs invoking, handlers run on its thread through a blocking Invoke;
 * otherwise they run on the download thread. A progress handler can cancel, which stops the loop
 * and deletes the partial file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LorbeTra.Utils.OpenSource
{
    /// <summary>
    /// ダウンロード進捗イベントの引数
    /// </summary>
    public class FileDownloadProgressChangedEventArgs : EventArgs
    {
        public FileDownloadProgressChangedEventArgs(int bytesReceived)
        {
            this.BytesReceived = bytesReceived;
        }

        /// <summary>
        /// 受信済みバイト数
        /// </summary>
        public int BytesReceived { get; private set; }

        /// <summary>
        /// true にするとダウンロードを中断する
        /// </summary>
        public bool Canceled { get; set; }
    }

    /// <summary>
    /// ダウンロード完了イベントの引数
    /// </summary>
    public class FileDownloadCompletedEventArgsEx : EventArgs
    {
    }

    /// <summary>
    /// ファイル（Blob の URL）を別スレッドでダウンロードする
    /// </summary>
    public class AzureDownloader
    {
        /// <summary>
        /// ダウンロード結果
        /// </summary>
        public enum DownloadResult
        {
            /// <summary>
            /// None is the state between Execute and the end of Download; Completed, Canceled,
            /// SocketError and Error are final.
            /// </summary>
            None,
            Completed,
            Canceled,
            SocketError,
            Error,
        }

        private readonly EventHandler<FileDownloadProgressChangedEventArgs> progress;
        private readonly EventHandler<FileDownloadCompletedEventArgsEx> completed;
        private readonly int timeout;
        private readonly ISynchronizeInvoke sync;
        /// <summary>
        /// Kept so Execute can refuse a second start while a download runs, and so WaitForDownload
        /// can join the thread.
        /// </summary>
        private Thread thread;

        public AzureDownloader(EventHandler<FileDownloadProgressChangedEventArgs> progress, EventHandler<FileDownloadCompletedEventArgsEx> completed, int timeout, ISynchronizeInvoke sync)
        {
            this.progress = progress;
            this.completed = completed;
            this.timeout = timeout;
            // sync may be null, in which case handlers always run on the download thread.
            this.sync = sync;
        }

        /// <summary>
        /// 結果
        /// </summary>
        public DownloadResult Result { get; private set; }

        /// <summary>
        /// 失敗時の例外
        /// </summary>
        public Exception ResultException { get; private set; }

        /// <summary>
        /// ダウンロードを開始する。URL が無い、または実行中のときは false
        /// </summary>
        public bool Execute(string saveFile, string url)
        {
            // An empty URL or a running thread returns false without touching Result, so the
            // earlier result stays readable.
            if (string.IsNullOrEmpty(url) || (thread != null && thread.IsAlive))
            {
                return false;
            }
            this.Result = DownloadResult.None;
            this.ResultException = null;
            // As a background thread it does not keep the process alive at exit; the lambda
            // captures saveFile and url for this run.
            thread = new Thread(() => Download(saveFile, url)) { IsBackground = true };
            thread.Start();
            return true;
        }

        /// <summary>
        /// ダウンロードの終了を待つ
        /// </summary>
        public void WaitForDownload()
        {
            // Returns at once when no download has been started.
            thread?.Join();
        }

        private void Download(string saveFile, string url)
        {
            try
            {
                var request = WebRequest.Create(url);
                // The timeout is in milliseconds and covers getting the response; ReadWriteTimeout
                // applies it to each read as well. A non-HTTP request makes the cast throw, which
                // ends as Error.
                request.Timeout = timeout;
                ((HttpWebRequest)request).ReadWriteTimeout = timeout;
                // The file is opened only after the response arrives, so a failed request leaves
                // an existing file untouched; FileMode.Create overwrites it once the response is
                // there.
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var fs = new FileStream(saveFile, FileMode.Create, FileAccess.Write))
                {
                    var buffer = new byte[8192];
                    int total = 0, n;
                    // total counts the bytes received so far as an int; after three full reads the
                    // handler sees 24576.
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fs.Write(buffer, 0, n);
                        total += n;
                        var e = new FileDownloadProgressChangedEventArgs(total);
                        // With sync set, Invoke blocks until the handler returns, so Canceled is
                        // read only after the handler has had its chance to set it.
                        Raise(progress, e);
                        if (e.Canceled)
                        {
                            this.Result = DownloadResult.Canceled;
                            break;
                        }
                    }
                }
                // Checked after the using blocks have closed the file, so the open stream does not
                // block File.Delete.
                if (this.Result == DownloadResult.Canceled)
                {
                    File.Delete(saveFile);
                }
                else
                {
                    this.Result = DownloadResult.Completed;
                }
            }
            catch (Exception ex)
            {
                this.ResultException = ex;
                // Exceptions from the request, the reads, the writes and the delete all land here,
                // and so does one thrown by a progress handler.
                this.Result = IsSocketError(ex) ? DownloadResult.SocketError : DownloadResult.Error;
            }
            // Raised on the success, cancel and failure paths alike, after Result has its final
            // value.
            Raise(completed, new FileDownloadCompletedEventArgsEx());
        }

        /// <summary>
        /// 再試行で直る通信エラー（タイムアウト・切断）か
        /// </summary>
        private static bool IsSocketError(Exception ex)
        {
            var webex = ex as WebException;
            if (webex != null)
            {
                // Only timeouts, connect and receive failures, and closed connections count; an
                // HTTP 404 is ProtocolError and becomes Error.
                return webex.Status == WebExceptionStatus.Timeout || webex.Status == WebExceptionStatus.ConnectFailure
                    || webex.Status == WebExceptionStatus.ReceiveFailure || webex.Status == WebExceptionStatus.ConnectionClosed;
            }
            // Covers a read that fails mid-stream, where the socket error arrives wrapped in an
            // IOException.
            return ex is IOException && ex.InnerException is SocketException;
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler == null)
            {
                return;
            }
            // InvokeRequired is false when the caller is already on sync's thread, so the handler
            // is called directly instead of through Invoke.
            if (sync != null && sync.InvokeRequired)
            {
                sync.Invoke(handler, new object[] { this, e });
            }
            else
            {
                handler(this, e);
            }
        }
    }
}
