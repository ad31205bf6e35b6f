/*
 * Launches KsRzCadL.exe from the Lormedor path, either without waiting or through
 * ExecuteApplication, and decides by extension whether a file can be handled. Both launchers quote
 * the whole argument string and show any exception in an error box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Valsano.DekiSpart.KSSafetyReport;
using Valsano.Utils;

namespace Valsano.DekiSpart.KsRzCad
{
    public static class KsRzCadUtils
    {
        private static String m_ExeName = KsEnvironment.GetLormedorPath() + "KsRzCadL.exe";
        /// <summary>
        /// 引数を指定して、CADデータ変換を実行
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public static bool Execute(string arguments)
        {
            Process p = null;

            try
            {
                // The argument string is passed as one quoted argument, and the method returns
                // false after a start error.
                p = Process.Start(m_ExeName, "\"" + arguments + "\"");
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                    p = null;
                }
            }
            return p != null;
        }

        /// <summary>
        /// 引数を指定して、CADデータ変換を実行
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public static bool ExecuteWait(string arguments)
        {
            try
            {
                // The true flag is passed to ExecuteApplication, and only an exception from that
                // call makes the method return false.
                SystemEnvironmentUtility.ExecuteApplication(m_ExeName, "\"" + arguments + "\"", true);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ファイル名が適正かどうかを判定
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static bool CanEditFile(string FileName)
        {
            foreach (var ext in exts())
            {
                // The comparison uses the upper-cased extension: "plan.rkz" matches ".RKZ", while
                // "plan.rk1" or a name with no extension matches nothing.
                if (Path.GetExtension(FileName).ToUpper() == ext)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the two accepted extensions in upper case so they match the comparison above.
        /// </summary>
        private static IEnumerable<string> exts()
        {
            yield return ".RKZ";
            yield return ".RK0";
        }


    }
}
