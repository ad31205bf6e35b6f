/*
 * Downloads one installer file to a local path, retries transient socket failures, and then checks
 * the saved file against an expected hash. The download address comes from
 * InstallerApi.GetInstallerInfoUri, and AzureDownloader does the transfer. The downloader's result
 * is mapped to an update result code that the caller receives.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.Utils;
using LorbeTra.Utils.Enum;
using LorbeTra.Utils.OpenSource;
using LorbeTra.WebApi;
using System.IO;
using System.Threading;

namespace LorbeTra.Download
{
    public class InstallerDownload
    {
        // Azure Storage よりダウンロード
        public static UtilesEnums.UpdateResults DownloadBackground(
            System.EventHandler<FileDownloadProgressChangedEventArgs> callback,
            ILorbeTraDomains domain, string userId, string supportId,
            string path,
            string filename, string fileHash, string savepath, bool isUpdateInfo,
            int timeout,
            bool checkMaintenance,
            out string exceptionMsg)
        {
            exceptionMsg = string.Empty;

            var az = new AzureDownloader(callback, Dummy, timeout, null);

            // クエリPathは入らない
            var saveFileName = string.IsNullOrEmpty(savepath) ? FolderUtils.GetDownloadInstallerPath(filename) : Path.Combine(savepath, filename);
            FolderUtils.CreateDirectory(saveFileName);

            // The last argument asks for a silent lookup, so a failed lookup returns null without
            // showing a dialog; when isUpdateInfo is false the lookup also runs a maintenance
            // check first.
            var downUrl = InstallerApi.GetInstallerInfoUri(domain, path, filename, userId, supportId, isUpdateInfo, timeout, true);

            // Up to three attempts are made, and the loop repeats only while the result is
            // SocketError, with a one-second pause after each socket error. For example, two
            // socket errors followed by a success give Success on the third attempt, while three
            // socket errors leave SocketError as the result.
            var num = 3;
            UtilesEnums.UpdateResults ret;
            do
            {
                // If the downloader does not start, DownloadError is returned at once with no
                // retry, and exceptionMsg stays empty.
                if (!az.Execute(saveFileName, downUrl))
                {
                    return UtilesEnums.UpdateResults.DownloadError;
                }
                az.WaitForDownload();
                ret = UtilesEnums.ConvertUpdateResults(az.Result);
                if (ret != UtilesEnums.UpdateResults.SocketError)
                {
                    break;
                }
                Thread.Sleep(1000);
            } while (--num > 0);

            // Only the exception from the last attempt is reported.
            exceptionMsg = ErrorUtil.GetExeptionString(az.ResultException, false);

            // ファイルハッシュが不正
            if (ret == UtilesEnums.UpdateResults.Success && !FolderUtils.IsValidInstaller(Path.GetDirectoryName(saveFileName), Path.GetFileName(saveFileName), fileHash))
            {
                // A download reported as Success still becomes InvalidHash when the saved file
                // fails the hash check; every other result passes through unchanged.
                return UtilesEnums.UpdateResults.InvalidHash;
            }

            return ret;
        }

        private static void Dummy(object sender, FileDownloadCompletedEventArgsEx e)
        {
        }
    }
}
