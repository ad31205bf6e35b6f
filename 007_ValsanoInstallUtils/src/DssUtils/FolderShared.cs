/*
 * Decides whether an install folder is shared by running FShare.exe from a given folder in check
 * mode, then reading a FolderShared string value from the registry. ExecuteFolderShared later runs
 * the same tool with one of two argument sets chosen by the cached flag, so SetFolder or the
 * IsFolderShared setter has to run first. SetFolder remembers the last folder it checked. Repeat
 * calls for the same path, compared case-insensitively and ignoring a trailing separator, return
 * the stored answer without starting the tool again.
 */
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace Valsano.Install.Utils.DssUtils
{
    public class FolderShared
    {
        #region enum定義
        private enum KsFolderShared
        {
            NotShared = 0,
            Shared = 1
        }
        #endregion

        #region private変数
        private string _installFolder;
        private bool _isFolderShared;
        private string _fshareFolder;
        #endregion

        #region プロパティー
        public bool IsFolderShared
        {
            get { return this._isFolderShared; }
            set { this._isFolderShared = value; }
        }
        #endregion

        #region コンストラクタ
        public FolderShared(string fsharedFolder)
            : base()
        {
            this._fshareFolder = fsharedFolder;
        }
        #endregion

        #region public method
        /// <summary>
        /// フォルダー共有有無チェック
        /// </summary>
        public bool SetFolder(string folder)
        {
            // Combining with a dummy name and taking the directory normalises the path, so
            // "C:\App\" and "C:\App" both become "C:\App".
            string storeInstallFolderPath = (string.IsNullOrEmpty(this._installFolder)) ? null : Path.GetDirectoryName(Path.Combine(this._installFolder, "dmy"));
            string newInstallFolderPath = (string.IsNullOrEmpty(folder)) ? null : Path.GetDirectoryName(Path.Combine(folder, "dmy"));
            if (this._installFolder != null && string.Compare(storeInstallFolderPath, newInstallFolderPath, true) == 0)
            {
                return this._isFolderShared;
            }

            this._installFolder = folder;

            // When the check fails because the folder or the tool is missing, the cache is cleared
            // so that the next call checks again.
            if (!this.CheckFolderShared(folder))
            {
                this._installFolder = null;
                return false;
            }

            RegistryKey hkcu = RegUtil.OpenCUSwSubKey("LormeDor", true);
            string sharedFlag = RegUtil.GetSZ(hkcu, "FolderShared");
            // Only the exact string "1" counts as shared; any other value gives false.
            this._isFolderShared = (sharedFlag == ((int)KsFolderShared.Shared).ToString());

            return this._isFolderShared;
        }

        public bool CheckFolderShared(string targetFolderPath)
        {
            // インストーラーのフォルダー共有状況チェック実行
            string checkMsg = " /CK /FN=\"{0}\"";
            return this.checkOrExec(targetFolderPath, checkMsg);
        }

        public bool ExecuteFolderShared(string targetFolderPath)
        {
            // インストーラーでフォルダー共有を実行
            string execMsg = this._isFolderShared ? " /CF /M1 /FN=\"{0}\"" : " /dl /FN=\"{0}\"";
            return this.checkOrExec(targetFolderPath, execMsg);
        }

        /// <summary>
        /// A true result means only that the tool was started and waited for; its exit code is not
        /// examined.
        /// </summary>
        private bool checkOrExec(string targetFolderPath, string message)
        {
            // フォルダー共有対象フォルダーが存在しない場合は何もしない
            if (!Directory.Exists(targetFolderPath))
            {
                return false;
            }

            string targetPath = Path.Combine(this._fshareFolder, "FShare.exe");
            if (!File.Exists(targetPath))
            {
                return false;
            }

            ProcessUtil.Execute(
                targetPath
                , ProcessWindowStyle.Normal
                , ProcessUtil.ProcessWait.WaitForExit
                , new string[] { string.Format(message, targetFolderPath) });

            return true;
        }
        #endregion
    }

}
