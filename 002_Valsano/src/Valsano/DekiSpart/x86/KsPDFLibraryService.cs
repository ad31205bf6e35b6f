namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;
    

    /// <summary>
    /// KsPDFLibrary ラッパークラス
    /// </summary>
    [Serializable]
    internal class KsPDFLibraryService : IKsPDFLibraryService
    {
        /// <summary>
        /// ロックキー
        /// </summary>
        /// <returns>TRUE:成功 FALSE:失敗</returns>
        public bool KeycodeCheck()
        {
            // Checks the lock key; the PDF functions may depend on this check.
            return KsPdfLibraryNative.KeycodeCheck();
        }

        /// <summary>
        /// 新規にPDFを作る
        /// </summary>
        /// <param name="fileName">PDFファイル名|ハンドル</param>
        /// <param name="password">PDFのパスワード</param>
        /// <returns>
        /// ハンドル(成功）
        /// ０：失敗
        /// </returns>
        public IntPtr LoadPDF(string fileName, string password)
        {
            // A zero handle means failure; check for it before passing the handle to any other
            // call.
            return KsPdfLibraryNative.LoadPDF(new StringBuilder(fileName), new StringBuilder(password));
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="fileName">PDFファイル名|ハンドル</param>
        /// <param name="password">PDFのパスワード</param>
        /// <returns>
        /// ハンドル(成功）
        /// ０：失敗
        /// </returns>
        public IntPtr OpenPDF(string fileName, string password)
        {
            // As with LoadPDF, a zero return means the file could not be opened.
            return KsPdfLibraryNative.OpenPDF(new StringBuilder(fileName), new StringBuilder(password));
        }

        /// <summary>
        /// PDF情報の確認
        /// </summary>
        /// <param name="pdfHandle">pdfハンドル</param>
        /// <returns>True ：正しい  False：正しくない</returns>
        public bool IsValidPDF(IntPtr pdfHandle)
        {
            return KsPdfLibraryNative.IsValidPDF(pdfHandle);
        }

        /// <summary>
        /// PDFファイルを既に開いたPDFに挿入
        /// </summary>
        /// <param name="pdfHandle">新規PDFハンドル</param>
        /// <param name="fileName">挿入したいファイル名</param>
        /// <param name="password">挿入したいpdfファイルのパスワード</param>
        /// <returns>なし</returns>
        public void MergePDF(IntPtr pdfHandle, string fileName, string password)
        {
            // Inserts the named file into the PDF the handle already refers to.
            KsPdfLibraryNative.MergePDF(pdfHandle, new StringBuilder(fileName), new StringBuilder(password));
        }

        /// <summary>
        /// PDFファイルの保存  PDFハンドルとPDFファイルとのリンクだけ解除するだけ
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">保存するPDFを名前</param>
        /// <returns>なし</returns>
        public void SavePDF(IntPtr pdfHandle, string fileName)
        {
            // Saving does not close the handle; ClosePDF must still be called.
            KsPdfLibraryNative.SavePDF(pdfHandle, new StringBuilder(fileName));
        }

        /// <summary>
        /// PDFハンドルを削除する
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>なし</returns>
        public void ClosePDF(IntPtr pdfHandle)
        {
            // After this call the handle must not be used again.
            KsPdfLibraryNative.ClosePDF(pdfHandle);
        }


        /// <summary>
        /// 指定ページを画像として保存する
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="fileName">出力ファイル名</param>
        /// <param name="page">出力ページ</param>
        /// <returns> TRUE 成功 FALSE 失敗</returns>
        public bool SaveToImage(IntPtr pdfHandle, string fileName, int page)
        {
            // page is passed to the native side unchecked, so its range is set by the native
            // library.
            return KsPdfLibraryNative.SaveToImage(pdfHandle, new StringBuilder(fileName), page);
        }

        /// <summary>
        /// PDFページ数取得
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>PDFページ数</returns>
        public int GetPDFPageCount(IntPtr pdfHandle)
        {
            return KsPdfLibraryNative.GetPDFPageCount(pdfHandle);
        }

        /// <summary>
        /// サムネールがPDFにあるかどうか
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>True OR False</returns>
        public bool ExistsThumbnail(IntPtr pdfHandle)
        {
            return KsPdfLibraryNative.ExistsThumbnail(pdfHandle);
        }

        /// <summary>
        /// ブックマークがPDFにあるかどうか
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>True OR False</returns>
        public bool ExistsBookmark(IntPtr pdfHandle)
        {
            return KsPdfLibraryNative.ExistsBookmark(pdfHandle);
        }

        /// <summary>
        /// オープンアクションデフォルトかどうか
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <returns>True OR False</returns>
        public bool IsOpenActionDefault(IntPtr pdfHandle)
        {
            return KsPdfLibraryNative.IsOpenActionDefault(pdfHandle);
        }

        /// <summary>
        /// 指定したページが縦長かどうかの確認
        /// </summary>
        /// <param name="pdfHandle">PDFハンドル</param>
        /// <param name="page">指定したページ</param>
        /// <returns>True ：縦長 False　:固定</returns>
        public bool IsA4Portrait(IntPtr pdfHandle, int page)
        {
            // A true result means the page is in portrait orientation.
            return KsPdfLibraryNative.IsA4Portrait(pdfHandle, page);
        }
    }
}
