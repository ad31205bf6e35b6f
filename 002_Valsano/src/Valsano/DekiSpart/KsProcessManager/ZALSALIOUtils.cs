/*
 * Static helpers for KsProcessManager.exe under the Lormedor path: install and running checks, a
 * version number read from its application resource, a key-code check, plain launches, and an
 * export of its task data to XML. The export runs under a koji-file lock from OptionLock and
 * blocks the calling thread until the exe exits. It then judges success by whether the output file
 * exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Valsano.DekiSpart.Protect;
using Valsano.Utils;

namespace Valsano.DekiSpart.KsProcessManager
{
    /// <summary>
    /// 工程管理システム関連のユーティリティークラス(全メソッド static)
    /// </summary>
    public static class ZALSALIOUtils
    {
        /// <summary>
        /// KostoList のキーコード名称
        /// </summary>
        private const string CoKeycodeName = "KPROCMGR1000";

        /// <summary>
        ///工程管理システム名
        /// </summary>
        public const string ZALSALIO_APP_NAME = "工程管理システム";

        /// <summary>
        ///工程管理システム実行Exeファイル文字列
        /// </summary>
        public const string ZALSALIO_EXE_NAME = "KsProcessManager.exe";

        public const string ZALSALIO_ADDIN_TASKFILE = "Export.xml";

        /// <summary>
        /// 工程管理システムの exe ファイル名
        /// </summary>
        public static string ZALSALIOExeName = KsEnvironment.GetLormedorPath() + ZALSALIO_EXE_NAME;

        /// <summary>
        /// ZALSALIO_EXE_NAME の basename 文字列
        /// </summary>
        private const string CoZALSALIOBaseName = "KsProcessManager";

        #region "公開メソッド"

        public static bool IsInstalled()
        {
            return File.Exists(ZALSALIOExeName);
        }

        /// <summary>
        /// Reads the Version string from the exe's application resource and keeps only its digits
        /// as one number.
        /// </summary>
        public static int GetVersion()
        {
            var resource = new ApplicationResourceManager();
            resource.Load(Path.GetFileNameWithoutExtension(ZALSALIO_EXE_NAME));

            var verString = string.Join("", Regex.Matches(resource.Version, @"\d").OfType<Match>().Select(a => a.Value).ToArray());

            int version;
            // A version with no digits gives an empty string, and a digit run too long for int
            // fails to parse; both cases return 0.
            if (int.TryParse(verString, out version) == false)
                return 0;

            return version;
        }

        /// <summary>
        /// 工程管理システムのキーコードのチェック
        /// </summary>
        /// <returns>キーコードが正常なら true</returns>
        public static bool KeycodeCheck()
        {
            // Switches the key check to this exe's name with the flag off, checks with key code
            // KPROCMGR1000 as KEYCODE, then restores the setting; the three calls must stay in
            // this order.
            Hasp.HASPUseAppName(false, Path.GetFileNameWithoutExtension(ZALSALIO_EXE_NAME));
            bool sts = Hasp.CheckProtect(CoKeycodeName, ZALSALIO_APP_NAME, "", HASPCHECK_TYPE.KEYCODE);
            Hasp.RestoreHASPUseAppName();
            return sts;
        }

        /// <summary>
        /// 工程管理システム がインストールされていないため、この機能は使用できません。  のメッセージボックス
        /// </summary>
        public static void MessageBoxNoInstall()
        {
            MessageBoxEx.Show(ZALSALIO_APP_NAME + " がインストールされていないため、この機能は使用できません。");
        }

        public static bool IsRunningZALSALIO()
        {
            return (FindZALSALIOProcess() != null);
        }

        public static Process FindZALSALIOProcess()
        {
            Process[] processes;

            // Process names have no ".exe", so the base name constant is used here rather than
            // ZALSALIO_EXE_NAME.
            processes = Process.GetProcessesByName(CoZALSALIOBaseName);

            // Returns the first matching process, or null when none is running.
            if (processes.Length > 0)
                return processes[0];
            else
                return null;
        }

        /// <summary>
        /// 工程管理システム を直接実行する
        /// </summary>
        /// <returns></returns>
        public static bool Execute()
        {
            // Starts the exe with no arguments; the result is true when ExecuteApplication returns
            // non-null.
            return (SystemEnvironmentUtility.ExecuteApplication(ZALSALIOExeName, false) != null);
        }

        /// <summary>
        /// 工程管理システム を直接実行する
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public static bool Execute(string arguments)
        {
            Process p = null;

            try
            {
                // The whole argument string is wrapped in one pair of quotes, so "a b" arrives as
                // a single argument.
                p = Process.Start(ZALSALIOExeName, "\"" + arguments + "\"");
            }
            catch (Exception ex)
            {
                // A start failure is shown to the user, and the method then returns false.
                MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                    p = null;
                }
            }
            return (p != null);

        }
        /// <summary>
        /// 工事ファイルをロックして 工程管理システム のSaveKPDDatasオプションを実行し
        /// 工程情報をXMLファイルへ出力する
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="lockTitle"></param>
        /// <returns></returns>
        public static bool SaveZALSALIOTasksToXML(string filename, string lockTitle)
        {
            // A leftover file is deleted first, so the final File.Exists test reflects only this
            // run's export.
            if (File.Exists(filename)) FileUtility.DeleteFile(filename);
            // For filename "tasks.xml" the arguments read "SaveKPDDatas" "tasks.xml" followed by a
            // trailing space.
            string arguments = "\"SaveKPDDatas\" \"" + filename + "\" ";
            string kojiFile = KojiData.GetKojiData().GetKojiFile();
            if (OptionLock.LockOptionKojiData(kojiFile, ZALSALIO_EXE_NAME, lockTitle))
            {
                Process p = new Process();
                p.StartInfo.FileName = ZALSALIOExeName;
                // ErrorDialog makes a failed start show the system error dialog before the
                // exception reaches the catch below.
                p.StartInfo.ErrorDialog = true;
                if (!string.IsNullOrEmpty(arguments)) p.StartInfo.Arguments = arguments;
                try
                {
                    p.Start();
                    // Blocks the calling thread with 100 ms sleeps and, unlike
                    // RunWithWindowDisabled, pumps no window messages meanwhile.
                    while (p.HasExited == false)
                    {
                        Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    p.Close();
                    p.Dispose();
                    p = null;
                }
                // The lock is released on every path after a successful lock, including a failed
                // start, because the catch swallows the exception.
                OptionLock.UnLockOptionKojiData(kojiFile, ZALSALIO_EXE_NAME);
                // Success means the option produced the output file; the exit code is not read.
                return File.Exists(filename);
            }
            return false;
        }
        #endregion
    }
}
