/*
 * Launch helpers for optional package executables under the Lormedor path. IsOptionExecutable asks
 * the native KsDataLock library whether the exe may run; when it may not, it reports an outdated
 * install, using the title from the exe's application resource. RunWithWindowDisabled disables the
 * parent and other top-level forms, starts the exe and pumps messages until the process exits,
 * then restores the windows. GetRunningProcess finds an instance by process name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Valsano.DekiSpart.KsDataLockInterop;
using Valsano.Utils;
using Valsano.Win32;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// パッケージオプションの呼び出しユーティリティ
    /// </summary>
    public static class KsOptionLaunchTools
    {
        public static bool IsOptionExecutable(string exeName)
        {
            // With no callback, the overload below falls back to a plain MessageBoxEx box.
            return IsOptionExecutable(exeName, null);
        }

        public static bool IsOptionExecutable(string exeName, Action<string> showMessageAction)
        {
            var entity = KsEnvironment.GetLormedorPath() + exeName;
            var runResource = new ApplicationResourceManager();
            // The resource is looked up by the file name without extension and is used only for
            // the title in the message.
            runResource.Load(Path.GetFileNameWithoutExtension(exeName));
            if (KsDataLockNative.KsOptionExecutable(new StringBuilder(entity)))
                return true;

            var message = "古いバージョンの「" + runResource.Title + "」がインストールされています。\n\n"
                            + "最適な環境でご利用いただくため、最新版の「" + runResource.Title + "」をインストールしてください。";
            if (showMessageAction == null)
            {
                showMessageAction = (text) => MessageBoxEx.Show(text);
            }
            showMessageAction(message);
            return false;
        }

        /// <summary>
        /// Runs the same native check as IsOptionExecutable but shows no message on failure.
        /// </summary>
        public static bool IsOptionExecutableNoMessage(string exeName)
        {
            var entity = KsEnvironment.GetLormedorPath() + exeName;
            var resource = new ApplicationResourceManager();
            resource.Load(Path.GetFileNameWithoutExtension(exeName));
            if (KsDataLockNative.KsOptionExecutable(new StringBuilder(entity)))
                return true;

            return false;
        }
        /// <summary>
        /// オプションを起動し、終了するまで親フォームを使用不可にする
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        internal static bool RunWithWindowDisabled(Form parentForm, string arguments, string exceName)
        {
            Hashtable htTopLevel = null;
            if (parentForm != null)
            {
                // A hidden parent is left enabled, and htTopLevel then stays null, so nothing is
                // restored for it later.
                if (parentForm.Visible)
                {
                    //親フォームの使用不可
                    User32DLL.EnableWindow(parentForm.Handle, false);
                    //トップレベル画面を使用不可
                    htTopLevel = SystemEnvironmentUtility.SetDisableTopLevelForms();
                }
            }
            // A start failure throws inside the try, so the windows disabled above are
            // re-enabled on that path as well.
            Process OptionProcess = null;
            try
            {
                OptionProcess = Process.Start(exceName, arguments);
                while (OptionProcess.HasExited == false)
                {
                    // Polls every 300 ms and pumps window messages between waits, so the disabled
                    // UI still repaints while the option runs.
                    OptionProcess.WaitForExit(300);
                    //メッセージ送出（再描画処理）
                    Application.DoEvents();
                }
            }
            finally
            {
                if (OptionProcess != null)
                {
                    // On the normal path the option has already exited, so Close and Dispose only
                    // release this side's handle.
                    OptionProcess.Close();
                    OptionProcess.Dispose();
                }
                if (htTopLevel != null)
                {
                    SystemEnvironmentUtility.RestorDisableForms(htTopLevel);
                    htTopLevel = null;
                }
                // The parent is re-enabled even when it was hidden and never disabled.
                if (parentForm != null)
                {
                    //親フォームを使用可にする 
                    User32DLL.EnableWindow(parentForm.Handle, true);
                    //フォームアクセラレータを有効化
                    SystemEnvironmentUtility.SetForegroundProsess();
                }
            }
            // Any path that reaches this line has started and waited on the process, so it yields
            // true. A start failure leaves as an exception after the finally block.
            return OptionProcess != null;
        }

        /// <summary>
        /// 指定した名前のプロセスを返す
        /// </summary>
        /// <returns></returns>
        internal static Process GetRunningProcess(string m_ExeName)
        {
            Process[] processes;

            processes = Process.GetProcessesByName(m_ExeName);

            // Only the first element of the name match is returned; null is returned when no
            // process has that name.
            if (processes.Length > 0)
                return processes[0];
            else
                return null;
        }
    }
}
