/*
 * Downloads one PDF manual with WebClient into a folder built from a caller-supplied
 * install-folder function, followed by a category subfolder and an optional app subfolder. Success
 * is judged by comparing the file's MD5 with Hash. Without SetInstallFolderFunc, invoking the null
 * delegate throws inside CreatePath, and the path then falls back to
 * UpdateInfoManager.WorkDirectory.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Valsano.Install.Utils.Common;

namespace Valsano.Install.Utils.DssUtils
{
    public class PdfManualDownloader
    {
        private delegate string Func_Str_Str(string softCode);

        /// <summary>
        /// Always invoked with an empty string.
        /// </summary>
        private Func_Str_Str InstallFolderFunc;

        #region プロパティ

        /// <summary> URL </summary>
        public string Url { get; set; }
        /// <summary> 名称 </summary>
        public string Name { get; set; }
        /// <summary> ファイル名 </summary>
        public string FileName { get; set; }
        /// <summary> ダウンロードファイル名 </summary>
        public string DlFileName { get; set; }
        /// <summary> サイズ </summary>
        public int Size { get; set; }
        /// <summary> ハッシュ </summary>
        public string Hash { get; set; }
        /// <summary> カテゴリ </summary>
        public string Category { get; set; }
        /// <summary> アプリ </summary>
        public string App { get; set; }
        /// <summary> ダウンロード済みか否か </summary>
        public bool Downloaded { get { return this.IsDownLoaded(); } }
        /// <summary> 保存パス </summary>
        private string SavePath { get { if(!string.IsNullOrEmpty(App)) return Category + "\\" + App; else return Category; } }
        /// <summary>
        /// For example, Category "Manual", App "X", an empty DlFileName and FileName "a.pdf" give
        /// &lt;install folder&gt;\Manual\X\a.pdf. When DlFileName is set, it replaces FileName both
        /// here and in the URL.
        /// </summary>
        private string _dlFilePath { get { return Path.Combine(Path.Combine(this.CreatePath(), SavePath), string.IsNullOrEmpty(DlFileName) ? FileName : DlFileName); } }

        #endregion

        #region メソッド
        public PdfManualDownloader(string url, string category)
        {
            this.Category = category;
            this.Url = url;
        }

        public void SetInstallFolderFunc(Func<string, string> func)
        {
            this.InstallFolderFunc = new Func_Str_Str(func);
        }

        /// <summary>
        /// Any exception from creating the folder, deleting the old file or downloading is logged
        /// and returns false. On success the result is the hash check, so a completed download with
        /// a mismatched hash still returns false.
        /// </summary>
        public bool Download()
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // ディレクトリ作成
                    string dlDir = Path.GetDirectoryName(this._dlFilePath);
                    if (!Directory.Exists(dlDir)){ Directory.CreateDirectory(dlDir); }

                    // 既存ファイル（読み取り専用の可能性も）を削除
                    if (File.Exists(this._dlFilePath))
                    {
                    	FileInfo info = new FileInfo(this._dlFilePath);
                    	// The read-only flag is cleared first, because File.Delete throws on a
                    	// read-only file.
                    	if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    	{
                        	info.Attributes = FileAttributes.Normal;
                    	}
                        File.Delete(this._dlFilePath);
                    }

                    // The URL is plain concatenation, so Url must end with its own separator, e.g.
                    // ".../man/" + "a.pdf".
                    wc.DownloadFile(this.Url + (string.IsNullOrEmpty(this.DlFileName) ? this.FileName : this.DlFileName), this._dlFilePath);
                }
            }
            catch (Exception e)
            {
                Common.ErrorUtil.Instance.Log("PdfManualDownloader - Download", e);
                return false;
            }

            return this.IsDownLoaded();
        }

        private bool IsDownLoaded()
        {
            if (!File.Exists(this._dlFilePath))
            {
                return false;
            }

            byte[] hashBytes;
            using (FileStream fs = new FileStream(this._dlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] datBytes = new byte[fs.Length];
                fs.Read(datBytes, 0, datBytes.Length);

                using (MD5 md5 = MD5.Create())
                {
                    hashBytes = md5.ComputeHash(datBytes);
                }
            }

            // The hash is compared as lowercase hex without dashes, case-sensitively against Hash.
            return BitConverter.ToString(hashBytes).ToLower().Replace("-", "") == this.Hash;
        }

        private string CreatePath()
        {
            try
            {
                return InstallFolderFunc("");
            }
            catch
            {
                return UpdateInfoManager.WorkDirectory;
            }
        }

        #endregion
    }
}
