namespace Valsano.DekiSpart.x86
{
	using System.ServiceModel;
	using Valsano.Utils.Office.Excel;
	using Valsano.DekiSpart;


	/// <summary>
	/// excel office 処理用サービスコントラクト
	/// </summary>
	[ServiceContract]
	internal interface IKsUtilsOfficeExcelService
	{
		/// <summary>
		/// キャッシュ管理の作成
		/// </summary>
		/// <param name="directoryname">キャッシュ管理するディレクトリ名</param>
		/// <returns>作成の成功/失敗</returns>
		[OperationContract]
		bool CreateCatcheManager(string directoryname);
		/// <summary>
		/// Catcheマネージャの破棄
		/// </summary>
		[OperationContract]
		void DisposeCatcheManager();

		/// <summary>
		/// Catcheの保存
		/// </summary>
		[OperationContract]
		void SaveCatche();

		/// <summary>
		/// Catcheを削除
		/// </summary>
		/// <param name="filename">削除するdekiファイル名</param>
		[OperationContract]
		void RemoveCache(string filename);

		/// <summary>
		/// プレビューファイル名を取得
		/// </summary>
		/// <param name="filename">元ファイル名</param>
		/// <returns>プレビューファイル名</returns>
		[OperationContract]
		string GetPreviewFileName(string filename);
	}

	/// <summary>
	/// Client-side counterpart of IKsUtilsOfficeExcelService with the same members minus the WCF
	/// attributes. Keep both in step, since callers of this interface reach the service contract
	/// only through these signatures. CreateCatcheManager is the only member taking a directory, so
	/// it has to come before the other calls.
	/// </summary>
	public interface IKsUtilsOfficeExcelWrapper
	{
		/// <summary>
		/// キャッシュ管理の作成
		/// </summary>
		/// <param name="directoryname">キャッシュ管理するディレクトリ名</param>
		/// <returns>作成の成功/失敗</returns>
		bool CreateCatcheManager(string directoryname);
		/// <summary>
		/// Catcheマネージャの破棄
		/// </summary>
		void DisposeCatcheManager();

		/// <summary>
		/// Catcheの保存
		/// </summary>
		void SaveCatche();

		/// <summary>
		/// Catcheを削除
		/// </summary>
		/// <param name="filename">削除するdekiファイル名</param>
		void RemoveCache(string filename);

		/// <summary>
		/// プレビューファイル名を取得
		/// </summary>
		/// <param name="filename">元ファイル名</param>
		/// <returns>プレビューファイル名</returns>
		string GetPreviewFileName(string filename);
	}
}
