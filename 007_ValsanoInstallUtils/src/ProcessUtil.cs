/*
 * Overloads that start an external process and return its exit code by passing everything on to
 * the LorbeTra ProcessUtils.Execute. They differ only in how the arguments and the wait mode are
 * supplied.
 */
using System.Diagnostics;
using LorbeTraProcess = LorbeTra.Common.Process.ProcessUtils;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// 外部プロセスの起動（LorbeTra.Common.Process.ProcessUtils による）
    /// </summary>
    public static class ProcessUtil
    {
        /// <summary>
        /// 待機種別
        /// </summary>
        public enum ProcessWait
        {
            /// <summary>進捗表示中：メッセージポンプを回しながら終了を待機する</summary>
            Shown,
            /// <summary>進捗非表示：終了を待機する</summary>
            Hidden,
            /// <summary>終了を待機する</summary>
            WaitForExit,
        }

        /// <summary>
        /// 指定されたプロセスを実行し、終了を待機する
        /// </summary>
        /// <returns>終了コード</returns>
        public static int Execute(string fileName, params string[] args)
        {
            return Execute(fileName, ProcessWindowStyle.Normal, ProcessWait.WaitForExit, args);
        }

        /// <summary>
        /// 指定されたプロセスを引数文字列で実行する
        /// </summary>
        /// <param name="args">引数文字列（null:引数なし）</param>
        /// <returns>終了コード</returns>
        public static int Execute(string fileName, ProcessWait processWait, string args)
        {
            // A single argument string is passed as a one-element array and is not split here;
            // null becomes an empty array.
            return Execute(fileName, ProcessWindowStyle.Normal, processWait, args == null ? new string[0] : new[] { args });
        }

        /// <summary>
        /// 指定されたプロセスを実行する
        /// </summary>
        /// <returns>終了コード</returns>
        public static int Execute(string fileName, ProcessWindowStyle windowStyle, ProcessWait processWait, string[] args)
        {
            // Only Shown maps to the message-pumping wait. Hidden and WaitForExit both map to a
            // plain wait for exit, so the two behave the same here.
            var wait = (processWait == ProcessWait.Shown) ? LorbeTraProcess.ProcessWait.DoEvents : LorbeTraProcess.ProcessWait.WaitForExit;
            return LorbeTraProcess.Execute(fileName, windowStyle, wait, args);
        }
    }
}
