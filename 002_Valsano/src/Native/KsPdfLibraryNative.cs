using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Valsano.Win32;
using Valsano.Utils;
using Valsano.DekiSpart;

namespace Native
{
    /// <summary>
    /// KsPDFLibraryWrapper用ラッパークラス
    /// </summary>
    internal class KsPdfLibraryNative
    {
        /// <summary>
        /// The static constructor loads the library once from the common bin path.
        /// </summary>
        private const string KsPDFLibraryDLL = "KsPDFLibrary.dll";

        /// <summary>
        /// KsPDFLibraryを制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKsPDFLibrary = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static KsPdfLibraryNative()
        {
            // Stays empty if the module is already loaded, which shortens the error message.
            String strDllDir = "";
            hModuleKsPDFLibrary = Kernel32DLL.GetModuleHandle(KsPDFLibraryDLL);
            //初めての場合、DLLをロード
            if (hModuleKsPDFLibrary == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
				// Adds the bin directory to PATH before loading, so DLLs that KsPDFLibrary depends
				// on can be found there.
				SystemEnvironmentUtility.AddEnvironmentPath(strDllDir);
                hModuleKsPDFLibrary = Kernel32DLL.LoadLibrary(strDllDir + KsPDFLibraryDLL);
            }
            if (hModuleKsPDFLibrary == IntPtr.Zero)
            {
                // A throw here makes every later use of this class fail.
                throw new Exception(strDllDir + KsPDFLibraryDLL + "のロードに失敗しました");
            }
        }

        /// <summary>
        /// キーコードがあるか？
        /// </summary>
        /// <returns>true:キーコードあり, false:キーコード無し</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool KeycodeCheck();

        /// <summary>
        /// PDFのハンドルを取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="password">パスワード</param>
        /// <returns>PDFのハンドル</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadPDF(StringBuilder fileName, StringBuilder password);
        /// <summary>
        /// CharSet.Auto marshals strings as Unicode on NT-based Windows, unlike the Ansi imports in
        /// the other classes.
        /// </summary>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr OpenPDF(StringBuilder fileName, StringBuilder password);

        /// <summary>
        /// PDFハンドルが正常かを確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>true:PDFハンドルは有効, false:PDFハンドルは無効</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool IsValidPDF(IntPtr pdfHandle);

        /// <summary>
        /// PDFを結合
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="password">パスワード</param>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern void MergePDF(IntPtr pdfHandle, StringBuilder fileName, StringBuilder password);

        /// <summary>
        /// PDFを保存
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">ファイル名</param>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern void SavePDF(IntPtr pdfHandle, StringBuilder fileName);

        /// <summary>
        /// PDFのハンドルをクローズ
        /// </summary>
        /// <param name="pdfHandle"></param>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern void ClosePDF(IntPtr pdfHandle);

        /// <summary>
        /// PDFのハンドルを指定したページの指定したファイル名にBMP形式で保存
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">保存ファイル名</param>
        /// <param name="page">ページ</param>
        /// <returns>値を返す。true:正常 false:異常</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool SaveToImage(IntPtr pdfHandle, StringBuilder fileName, Int32 page);


        /// <summary>
        /// PDFのページ数を返す
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>ページ数を返す。</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern Int32 GetPDFPageCount(IntPtr pdfHandle);

        /// <summary>
        /// PDFのサムネイルがあるかを確認する
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>true:サムネイルあり, false:サムネイルなし</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool ExistsThumbnail(IntPtr pdfHandle);

        /// <summary>
        /// PDFにしおりがあるか確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>しおりがあるか： true:あり, false:なし</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool ExistsBookmark(IntPtr pdfHandle);

        /// <summary>
        /// PDFがデフォルトで表示されたファイルかを確認
        /// </summary>
        /// <param name="pdfHandle">PDFのハンドル</param>
        /// <returns>デフォルトで表示されたPDFかの判定: true:はい, false:いいえ</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool IsOpenActionDefault(IntPtr pdfHandle);

        /// <summary>
        /// PDFの用紙がA4ポートレートかを調べる
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="page">ページ</param>
        /// <returns>A4ポートレートならtrue,それ以外はfalse</returns>
        [DllImport("KsPDFLibrary.dll", CharSet = CharSet.Auto)]
        public static extern bool IsA4Portrait(IntPtr pdfHandle, int page);


    }
}
