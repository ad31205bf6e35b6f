/*
 * License and install checks for the digital camera data management system. CheckKeyCode runs the
 * HASP key-code check under the DskWin2 application name and restores the previous name
 * afterwards. IsInstalled looks for the KsPhotoLauncher executable rather than DskWin2.
 */
using System.Windows.Forms;
using System.IO;

namespace Valsano.DekiSpart.KsPhotoManager
{
    /// <summary>
    /// （ドム君+ベクターを除く）デジカメデータ管理システムユーティリティ
    /// </summary>
    public static class KsPhotoManagerUtils
    {
        public readonly static string APP_EXE_NAME = "DskWin2";
        public readonly static string APP_KEYCODE = "AGILEFORUSER";
        public readonly static string APP_LAUNCHER_NAME = "KsPhotoLauncher";
        /// <summary>
        /// Built once by concatenation, so the Lormedor path must end with a separator.
        /// </summary>
        private readonly static string _ksPhotoManager = KsEnvironment.GetLormedorPath() + APP_LAUNCHER_NAME + ".exe";

        /// <summary>
        /// 起動キー
        /// </summary>
        /// <returns></returns>
        public static bool CheckKeyCode()
        {
            Protect.Hasp.HASPUseAppName(false, APP_EXE_NAME);

            ApplicationResourceManager app = new ApplicationResourceManager();
            app.Load(APP_EXE_NAME);

            bool ret = Protect.Hasp.CheckProtect(KsPhotoManagerUtils.APP_KEYCODE, app.Title, "起動用", Protect.HASPCHECK_TYPE.KEYCODE);

            // Restores the HASP application name switched above; this must follow every
            // HASPUseAppName call.
            Protect.Hasp.RestoreHASPUseAppName();

            return ret;
        }

        /// <summary> インストールチェック </summary>
        public static bool IsInstalled()
        {
            return File.Exists(_ksPhotoManager);
        }      
    }
}
