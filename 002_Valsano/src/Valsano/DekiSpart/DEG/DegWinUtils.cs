/*
 * Locates, starts and checks the DEG quality-control program. The install check picks the
 * executable by the version of the koji data: above 100 it looks for KsDegQualityControl.exe,
 * otherwise for DegWin.exe, both under the Lormedor path. DegQualityExecute launches the program,
 * and IsRunningDegQuality looks for its process by name. KeyCodeCheck runs the protection check
 * under the DEGWin application name and then restores the previous name.
 */
using System;
using Valsano.Utils;
using Valsano.DekiSpart.Protect;

namespace Valsano.DekiSpart.DEG
{
    public class DegWinUtils
    {
        public static readonly string APP_EXE_NAME = "DEGWin";
        public static readonly string APP_KEY_CODE = "<APP_KEY_CODE>";
        /// <summary>
        /// Given without an extension, as GetProcessesByName expects; it matches the file name in
        /// GetDegQualityControlPath.
        /// </summary>
        private const string プロセス名 = "KsDegQualityControl";

        public const string DEG_APP_NAME = "出来形管理システム";
        public const string DEG_OPTIONLOCK_TARGET = "KsDegQualityLauncher.exe";
        
        /// <summary>
        /// 出来形専用のランチャーがインストールされているかどうかを調べる
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled()
        {
            KojiData data = KojiData.GetKojiData();
            return IsInstalled(data);
        }

        /// <summary>
        /// 引数のフォルダが出来形専用のフォルダかどうかを調べる
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled(string kojiDir)
        {
            PathString pd = new PathString(kojiDir);
            pd.FileString();
            pd.SetExt(".koj");

            KojiData data = new KojiData((string)pd);
            return IsInstalled(data);
        }

        private static bool IsInstalled(KojiData kojidata)
        {
            // For example, a version of 101 checks for KsDegQualityControl.exe, while 100 or lower
            // checks for DegWin.exe.
            if (kojidata.GetKojiVersion() > 100)
            {
                return System.IO.File.Exists(GetDegQualityControlPath());
            }
            else
            {
                return System.IO.File.Exists(KsEnvironment.GetLormedorPath() + "DegWin.exe");
            }
        }

        public static string GetDegQualityControlPath()
        {
            return KsEnvironment.GetLormedorPath() + "KsDegQualityControl.exe";
        }

        public static bool DegQualityExecute(string arguments)
        {
            System.Diagnostics.Process process = null;
            try
            {
                // The arguments are wrapped in double quotes so they reach the program as one
                // argument even if they contain spaces.
                process = System.Diagnostics.Process.Start(GetDegQualityControlPath(), "\"" + arguments + "\"");
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                if (process != null)
                {
                    process.Close();
                    process.Dispose();
                    process = null;
                }
            }

            // False when Start threw, and also when it returned null without starting a new
            // process.
            return (process != null);
        }

        public static void MessageBoxNoInstall()
        {
            MessageBoxEx.Show("出来形管理システムがインストールされていないため、この機能は使用できません。");
        }

        /// <summary>
        /// DEG品質管理が実行中かどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningDegQuality()
        {
            return プロセス名取得() != null;
        }

        private static System.Diagnostics.Process プロセス名取得()
        {
            System.Diagnostics.Process[] tasks = 
                System.Diagnostics.Process.GetProcessesByName(プロセス名);

            if (tasks.Length > 0)
            {
                // Only the first matching process is returned; more than one match still counts as
                // running.
                return tasks[0];
            }

            return null;
        }


        /// <summary>
        /// キーコードのチェックを行う
        /// </summary>
        /// <returns></returns>
        public static bool KeyCodeCheck()
        {
            // The application name is switched before the check and restored after it, so later
            // HASP checks use the previous name again.
            Hasp.HASPUseAppName(false, APP_EXE_NAME);
            bool ret = Hasp.CheckProtect(APP_KEY_CODE, DEG_APP_NAME, "起動用", HASPCHECK_TYPE.KEYCODE);
            Hasp.RestoreHASPUseAppName();
            return ret;
        }

    }
}
