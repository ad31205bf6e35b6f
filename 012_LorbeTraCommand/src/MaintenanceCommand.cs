/*
 * Asks the maintenance endpoint for the current state, using Basic authentication built from
 * userId and supportId. It passes the reply's summary and reason texts back through out parameters
 * and returns the reply's Result flag.
 */
using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;
using LorbeTra.Utils;
using LorbeTra.Models.Maintenance;
using LorbeTra.WebApi;

namespace LorbeTra.Command
{
	public class MaintenanceCommand
	{
		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MaintenanceCommand()
		{
		}
		#endregion

		#region Method
		public bool IsMaintenance(string userId, string supportId, bool isDevmode, out string summary, out string reason, bool silent)
		{
			try
			{
				summary = null;
				reason = null;

				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// プロキシ設定情報取得ダイアログの設定
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

				// basic認証
				string authValue = string.Format("Basic {0}", HttpUtils.GetAuth(userId, supportId));

				
				// メンテナンス情報取得
				NetUnconnect_MainteInfo mainteInfo = HttpUtils.GetNetworkStateInfo(config.Domain_Maintenance, authValue, webSetting.WebApiTimeOut, silent);

				// If GetNetworkStateInfo returns null, these reads throw and the catch below
				// handles the call.
				summary		= mainteInfo.Summary;
				reason		= mainteInfo.Reason;
				
				
				return mainteInfo.Result;

			}
			catch
			{
				// Both out parameters must be assigned on every path, so the catch sets them
				// again: summary to a fixed error message and reason to empty. It then returns
				// false.
				summary		= "エラーが発生しました。";
				reason		= "";
			 
				return false;
			}
		}
		#endregion
	}
}
