/*
 * Requests customer information for key download. It fills a KeydlParams object according to the
 * authentication mode, serializes it to JSON and sends that JSON through KeydlApi. A null reply
 * becomes an empty string, so the method never returns null; exceptions are not caught here.
 */
using System.IO;
using System.Runtime.Serialization.Json;

using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;
using LorbeTra.Command.Enum;
using LorbeTra.WebApi;
using LorbeTra.WebApi.Models.Items;
using LorbeTra.Models.Interfase;
using LorbeTra.Utils;
using LorbeTra.Download;

namespace LorbeTra.Command
{
	public class KeydlCommand
		{
		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeydlCommand()
		{
		}
		#endregion

		#region Method
		public string DownloadCustomerInfo(string userId, string supportId, string branchId, string haspId, string accKeyChkCode, string seeds, string products, bool isSilent, bool isDevmode)
		{
			// アプリケーション設定ファイルクラスのインスタンス化
			AzureConfig config = new AzureConfig();
			WebSetting webSetting = new WebSetting(config.WebSettingFileName);

			// プロキシ設定情報取得ダイアログの設定
			ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
			HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

			KeydlParams keyddlParam = null;

			// A null or empty accKeyChkCode selects product authentication, which fills BranchId
			// and HaspId. Any other value selects trial authentication, which fills AccKeyChkCode,
			// Seeds and Products, and the other fields are left unset.
			if (string.IsNullOrEmpty(accKeyChkCode))	// 製品認証（キー か ドングル）
			{
				keyddlParam = new KeydlParams() { BranchId = branchId, HaspId = haspId, };
			}
			else	// 試用版認証（PC情報 か 新環境ドングル）
			{
				keyddlParam = new KeydlParams() { AccKeyChkCode = accKeyChkCode, Seeds = seeds, Products = products, };
			}

			string customerInfo = string.Empty;

			using (MemoryStream ms = new MemoryStream())
			using (StreamReader reader = new StreamReader(ms))
			{
				DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(KeydlParams));
				serializer.WriteObject(ms, keyddlParam);
				// Rewinding is needed because WriteObject leaves the position at the end of the
				// stream. Without it, ReadToEnd would return an empty string.
				ms.Position = 0;
				customerInfo = reader.ReadToEnd();
			}

			string customerInfoXml = KeydlApi.GetCustomerInfo(config, userId, supportId, customerInfo, webSetting.DownloadTimeOut, isSilent);
			if (customerInfoXml == null)
			{
				return string.Empty;
			}
			return customerInfoXml;
		}
		#endregion
	}
}
