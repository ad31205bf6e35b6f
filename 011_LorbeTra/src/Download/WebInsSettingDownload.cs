/*
 * Downloads a file from a URI built by DssWebInsSettingApi, retries on timeout, and passes the
 * saved file and expected hash to FolderUtils.IsValidInstaller. Progress goes to the caller's
 * callback. Completion goes to an empty handler, so the result is read after WaitForDownload.
 */
namespace LorbeTra.Download
{
    using LorbeTra.Models.Interfase;
    using LorbeTra.Utils;
    using LorbeTra.Utils.Enum;
    using LorbeTra.Utils.OpenSource;
    using LorbeTra.WebApi;
    using System;
    using System.ComponentModel;
    using System.IO;

    public class WebInsSettingDownload
    {
        private static void OnDownloadCompleted(object sender, FileDownloadCompletedEventArgsEx e)
        {
        }

        public static UtilesEnums.UpdateResults DownloadBackground(EventHandler<FileDownloadProgressChangedEventArgs> callback, ILorbeTraDomains domain, string userId, string supportId, string path, string filename, string fileHash, string savepath, int timeout, out string exceptionMsg)
        {
            exceptionMsg = string.Empty;
            AzureDownloader downloader = new AzureDownloader(callback, new EventHandler<FileDownloadCompletedEventArgsEx>(WebInsSettingDownload.OnDownloadCompleted), timeout, (ISynchronizeInvoke)null);
            // A null or empty savepath falls back to FolderUtils.GetDownloadInstallerPath for the
            // file name.
            string saveFileFullName = string.IsNullOrEmpty(savepath) ? FolderUtils.GetDownloadInstallerPath(filename) : Path.Combine(savepath, filename);
            FolderUtils.CreateDirectory(saveFileFullName);
            string uri = DssWebInsSettingApi.GetDssWebInsSettingUri(domain, path, filename, userId, supportId, timeout, true);
            // Allows up to three downloads. Only a TIMEOUT result leads to another try, after a
            // one-second pause.
            int num = 3;
            UtilesEnums.UpdateResults results;
            do
            {
                // A failed start ends the method at once, with no retry and exceptionMsg left
                // empty.
                if (!downloader.Execute(saveFileFullName, uri))
                {
                    return UtilesEnums.UpdateResults.FAILED_DOWNLOAD_END;
                }
                downloader.WaitForDownload();
                results = UtilesEnums.ConvertUpdateResults(downloader.Result);
                if (results != UtilesEnums.UpdateResults.TIMEOUT)
                {
                    break;
                }
                System.Threading.Thread.Sleep(0x3e8);
            }
            while (--num > 0);
            // The message reflects only the last attempt.
            exceptionMsg = ErrorUtil.GetExeptionString(downloader.ResultException, false);
            // Only a successful download is validated. Any other result, including a third
            // TIMEOUT, is returned as is.
            if ((results == UtilesEnums.UpdateResults.Success) && !FolderUtils.IsValidInstaller(Path.GetDirectoryName(saveFileFullName), Path.GetFileName(saveFileFullName), fileHash))
            {
                return UtilesEnums.UpdateResults.CHECKSUM_ERROR;
            }
            return results;
        }
    }
}
