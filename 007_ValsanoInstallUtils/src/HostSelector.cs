using Valsano.Install.Common.Utils;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// 接続先ホストの選択
    /// </summary>
    public static class HostSelector
    {
        /// <summary>
        /// 社内（開発）モードか（LorbeTra.Utils.ModeUtils と同じ判定）
        /// </summary>
        public static bool IsDevMode()
        {
            return LorbeTra.Utils.ModeUtils.IsDevMode();
        }

        /// <summary>
        /// 暗号化テキストで保持された接続先を復号して返す
        /// </summary>
        /// <param name="encodedHost">暗号化テキストの接続先</param>
        /// <param name="isDev">開発用の接続先か（暗号化テキストは接続先を一つ保持する。呼び出し元は常に false）</param>
        public static string Select(string encodedHost, bool isDev)
        {
            return TextUtility.ToStr(encodedHost);
        }
    }
}
