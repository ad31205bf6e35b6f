/*
 * Launches KsCad.exe from the Lormedor folder and picks the next free KC data file name in the
 * current koji folder. Execute passes the koji folder plus an argument string. ExecuteWait passes
 * only the argument and turns a launch exception into an error box and a false result.
 * GetNewDataFileName scans existing names to number the next file.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Valsano.Utils;

namespace Valsano.DekiSpart.KsCad
{
    public static class KsCadUtils
    {
        #region フィールド
        private static string KsCadExe = KsEnvironment.GetLormedorPath() + "KsCad.exe";
        #endregion

        #region パブリック関数
        /// <summary>
        /// 小口図郭作成
        /// </summary>
        public static void Execute(string arguments)
        {
            // Each value is wrapped in its own double quotes, so paths containing spaces stay
            // single arguments.
            string parg = "\"" + KojiData.GetKojiData().GetKojiPath() + "\" \"" + arguments + "\"";
            SystemEnvironmentUtility.ExecuteApplication(KsCadExe, parg, true);
        }

        /// <summary>
        /// ksCad.exeにコマンドライン引数FileNameを渡し起動不能・起動不完全を考慮して終了まで監視する
        /// </summary>
        public static bool ExecuteWait(string arguments)
        {
            try
            {
                string parg = "\"" + arguments + "\"";

                //小口図郭で使用しているExeCall()メソッドでは出来ないので
                //自分で判断でキチンと起動できるか判断する
                //SytemEnvironmentUtility.ExecuteWait()では出来ないので
                //新設したExecuteApplication()を使用している
                SystemEnvironmentUtility.ExecuteApplication(KsCadExe, parg, true);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Any exception from the launch is shown to the user and converted to false rather
                // than rethrown.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fileフォルダに新しいデータファイル名を作成する
        /// KC000000.KCDからKCFFFFFF.KCDまでの既存ファイルの最大番号の次の番号を使う
        /// </summary>
        /// <returns></returns>
        public static string GetNewDataFileName()
        {
            string kojipath = KojiData.GetKojiData().GetKojiPath();

            string target = "kc*.kcd";
            string[] filenames = Directory.GetFiles(kojipath, target, SearchOption.TopDirectoryOnly);
            int MaxNum = -1;

            foreach (string filename in filenames)
            {
                string justFileName = Path.GetFileNameWithoutExtension(filename);
                // Only names of exactly eight characters (two-character prefix plus six digits)
                // are considered, e.g. KC00001A. The prefix itself is matched only by the search
                // pattern, which is case-insensitive on Windows.
                if (justFileName.Length != 8)
                {
                    continue;
                }

                string hex = justFileName.Substring(2);
                int num;
                // The six characters after the prefix are parsed as hex; a name such as KCABCXYZ
                // fails to parse and is skipped.
                if (int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out num))
                {
                    if (num > MaxNum)
                    {
                        MaxNum = num;
                    }
                }
            }

            //処理を抜けたらMaxNumはチェックするファイルの中での最大値となっている
            MaxNum++;
            // For files KC000009 and KC00000A, MaxNum is 10, so the next number is 11; with no
            // matching files, MaxNum stays -1 and becomes 0. The koji path is concatenated
            // directly, so it must end with a separator.
            return kojipath + "KC" + StringUtility.IntToHex(MaxNum, 6) + ".KCD";
        }
        #endregion
    }
}
