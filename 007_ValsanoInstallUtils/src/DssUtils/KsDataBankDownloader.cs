/*
 * Downloads an installer into the shared work folder in two phases. GetFileInfo asks a web
 * endpoint for the real download URL, derives the file name from it, reads the size with a HEAD
 * request and, if a local copy exists, reads its product version. Download then fetches the file.
 * The phases share the static _downloadUrl, FileName and Size, so GetFileInfo must run first.
 * Downloaded treats a local file as complete only when its length equals Size.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace Valsano.Install.Utils.DssUtils
{
    /// <summary>
    /// KSデータバンクのインストーラをダウンロードする。ダウンロード先 URL は PhpUrl の PHP が本文で返す
    /// </summary>
    public static class KsDataBankDownloader
    {
        #region フィールド

        // PHP から取得したダウンロード先 URL
        private static string _downloadUrl;

        #endregion

        #region プロパティ

        /// <summary> ダウンロード先 URL を返す PHP の URL </summary>
        public static string PhpUrl { get; set; }

        /// <summary> バージョン（ダウンロード済みファイルの製品バージョン） </summary>
        public static string Version { get; private set; } = string.Empty;

        /// <summary> サイズ </summary>
        public static int Size { get; private set; }

        /// <summary> ファイル名 </summary>
        public static string FileName { get; private set; }

        /// <summary> 作業フォルダにサイズの一致するファイルがあるか </summary>
        public static bool Downloaded
        {
            get { return !string.IsNullOrEmpty(FileName) && File.Exists(FilePath) && new FileInfo(FilePath).Length == Size; }
        }

        private static string FilePath
        {
            // Depends on UpdateInfoManager.WorkDirectory, so changing that folder changes where
            // files are looked for and saved.
            get { return Path.Combine(UpdateInfoManager.WorkDirectory, FileName); }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ダウンロード先 URL・ファイル名・サイズを取得する（オフライン時はオンライン ストレージに接続しないため取得しない）
        /// </summary>
        public static void GetFileInfo(bool isOffline)
        {
            // Everything is reset first, so an offline call or a failure makes Download return
            // false and Downloaded false, instead of reusing an earlier call's results.
            _downloadUrl = null;
            FileName = null;
            Size = 0;
            Version = string.Empty;
            if (isOffline || string.IsNullOrEmpty(PhpUrl))
            {
                return;
            }

            try
            {
                using (var wc = new WebClient())
                {
                    _downloadUrl = wc.DownloadString(PhpUrl).Trim();
                }
                // A URL ending in /files/setup.exe gives FileName setup.exe; a query string is not
                // part of LocalPath, so it is dropped.
                FileName = Path.GetFileName(new Uri(_downloadUrl).LocalPath);

                var request = WebRequest.Create(_downloadUrl);
                request.Method = "HEAD";
                using (var response = request.GetResponse())
                {
                    // The size comes from the Content-Length of the HEAD response, without
                    // downloading the body.
                    Size = (int)response.ContentLength;
                }

                if (File.Exists(FilePath))
                {
                    Version = FileVersionInfo.GetVersionInfo(FilePath).ProductVersion?.Trim() ?? string.Empty;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed; fields set before the failure keep their
                // values.
                Common.ErrorUtil.Instance.Log("KsDataBankDownloader - GetFileInfo", e);
            }
        }

        /// <summary>
        /// 作業フォルダへダウンロードする
        /// </summary>
        public static bool Download()
        {
            if (string.IsNullOrEmpty(_downloadUrl))
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(UpdateInfoManager.WorkDirectory);
                using (var wc = new WebClient())
                {
                    wc.DownloadFile(_downloadUrl, FilePath);
                }
                // Returns the length check rather than true, so a truncated file counts as a
                // failure.
                return Downloaded;
            }
            catch (Exception e)
            {
                Common.ErrorUtil.Instance.Log("KsDataBankDownloader - Download", e);
                return false;
            }
        }

        #endregion
    }
}
