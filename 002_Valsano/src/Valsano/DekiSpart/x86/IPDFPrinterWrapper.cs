namespace Valsano.DekiSpart.x86
{
	using System.ServiceModel;


	/// <summary>
	/// PDFプリンタ処理用サービスコントラクト
	/// </summary>
	[ServiceContract]
	internal interface IPDFPrinterService
	{
		/// <summary>
		/// PDFプリンタの起動
		/// </summary>
		[OperationContract]
		void StartPDFPrinterWithStdCall();

		/// <summary>
		/// PDFプリンタの停止
		/// </summary>
		[OperationContract]
		void StopPDFPrinter();

		/// <param name="index">引数は使われていないので注意</param>
		/// <param name="name">変更先のプリンタ名</param>
		[OperationContract]
		void TeachPrinterNameStdCall(int index, string name);

		/// <summary>
		/// PDF操作ライブラリを使用して AKind で指定された PDF プリンタのインデックスを取得
		/// </summary>
		/// <param name="AKind">インデックスを取得したい PDF プリンターの種類を指定（ TPrinterKind 列挙型の値 ）</param>
		/// <returns>取得した PDF プリンターのインデックス。 見つからなかった場合は、 -1</returns>
		[OperationContract]
		int GetPDFMakerIndex(int AKind);
	}

	public interface IPDFPrinterWrapper
	{
		/// <summary>
		/// The service operation is StartPDFPrinterWithStdCall, so the wrapper name differs.
		/// TeachPrinterName has the same split with TeachPrinterNameStdCall. The index parameter is
		/// kept only to match the service signature, because the service notes that it is not used.
		/// </summary>
		void StartPDFPrinter();
		void StopPDFPrinter();
		void TeachPrinterName(int index, string name);
		int GetPDFMakerIndex(int AKind);
	}
}
