/*
 * Registers a new update-information entry through UpdateInfoApi. It sends the version, release
 * number and soft code, the file name from filePath, and fixed strings as the blob path and file
 * hash. Nothing is read from the file. Any exception during setup or the call gives false.
 */
using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Utils;
using LorbeTra.WebApi;
using LorbeTra.WebApi.Models.Items;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;

namespace LorbeTra.Command
{
	public class WriteUpdateInfoCommand
		{
		#region Constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WriteUpdateInfoCommand()
		{
		}
		#endregion

		#region Method
		/// <summary>
		/// Updateinfo情報を新規登録。 使用元:開発ツール
		/// </summary>
		/// <param name="version"></param>
		/// <param name="release"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool Execute(string version, string filePath, int release, string softcode, bool isSilent)
		{
			try
			{
				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// プロキシ設定情報取得ダイアログの設定
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				// This static assignment stays in effect for later HttpUtils calls made anywhere
				// in the process.
				HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

				
				// Only the file name is sent, so "work/UpdateInfo.XML" becomes "UpdateInfo.XML".
				string fileName = System.IO.Path.GetFileName(filePath);
				string blobContainsPath = "dummy_blob";
				string fileHash = "dummy_hash";
				
				return UpdateInfoApi.WriteUpdateInfo(config, version, fileName, blobContainsPath, fileHash, release, softcode, webSetting.WebApiTimeOut, isSilent);

			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
