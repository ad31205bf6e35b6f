/*
 * Maps the downloader's DownloadResult onto UpdateResults, whose numeric values are sent as text
 * in the download log JSON. Each alias shares its value with the name above it.
 */
using LorbeTra.Utils.OpenSource;

namespace LorbeTra.Utils.Enum
{
    /// <summary>
    /// ユーティリティの列挙
    /// </summary>
    public static class UtilesEnums
    {
        /// <summary>
        /// ダウンロード結果（別名は同じ値）
        /// </summary>
        public enum UpdateResults
        {
            Success = 0,
            /// <summary>
            /// Because aliases have equal values they compare and serialize the same, and ToString
            /// cannot be relied on to pick either name.
            /// </summary>
            Successful = Success,
            DownloadError = 1,
            FAILED_DOWNLOAD_END = DownloadError,
            SocketError = 2,
            TIMEOUT = SocketError,
            InvalidHash = 3,
            CHECKSUM_ERROR = InvalidHash,
        }

        /// <summary>
        /// ダウンロード結果を変換する（中断・その他のエラーは DownloadError）
        /// </summary>
        public static UpdateResults ConvertUpdateResults(AzureDownloader.DownloadResult result)
        {
            switch (result)
            {
                case AzureDownloader.DownloadResult.Completed:
                    return UpdateResults.Success;
                case AzureDownloader.DownloadResult.SocketError:
                    return UpdateResults.SocketError;
                // Canceled, Error and None all fall through to DownloadError (1).
                default:
                    return UpdateResults.DownloadError;
            }
        }
    }
}
