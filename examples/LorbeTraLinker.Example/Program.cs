/*
 * Acts as a native host for CommandLinker: it builds command strings from two IDs, passes a
 * progress callback as a raw function pointer, and prints each result. Run isolates every call so
 * that one exception does not stop the calls after it. The delegate behind the pointer is kept
 * alive until all calls are done.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LorbeTra.Command;
using LorbeTra.Common.Utils;

namespace LorbeTraLinker.Example
{
    /// <summary>
    /// ネイティブのホストの役をする例: コマンド文字列を組み立て、コールバックのポインタを渡して CommandLinker を呼び、結果を表示する。
    /// 使い方: LorbeTraLinker.Example.exe &lt;ユーザーID&gt; &lt;保守サポートID&gt; [保存先フォルダ]
    /// （exe の隣の LorbeTraConfig.TestSetting.xml がスタンドインのサーバーを指していること）
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LorbeTraLinker.Example.exe <userId> <supportId> [saveDir]");
                // Without both IDs the program prints usage and exits with code 1.
                return 1;
            }
            // The leading space lets this be appended straight onto each command. For example,
            // "U1" and "S1" give " /uid U1 /sid S1 /s".
            var ids = string.Format(" /uid {0} /sid {1} /s", args[0], args[1]);
            // With no third argument, downloads go to a LorbeTraLinker.Example folder under the
            // temp path, which CreateDirectory makes if it does not exist.
            var saveDir = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "LorbeTraLinker.Example");
            Directory.CreateDirectory(saveDir);

            // ホストが渡すコールバック（受信サイズを受け取り、false で中断）。Mono はマネージドの委譲から作ったポインタを
            // 元の委譲に戻すので、CommandLinker がキャストする DownloadCallbackDelegate 型で作る
            DownloadCallbackDelegate progress = size => { Console.Write("\r  受信 {0} バイト", size); return true; };
            var pfunc = Marshal.GetFunctionPointerForDelegate(progress);
            var linker = new CommandLinker();

            // Only the installer command is given the save folder.
            Run("Execute /installer", () => linker.Execute(pfunc, "/installer /softcode 0462 /filename Setup.exe" + ids, saveDir));
            Run("Execute /setting", () => linker.Execute(pfunc, "/setting /f WebInsSetting.xml" + ids));
            Run("Execute /updateinfo", () => linker.Execute(pfunc, "/updateinfo" + ids));
            Run("ExecuteRetStr /userInfo /limitData", () => linker.ExecuteRetStr(pfunc, "/userInfo /limitData" + ids));
            Run("ExecuteRetStr /userInfo", () => linker.ExecuteRetStr(pfunc, "/userInfo" + ids));
            Run("ExecuteRetStr /keydl", () => linker.ExecuteRetStr(pfunc, "/keydl /branchId B001 /haspId H001" + ids));
            Run("GetValidState_Proxy /valid", () =>
            {
                string summary, reason;
                // This call takes no callback pointer and no IDs; its command carries its own /s
                // switch.
                var state = linker.GetValidState_Proxy("/valid /userproxy 0 /chknet false /s", out summary, out reason);
                // Trim removes trailing spaces when summary or reason is empty.
                return string.Format("{0} {1} {2}", state, summary, reason).Trim();
            });
            Run("Execute (既知のスイッチなし)", () => linker.Execute(pfunc, "/unknown" + ids));
            // The function pointer does not keep the delegate reachable, so this keeps it alive
            // until every call that might invoke the callback has returned.
            GC.KeepAlive(progress);
            return 0;
        }

        private static void Run(string title, Func<object> call)
        {
            Console.WriteLine(title);
            try
            {
                // The leading newline moves past the progress line, which the callback rewrites
                // with "\r" and never ends.
                Console.WriteLine("\n  => " + call());
            }
            catch (Exception ex)
            {
                // Exceptions are printed and not rethrown, so the remaining calls still run.
                Console.WriteLine("\n  => 例外 " + ex.GetType().FullName + ": " + ex.Message);
            }
        }
    }
}
