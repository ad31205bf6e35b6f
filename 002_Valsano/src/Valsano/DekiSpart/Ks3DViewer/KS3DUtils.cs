/*
 * Install and HASP license checks for the Ks3DViewer application. IsInstalled tests for the
 * executable in the Lormedor folder. Each license check temporarily switches the HASP application
 * name to Ks3DViewer, checks APP_KEYCODE, then restores the earlier name.
 */
using System.Windows.Forms;
using System.IO;

namespace Valsano.DekiSpart.Ks3DViewer
{
    public static class KS3DUtils
    {
        #region フィールド
        public readonly static string APP_EXE_NAME = "Ks3DViewer";

        /// <summary>
        /// Concatenated once on first use, so the Lormedor path must end with a separator.
        /// </summary>
        private static string _ks3DVExe = KsEnvironment.GetLormedorPath() + APP_EXE_NAME + ".exe";

        /// <summary>
        /// Ver.2.70a以前は「REVENGINE189」、Ver.2.70bの4月版以降は下記の通り
        /// </summary>
        public readonly static string APP_KEYCODE_V2 = "REVENGINE189";
        /// <summary>
        /// Key code passed to both HASP checks below.
        /// </summary>
        public readonly static string APP_KEYCODE = "IFCPDFKMZ196";

        #endregion

        #region パブリック関数
        /// <summary>
        /// インストールされているかを返す
        /// </summary>
        public static bool IsInstalled()
        {
            return File.Exists(_ks3DVExe);
        }
        #endregion

        #region HASPチェック関係
        /// <summary>
        /// 起動キー
        /// </summary>
        /// <returns></returns>
        public static bool CheckKeyCode()
        {
            // Must be paired with RestoreHASPUseAppName after the check, so later HASP calls see
            // the previous application name.
            Protect.Hasp.HASPUseAppName(false, APP_EXE_NAME);

            ApplicationResourceManager app = new ApplicationResourceManager();
            app.Load(APP_EXE_NAME);

            bool ret = Protect.Hasp.CheckProtect(APP_KEYCODE, app.Title, "起動用", Protect.HASPCHECK_TYPE.KEYCODE);

            Protect.Hasp.RestoreHASPUseAppName();

            return ret;
        }

        /// <summary>
        /// 機能キー
        /// </summary>
        /// <returns></returns>
        public static bool CheckProtect()
        {
            // Differs from CheckKeyCode only in the empty label and the PROTECT check type.
            Protect.Hasp.HASPUseAppName(false, APP_EXE_NAME);

            ApplicationResourceManager app = new ApplicationResourceManager();
            app.Load(APP_EXE_NAME);

            bool ret = Protect.Hasp.CheckProtect(APP_KEYCODE, app.Title, "", Protect.HASPCHECK_TYPE.PROTECT);

            Protect.Hasp.RestoreHASPUseAppName();

            return ret;
        }
        #endregion


    }
}
