namespace Valsano.DekiSpart.x86
{
	using System.ServiceModel;
	using Valsano.DekiSpart.Collections;
	using Valsano.DekiSpart.Drawing;
	using Lormedor;


	/// <summary>
	/// pct load 処理用サービスコントラクト
	/// </summary>
	[ServiceContract]
	internal interface IPctLoadService
	{
		/// <summary>
		/// pct FormPctを開く
		/// </summary>
		/// <param name="dstPath">名前をつけて保存のダイアログに対するインプット</param>
		/// <param name="param">FormPct.LOAD_PARAM_PCTVIEW</param>
		/// <param name="fileName">pctのファイル名(フルパス)</param>
		[OperationContract]
		bool OpenPctLoad(string dstPath, string param, ref string fileName);
	}
}
