/*
 * Static helpers for the Ks3DIllust application: install checks for its executable and its data, a
 * process-wide launch mode, and HASP license checks. The mode set through SetLaunchMode decides
 * whether GetDataInstallDirectory reads the data folder from the per-user settings key
 * (maintenance tool) or from the machine-wide key. The first non-empty answer is cached for the
 * rest of the process. Both license checks switch the HASP application name to Ks3DIllust, run the
 * check, then restore the previous name, so those calls must stay paired in that order.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Valsano.Utils;

namespace Valsano.DekiSpart.Ks3DIllust
{
    public static class Ks3DIllustUtils
    {
        #region フィールド
        public readonly static string APP_EXE_NAME = "Ks3DIllust";
        public readonly static string APP_KEYCODE = "KS3DIV101205";
        public readonly static string SYSTEMDATAFILE_NAME = "Ks3DIllustSystemData.sqlite3";

        /// <summary>
        /// Built once when the class is first touched, by plain concatenation, so GetLormedorPath
        /// must end with a separator.
        /// </summary>
        private static readonly string _3DillustExe = KsEnvironment.GetLormedorPath() + APP_EXE_NAME + ".exe";
        /// <summary>
        /// Registry value name that GetDataInstallDirectory reads under either key.
        /// </summary>
        private readonly static string REGKEY_3DillustDataInstallDir = "3DillustDataInstallDir";
        /// <summary>
        /// Cache for GetDataInstallDirectory; an empty string means the folder is not yet resolved.
        /// </summary>
        private static string _3DillustDataInstallDir = "";
        #endregion

        #region enum
        /// <summary>
        /// Flag values combine, so Output_Image | Show_MaintenanceTool (0x1002) still counts as
        /// maintenance mode.
        /// </summary>
        [Flags]
        public enum LaunchMode
        {
            /// <summary> 基本起動モード </summary>
            None = 0,

            /// <summary> 測量データ出力(コンバータ) </summary>
            Output_3DData = 0x0001,

            /// <summary> イメージ出力(KsExplrorer) </summary>
            Output_Image = 0x0002,

            /// <summary> メンテナンスツール起動 </summary>
            Show_MaintenanceTool = 0x1000,
        }
        #endregion

        #region プロパティ
        /// <summary> 起動モード </summary>
        public static LaunchMode IllustLaunchMode
        {
            get;
            // Only SetLaunchMode changes it; it stays None (0) until that is called.
            private set;
        }

        /// <summary> メンテナンスモードかどうか </summary>
        public static bool IsMaintenanceMode
        {
            get
            {
                return IllustLaunchMode.HasFlag(LaunchMode.Show_MaintenanceTool);
            }
        }
        #endregion

        #region パブリック関数
        /// <summary>
        /// 起動モードを設定
        /// </summary>
        /// <param name="mode">起動モード</param>
        public static void SetLaunchMode(LaunchMode mode)
        {
            IllustLaunchMode = mode;
        }

        /// <summary>
        /// インストールされているかを返す
        /// </summary>
        public static bool IsInstalled()
        {
            return File.Exists(_3DillustExe);
        }

        /// <summary>
        /// データがインストールされているかを返す
        /// </summary>
        public static bool IsDataInstalled()
        {
            // Path.Combine adds a separator if the directory lacks one. If the directory is empty,
            // the check looks for the bare file name relative to the current directory.
            string path = Path.Combine(GetDataInstallDirectory(), SYSTEMDATAFILE_NAME);

            return File.Exists(path);
        }

        /// <summary>
        /// Ks3DIllustのデータインストールフォルダを取得する
        /// </summary>
        public static string GetDataInstallDirectory()
        {
            // The cached value is reused only while non-empty, so the mode must be set before the
            // first call. Once a folder is cached, a later SetLaunchMode does not change what is
            // returned.
            if (string.IsNullOrEmpty(_3DillustDataInstallDir))
            {
                PathString path;

                if (IsMaintenanceMode)
                {
                    // Maintenance mode reads the per-user Ks3DIllust settings key, and other modes
                    // read the machine-wide Lormedor key. A missing value falls back to an empty
                    // string.
                    ExtRegistry reg = new ExtRegistry(Registry.CurrentUser, @"SoftWare\Lormedor\Ks3DIllust\Settings", "", false);
                    path = new PathString(reg.ReadString(REGKEY_3DillustDataInstallDir, ""));
                }
                else
                {
                    ExtRegistry reg = new ExtRegistry(Registry.LocalMachine, @"SoftWare\Lormedor", "", false);
                    path = new PathString(reg.ReadString(REGKEY_3DillustDataInstallDir, ""));
                }

                path.FolderString();
                _3DillustDataInstallDir = path.Path;
            }

            return _3DillustDataInstallDir;
        }
        #endregion

        #region HASPチェック関係
        /// <summary>
        /// 起動キー
        /// </summary>
        /// <returns></returns>
        public static bool CheckKeyCode()
        {
            // Switches HASP to the Ks3DIllust application name so the title and key lookup apply
            // to it; RestoreHASPUseAppName below puts the previous name back.
            Protect.Hasp.HASPUseAppName(false, APP_EXE_NAME);

            ApplicationResourceManager app = new ApplicationResourceManager();
            app.Load(APP_EXE_NAME);

            //'3Dイラスト
            bool ret = Protect.Hasp.CheckProtect(Ks3DIllustUtils.APP_KEYCODE, app.Title, "起動用", Protect.HASPCHECK_TYPE.KEYCODE);

            Protect.Hasp.RestoreHASPUseAppName();

            return ret;
        }

        /// <summary>
        /// 機能キー
        /// </summary>
        /// <returns></returns>
        public static bool CheckProtect()
        {
            // Same sequence as CheckKeyCode, but with an empty label and the PROTECT check type
            // instead of KEYCODE.
            Protect.Hasp.HASPUseAppName(false, APP_EXE_NAME);

            ApplicationResourceManager app = new ApplicationResourceManager();
            app.Load(APP_EXE_NAME);

            //'3Dイラスト
            bool ret = Protect.Hasp.CheckProtect(Ks3DIllustUtils.APP_KEYCODE, app.Title, "", Protect.HASPCHECK_TYPE.PROTECT);

            Protect.Hasp.RestoreHASPUseAppName();

            return ret;
        }
        #endregion

    }
}
