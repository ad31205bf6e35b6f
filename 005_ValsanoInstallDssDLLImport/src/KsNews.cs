/*
 * Exposes KsNews.dll from the shared Common Files\Bin\ folder to managed code: each public method
 * forwards to a private P/Invoke declaration that marshals strings as ANSI, and turns the native
 * int result into a bool or a string. The two field getters take no file or handle argument, so
 * they read whatever the native side holds at that moment, which places a load or download ahead
 * of them. Both string getters use the same two-call pattern: a first call with a null buffer
 * whose int result becomes the StringBuilder capacity, then a second call that fills that builder.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Valsano.Install.Dss.DLLImport {
    /// <summary>
    /// KsNews.dll操作クラス
    /// </summary>
    public static class KsNews {
        #region 定数宣言領域

        /// <summary>
        ///  KsNews.dllパス
        /// </summary>
        private const string DLL_PATH = DllStatic.DLL_PATH + "KsNews.dll";

        #endregion

        #region ネイティブメソッド
        /// <summary>
        /// ネイティブメソッド
        /// </summary>
        private static class NativeMethods {
            /// <summary>
            /// オンラインお知らせのインデックスファイルをインターネットからダウンロードする
            /// </summary>
            /// <param name="host">ダウンロードするホスト名（サイト）</param>
            /// <param name="filePath">ダウンロードしたファイルを格納したいパス名</param>
            /// <returns>TRUE : 通信成功 FALSE : 通信失敗</returns>
            [DllImport(DLL_PATH, EntryPoint = "DownloadLocalNewsInfo",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int DownloadLocalNewsInfo(
                [MarshalAs(UnmanagedType.LPStr)] string host, 
                [MarshalAs(UnmanagedType.LPStr)] string filePath
            );

            /// <summary>
            /// オンラインお知らせのインデックスファイルをパスで指定したものをロードする
            /// </summary>
            /// <param name="filePath">ロードしたいファイルの絶対パス名</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH, EntryPoint = "LoadLocalNewsInfo",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int LoadLocalNewsInfo(
                [MarshalAs(UnmanagedType.LPStr)] string filePath
            );

            /// <summary>
            /// オンラインお知らせの指定データ「移動先（ナビゲート）画面」フィールドに格納されている値を返す
            /// </summary>
            /// <param name="navigateFile">移動先（ナビゲート）画面」フィールド</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH, EntryPoint = "GetLocalNewsNavigateFile",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetLocalNewsNavigateFile(StringBuilder navigateFile);

            /// <summary>
            /// オンラインお知らせの指定データ「お知らせ項目名または、「リンク文言」フィールドに格納されている値を返す
            /// </summary>
            /// <param name="address">リンク</param>
            /// <param name="navigateFile">リンク文言」フィールド</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH, EntryPoint = "GetLocalNewsItemNameFromAddress",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetLocalNewsItemNameFromAddress(
                [MarshalAs(UnmanagedType.LPStr)] string address,
                StringBuilder navigateFile);
        }
        #endregion

        #region DLL関数

        /// <summary>
        /// オンラインお知らせのインデックスファイルをインターネットからダウンロードする
        /// </summary>
        /// <param name="host">ダウンロードするホスト名（サイト）</param>
        /// <param name="filePath">ダウンロードしたファイルを格納したいパス名</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool DownloadLocalNewsInfo(string host, string filePath) {
            // Only a native result of 0 maps to false; 1 and every other nonzero value map to
            // true.
            return NativeMethods.DownloadLocalNewsInfo(host, filePath) != 0;
        }

        /// <summary>
        /// オンラインお知らせのインデックスファイルをパスで指定したものをロードする
        /// </summary>
        /// <param name="filePath">ロードしたいファイルの絶対パス名</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool LoadLocalNewsInfo(string filePath) {
            // Uses the same mapping as the download: 0 gives false, and any other value gives
            // true.
            return NativeMethods.LoadLocalNewsInfo(filePath) != 0;
        }

        /// <summary>
        /// オンラインお知らせの指定データ「移動先（ナビゲート）画面」フィールドに格納されている値を返す
        /// </summary>
        /// <returns>「移動先（ナビゲート）画面」フィールドに格納されている値</returns>
        public static string GetLocalNewsNavigateFile() {
            // The first call passes null for the buffer, and its int result becomes the
            // StringBuilder capacity; a result of 64 gives a builder with room for 64 characters.
            // A negative result would make the StringBuilder constructor throw
            // ArgumentOutOfRangeException.
            var builder = new StringBuilder(NativeMethods.GetLocalNewsNavigateFile(null));
            // The second call writes into the sized builder. Its return value is discarded, so the
            // method returns whatever the native side left in the buffer.
            NativeMethods.GetLocalNewsNavigateFile(builder);
            // The marshaller copies the native text back up to its terminating null, and ToString
            // turns it into a managed string.
            return builder.ToString();
        }

        /// <summary>
        /// オンラインお知らせの指定データ「お知らせ項目名または、「リンク文言」フィールドに格納されている値を返す
        /// </summary>
        /// <param name="address">リンク</param>
        /// <returns>お知らせ項目名または、「リンク文言」フィールドに格納されている値</returns>
        public static string GetLocalNewsItemNameFromAddress(string address) {
            // Uses the same two-call pattern as GetLocalNewsNavigateFile. The same address goes to
            // the size probe and to the fill, so both calls look up the same entry.
            var builder = new StringBuilder(NativeMethods.GetLocalNewsItemNameFromAddress(address, null));
            // The fill call's return value is discarded, as in GetLocalNewsNavigateFile.
            NativeMethods.GetLocalNewsItemNameFromAddress(address, builder);
            return builder.ToString();
        }
        #endregion
    }
}
