/*
 * Gets update information from the server, or from a given decrypted XML file, and loads it into
 * the UpdateServerInfo library. A static flag records a successful server load so that repeat
 * calls can skip the fetch. The class also owns the installer work folder that
 * KsDataBankDownloader uses. The folder is set on the library before each load, so WorkDirectory
 * must be changed before Download for the change to take effect.
 */
using System.IO;
using System.Reflection;
using Valsano.Install.Dss.DLLImport;
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Command;
using LorbeTra.Common.Library;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// アップデート情報(UpdateInfo.XML)を UpdateServerInfo.dll に読み込ませ、インストーラの作業フォルダを管理する
    /// </summary>
    public static class UpdateInfoManager
    {
        #region 列挙

        /// <summary>
        /// アップデート情報の取得結果
        /// </summary>
        public enum DownloadState
        {
            SUCCESS,
            ERR_NO_INFO,
            ERR_DOWNLOAD_FAILED,
        }

        #endregion

        #region フィールド

        /// <summary>
        /// The initial value ends with a backslash, the same rule the setter enforces for new
        /// values.
        /// </summary>
        private static string _workDirectory = Dss.DLLImport.DllStatic.Path_AD_Lormedor + @"DssWebIns\Installer\";

        // アップデート情報を読込済みか
        private static bool _isLoaded = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// インストーラの作業フォルダ（ファイル名を直接連結されるため、末尾は必ず「\」）
        /// </summary>
        public static string WorkDirectory
        {
            get { return _workDirectory; }
            // "C:\Work" becomes "C:\Work\"; "C:\Work\", "C:\Work/", null and empty are stored as
            // given.
            set { _workDirectory = (string.IsNullOrEmpty(value) || value.EndsWith("\\") || value.EndsWith("/")) ? value : value + "\\"; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// アップデート情報を取得する（読込済みならそのまま）
        /// </summary>
        /// <param name="useGene">true:GENEのIDで取得 false:設定済みのユーザーID・サポートIDで取得</param>
        public static DownloadState Download(bool useGene)
        {
            return Download(useGene, false, null);
        }

        /// <summary>
        /// アップデート情報を取得し、UpdateServerInfo.dll に読み込ませる
        /// </summary>
        /// <param name="useGene">true:GENEのIDで取得 false:設定済みのユーザーID・サポートIDで取得</param>
        /// <param name="reload">読込済みでもサーバーから取得し直すか</param>
        /// <param name="xmlFile">読み込ませる復号済みのXMLファイル（null:サーバーから取得）</param>
        public static DownloadState Download(bool useGene, bool reload, string xmlFile)
        {
            // The cached result applies only to server fetches; a given file is always loaded
            // again.
            if (xmlFile == null && _isLoaded && !reload)
            {
                return DownloadState.SUCCESS;
            }
            // A missing file counts as no information, not as a failed download.
            if (xmlFile != null && !File.Exists(xmlFile))
            {
                return DownloadState.ERR_NO_INFO;
            }

            string userId, supportId;
            // True takes the IDs from GetGENE; false uses the IDs stored in UserSetting.
            if (useGene)
            {
                AuthAndGetBuyApps.GetGENE(out userId, out supportId);
            }
            else
            {
                userId = UserSetting.UserID;
                supportId = UserSetting.SupportID;
            }

            // The entry assembly's version is sent as the system version; when there is no entry
            // assembly, an empty string is sent.
            var systemVer = Assembly.GetEntryAssembly()?.GetName().Version.ToString() ?? "";
            UpdateServerInfo.SetWorkDirectory(WorkDirectory);
            // A failed load also clears _isLoaded, so the next call tries the server again.
            _isLoaded = (xmlFile != null)
                ? UpdateServerInfo.DownLoad_XMLFile(xmlFile, userId, supportId, systemVer)
                : UpdateServerInfo.DownLoad(null, userId, supportId, systemVer, Path.Combine(WorkDirectory, UpdateInfoCommand.UPDATE_INFO_FILE_NAME));
            if (!_isLoaded)
            {
                return DownloadState.ERR_DOWNLOAD_FAILED;
            }
            // A load with zero update items reports ERR_NO_INFO, while _isLoaded stays true.
            return (UpdateServerInfo.GetUpdateItemCount() > 0) ? DownloadState.SUCCESS : DownloadState.ERR_NO_INFO;
        }

        #endregion
    }
}
