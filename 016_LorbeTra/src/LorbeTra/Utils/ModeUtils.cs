using System;
using System.Linq;

namespace LorbeTra.Utils
{
    /// <summary>
    /// 動作モード
    /// </summary>
    public static class ModeUtils
    {
        /// <summary>
        /// 社内（開発）モードか。コマンドラインに単語 devmode があるとき true（LorbeTraLinker と同じ指定）
        /// </summary>
        public static bool IsDevMode()
        {
            return Environment.GetCommandLineArgs().Skip(1).Any(a => string.Equals(a, "devmode", StringComparison.OrdinalIgnoreCase));
        }
    }
}
