using System.Runtime.InteropServices;

namespace Valsano.Install.Dss.DLLImport {
    /// <summary>
    /// KeyDlr.dll操作クラス
    /// </summary>
    public static class KeyDlr {
        #region 定数宣言領域

        /// <summary>
        ///  KeyDlr.dllパス
        /// </summary>
        private const string DLL_PATH = DllStatic.DLL_PATH + "KeyDlr.dll";

        #endregion

        #region 列挙定義領域
        /// <summary>
        /// プロダクトキー取得結果
        /// </summary>
        public enum KeyDownloadResult : int {
            /// <summary>
            /// ダウンロード成功
            /// </summary>
            KCD_SUCCESS = 0,
            /// <summary>
            /// ネットワーク未接続
            /// </summary>
            KCD_NETWORK_STATE = 1,
            /// <summary>
            /// メンテナンス中
            /// </summary>
            KCD_MAINTENANCE = 2,
            /// <summary>
            /// 認証エラー
            /// </summary>
            KCD_AUTHENTICATION = 3,
            /// <summary>
            /// ユーザーの状態異常
            /// </summary>
            KCD_USER_STATE = 4,
            /// <summary>
            /// サーバーダウン中
            /// </summary>
            KCD_SERVER_DOWN = 5,
            /// <summary>
            /// 旧プロテクト検出
            /// </summary>
            KCD_OLD_PROTECT_SERVER = 6,
            /// <summary>
            /// アプリケーション情報取得に失敗しました。
            /// </summary>
            KCD_APPLICATION_INFO_FAILED = 7,
            /// <summary>
            /// 現metaの更新に失敗しました。
            /// </summary>
            KCD_REGIST_FAILED = 8,
            /// <summary>
            /// プロテクトに接続できませんでした。
            /// </summary>
            KCD_PROTECT_NOT_CONNECT = 9,


            /// <summary>
            /// UserID不正
            /// </summary>
            KCD_INVALID_USER_ID = 102,
            /// <summary>
            /// プロテクト（ハード）不正
            /// </summary>
            KCD_INVALID_HASP = 103,
            /// <summary>
            /// ＨＡＳＰ＋番号不正
            /// </summary>
            KCD_INVALID_HASP_NUMBER = 104,
            /// <summary>
            /// 認証コード不正
            /// </summary>
            KCD_INVALID_CODE = 105,
            /// <summary>
            /// 不正パラメータ
            /// </summary>
            KCD_UNEXPECTED_PARAMETER = 106,


            /// <summary>
            /// システム情報エラー
            /// </summary>
            KCD_NO_SYSTEM = 200,
            /// <summary>
            /// SEEDエラー
            /// </summary>
            KCD_NO_SEED = 201,
            /// <summary>
            /// 認証コードエラー
            /// </summary>
            KCD_NO_CODE = 202,
            /// <summary>
            /// ユーザ情報エラー
            /// </summary>
            KCD_NO_USERID = 203,
            /// <summary>
            /// サポート番号エラー
            /// </summary>
            KCD_NO_SUPPORTID = 204,
            /// <summary>
            /// キーコード生成に失敗
            /// </summary>
            KCD_NO_KEYCODETIN = 205,
            /// <summary>
            /// 受け取ったキーコードが不正
            /// </summary>
            KCD_INVALID_KEYCODE = 206
        }
        #endregion

        #region DLL関数

        /// <summary>
        /// プロテクト確認
        /// </summary>
        /// <param name="lormedorPath">動的フォルダパス</param>
        /// <returns>ture : プロテクト有り、false : プロテクト無し</returns>
        public static bool IsProtectExists(string lormedorPath) {
            // Passes the folder path to the native check unchanged. The path is marshalled as an
            // ANSI string, and a character with no ANSI mapping throws instead of being silently
            // replaced.
            return NativeMethods.IsProtectExists(lormedorPath);
        }

        /// <summary>
        /// プロダクトキーを取得
        /// </summary>
        /// <param name="lormedorPath">動的フォルダパス</param>
        /// <param name="hostName">接続先ホスト名</param>
        /// <returns>プロダクトキー取得結果</returns>
        public static KeyDlr.KeyDownloadResult ProductKeyDownload(string lormedorPath, string hostName) {
            // The native int result maps straight onto KeyDownloadResult. A code that is not
            // declared in the enum still comes back as a numeric value, so callers comparing
            // against named members should expect values outside the list.
            return NativeMethods.ProductKeyDownload(lormedorPath, hostName);
        }
        /// <summary>
        /// ネイティブメソッド
        /// </summary>
        private static class NativeMethods {
            /// <summary>
            /// プロテクト確認
            /// </summary>
            /// <param name="lormedorPath">動的フォルダパス</param>
            /// <returns>ture : プロテクト有り、false : プロテクト無し</returns>
            [DllImport(DLL_PATH, EntryPoint = "IsProtectExists",
               BestFitMapping = false, CharSet = CharSet.Ansi,
               ExactSpelling = true, SetLastError = true,
               ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool IsProtectExists(
               [MarshalAs(UnmanagedType.LPStr)] string lormedorPath);

            /// <summary>
            /// プロダクトキーを取得
            /// </summary>
            /// <param name="lormedorPath">動的フォルダパス</param>
            /// <param name="hostName">接続先ホスト名</param>
            /// <returns>プロダクトキー取得結果</returns>
            [DllImport(DLL_PATH, EntryPoint = "ProductKeyDownload",
               BestFitMapping = false, CharSet = CharSet.Ansi,
               ExactSpelling = true, SetLastError = true,
               ThrowOnUnmappableChar = true)]
            internal static extern KeyDlr.KeyDownloadResult ProductKeyDownload(
               [MarshalAs(UnmanagedType.LPStr)] string lormedorPath,
               [MarshalAs(UnmanagedType.LPStr)] string hostName);
        }
        #endregion
    }
}
