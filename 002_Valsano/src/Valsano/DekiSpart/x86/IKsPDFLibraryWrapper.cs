namespace Valsano.DekiSpart.x86
{
	using System;


	/// <summary>
	/// KsPDFLibrary のラッパのインターフェイス定義
	/// </summary>
	/// <remarks>
	/// インターフェイス定義を使用しないと、実行時にメソッドがみつからないような
	/// エラーが発生するため。
	/// </remarks>
	public interface IKsPDFLibraryWrapper
	{
		/// <summary>
		/// キー確認
		/// </summary>
		bool KeycodeCheck();

		/// <summary>
		/// PDFファイルの読込
		/// </summary>
		/// <param name="fileName">PDFのファイル名</param>
		/// <param name="password">パスワード</param>
		/// <returns>PDFファイルのハンドル</returns>
		IntPtr LoadPDF(string fileName, string password);

		/// <summary>
		/// PDFファイルを開く
		/// </summary>
		/// <param name="fileName">PDFのファイル名</param>
		/// <param name="password">パスワード</param>
		/// <returns>PDFファイルのハンドル</returns>
		IntPtr OpenPDF(string fileName, string password);

		/// <summary>
		/// PDFファイルのハンドルが有効かどうかをチェック
		/// </summary>
		/// <param name="pdfHandle">判定を行いたいPDFファイルのハンドル</param>
		/// <returns>有効な場合にはtrue、そうでない場合はfalse</returns>
		bool IsValidPDF(IntPtr pdfHandle);

		/// <summary>
		/// PDF結合
		/// </summary>
		/// <param name="pdfHandle">結合先のPDFファイルのハンドル</param>
		/// <param name="fileName">結合元のPDFファイルのハンドル</param>
		/// <param name="password">結合元のPDFファイルのパスワード</param>
		void MergePDF(IntPtr pdfHandle, string fileName, string password);

		/// <summary>
		/// PDFファイルを保存する
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <param name="fileName">PDF出力先ファイル名</param>
		void SavePDF(IntPtr pdfHandle, string fileName);

		/// <summary>
		/// PDFファイルを閉じる
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		void ClosePDF(IntPtr pdfHandle);

		/// <summary>
		/// PDFファイルを画像に変換する
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <param name="fileName">出力先の画像ファイル</param>
		/// <param name="page">変換対象の頁番号(1始まり)</param>
		/// <returns>成功した場合には true、失敗した場合には false</returns>
		bool SaveToImage(IntPtr pdfHandle, string fileName, int page);

		/// <summary>
		/// PDFファイルの頁数を取得する
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <returns>PDFファイルの頁数</returns>
		int GetPDFPageCount(IntPtr pdfHandle);

		/// <summary>
		/// PDFファイルのしおり情報を保持しているかどうか調べる
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <returns>しおり情報を保持している場合には true、保持していない場合には false</returns>
		bool ExistsThumbnail(IntPtr pdfHandle);

		/// <summary>
		/// PDFファイルのブックマーク情報を保持しているかどうか調べる
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <returns>ブックマーク情報を保持している場合には true、保持していない場合には false</returns>
		bool ExistsBookmark(IntPtr pdfHandle);

		/// <summary>
		/// PDFファイルのOpenActionを調べる
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <returns>保持しているなしにかかわらず、情報として保存可能な値(0)が設定されている場合には true、それ以外は false</returns>
		bool IsOpenActionDefault(IntPtr pdfHandle);

		/// <summary>
		/// PDFファイルがA4 ポートレート規格であるかどうか調べる
		/// </summary>
		/// <param name="pdfHandle">PDFファイルのハンドル</param>
		/// <param name="page">判定対象の頁番号(1始まり)</param>
		/// <returns>A4 ポートレートの場合には true、それ以外は false</returns>
		bool IsA4Portrait(IntPtr pdfHandle, int page);
	}
}
