/*
 * Fetches the latest dsswebins version list for a user: it loads the settings, sets the default
 * web proxy and asks GetLatestVerDsswebinsListApi for the list. Any exception in these steps
 * yields null instead of being thrown, so callers must check for null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Utils;
using LorbeTra.Utils.OpenSource;
using LorbeTra.Utils.Enum;
using LorbeTra.Download;
using LorbeTra.Models.Interfase;
using LorbeTra.Command.Enum;
using LorbeTra.WebApi;
using LorbeTra.WebApi.Models.Items;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;

namespace LorbeTra.Command
{
	public class GetLatestVerDsswebinsListCommand
		{
		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetLatestVerDsswebinsListCommand()
		{
		}
		#endregion

		#region Method
		public List<GetLatestVerDsswebinsItem> Execute(string userId, string supportId, bool isReleased, bool isSilent)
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

				// Released gives 2 and otherwise 1, the same numbers as ReleaseDivision.Public and
				// Preview.
				int normal_latest = isReleased ? 2 : 1;

				return GetLatestVerDsswebinsListApi.GetLatestVerDsswebinsList(config, userId, supportId, normal_latest, webSetting.WebApiTimeOut, isSilent);

			}
			catch
			{
				return null;
			}
		}
		#endregion
	}
}
