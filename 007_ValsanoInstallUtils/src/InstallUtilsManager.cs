/*
 * Downloads the installer settings file from the server into the temp folder and returns its text,
 * and judges whether the server can be used. The download and the server-state query both identify
 * the user with the IDs from AuthAndGetBuyApps.GetGENE. CanAccessServer asks for the server state
 * only after IsAccessible succeeds.
 */
using System.IO;
using System.Text;
using Valsano.Install.Dss.DLLImport;
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Command;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// インストーラ設定データの取得と、サーバーへのアクセス可否の判定
    /// </summary>
    public static class InstallUtilsManager
    {
        /// <summary>
        /// サーバー上のインストーラ設定ファイル名
        /// </summary>
        public static readonly string CONFIG_FILE_NAME = "INSTALLER_CONFIG.XML";

        /// <summary>
        /// サーバーからインストーラ設定ファイルを取得し、その内容（暗号化テキスト）を返す
        /// </summary>
        /// <returns>取得できない場合は null</returns>
        public static string GetConfigData()
        {
            string uId, sId;
            AuthAndGetBuyApps.GetGENE(out uId, out sId);

            var savePath = Path.GetTempPath();
            var file = Path.Combine(savePath, CONFIG_FILE_NAME);
            try
            {
                // The existence check covers a download that reports success but leaves no file.
                if (!new WebInsSettingCommand().DownloadFile(null, uId, sId, CONFIG_FILE_NAME, savePath, true, HostSelector.IsDevMode()) || !File.Exists(file))
                {
                    return null;
                }
                // Read as Shift_JIS text before the finally block deletes the file.
                return File.ReadAllText(file, Encoding.GetEncoding("Shift_JIS"));
            }
            finally
            {
                // Runs on every path, including exceptions, so no copy of the settings file is
                // left in the temp folder.
                if (File.Exists(file)) { File.Delete(file); }
            }
        }

        /// <summary>
        /// ネットワーク経由でサーバーに接続できるか
        /// </summary>
        public static bool IsAccessible()
        {
            string summary, reason;
            return new ValidCommand().IsValid(false, out summary, out reason);
        }

        /// <summary>
        /// サーバーに接続でき、メンテナンス中でないか
        /// </summary>
        public static bool CanAccessServer()
        {
            if (!IsAccessible())
            {
                return false;
            }
            string uId, sId;
            AuthAndGetBuyApps.GetGENE(out uId, out sId);
            // Only NORMAL counts as reachable; any other state, such as maintenance, returns
            // false.
            return UpdateServerInfo.GetServerState(uId, sId) == UpdateServerInfo.ServerState.NORMAL;
        }
    }
}
