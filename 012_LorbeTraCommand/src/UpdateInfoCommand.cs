/*
 * Downloads UpdateInfo.XML and builds an XML string from it together with the user's membership
 * expiry. Installer metadata is looked up with the general credentials set by AuthAndGetBuyApps.
 * The download, maintenance check and user lookup use userId and supportId. The download log is
 * written only when the maintenance reply has a false Result, and that flag is also passed to
 * UpdateInfoUtils. Every failure path returns an empty string instead of null.
 */
using System;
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
	public class UpdateInfoCommand
	{
		#region static
		/// <summary>
		/// File name requested from InstallerApi for the update information.
		/// </summary>
		public static readonly string UPDATE_INFO_FILE_NAME = "UpdateInfo.XML";
		#endregion

		#region delegate
		/// <summary>
		/// Progress callback for the current download, set just before the download starts and read
		/// by FileDownloadProgressChanged.
		/// </summary>
		private DownloadCallbackDelegate callback;
		#endregion

		#region Constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UpdateInfoCommand()
		{
		}
		#endregion

		#region Method

		/// <summary>
		/// ファイルを取得し、指定サーバーパスに保存する
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="supportId"></param>
		/// <returns></returns>
		public string DownloadFile(DownloadCallbackDelegate callback, string userId, string supportId, bool isSilent, bool isDevmode)
		{
			//***************************
			// 初期化
			//***************************
			// 設定情報クラスを生成する
			AzureConfig config = new AzureConfig();
			WebSetting webSetting = new WebSetting(config.WebSettingFileName);

			// プロキシ設定情報取得ダイアログの設定
			ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
			HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

			// 将来回線対策
			string generalUSID = null;
			string generalPassword = null;
			// Both values start as null and are passed by ref, so whatever SwitchGeneralUSID
			// assigns is what GetInstallerInfo receives in place of userId and supportId.
			AuthAndGetBuyApps.SwitchGeneralUSID(ref generalUSID, ref generalPassword);

			//***************************
			// インストーラー情報取得
			//***************************
			int reliz = isDevmode ? (int)CommandEnums.ReleaseDivision.Preview : (int)CommandEnums.ReleaseDivision.Public;
			
			// Developer mode requests the Preview division ("1"), otherwise Public ("2"). A null
			// answer ends the call with an empty string.
			InstallerItem installerInfo = InstallerApi.GetInstallerInfo(config, UPDATE_INFO_FILE_NAME, reliz.ToString(), generalUSID, generalPassword, webSetting.DownloadTimeOut, true, isSilent);
			if (installerInfo == null)
			{
				return string.Empty;
			}

			//***************************
			// UpdateInfo.XMLファイルのダウンロード
			//***************************
			this.callback = callback;
			DateTime downloadStartTime = DateTime.Now;
			string message = string.Empty;
			// Unlike DownloadCommand, no save path is given (null), and the two boolean flags are
			// passed the other way round (true, then false).
			UtilesEnums.UpdateResults result = InstallerDownload.DownloadBackground(new EventHandler<FileDownloadProgressChangedEventArgs>(FileDownloadProgressChanged), config, userId,
				supportId, installerInfo.BlobContainsPath, installerInfo.FileName, installerInfo.FileHash, null, true, webSetting.DownloadTimeOut, false, out message);
			
			DateTime downloadEndTime = DateTime.Now;

			//***************************
			// ダウンロードログ書き込み
			//***************************
			string authValue = string.Format("Basic {0}", HttpUtils.GetAuth(userId, supportId));
			// The maintenance reply is fetched after the download, so a null reply discards even a
			// successful download and returns an empty string.
			LorbeTra.Models.Maintenance.NetUnconnect_MainteInfo mainteInfo = HttpUtils.GetMaintenanceInfo(config.Domain_Maintenance, authValue, webSetting.DownloadTimeOut, isSilent);
			if (mainteInfo == null)
			{
				return string.Empty;
			}
			
			// A true Result means maintenance, so the negated flag is true only outside
			// maintenance. It gates the log write and is passed on to GetUpdateInfoXml.
			bool isPreNetworkConnect = !mainteInfo.Result;		// メンテナンス中ならfalse

			if (isPreNetworkConnect)		//開発環境と普段の環境しか書き込み対象外！
			{
				// Log failures are swallowed so they cannot change the outcome.
				try{
					string logParams = LogUtils.GetDownLoadedLogApiParams(userId, supportId, result, installerInfo.FileName, installerInfo.SoftCode, installerInfo.Version, downloadStartTime, downloadEndTime, message);
					LogApi.WriteDownLoadedLog(config.Domain, userId, supportId, logParams, webSetting.WebApiTimeOut, isSilent);
				}catch{}											// 失敗してもスキップ
			}

			// Only a Successful download goes on to build the XML; the log above is written for
			// every outcome.
			if (result != UtilesEnums.UpdateResults.Successful)
			{
				return string.Empty;
			}
			
			// UpdateInfo.XMLファイルの会員有効期限と有効状態をUpdateInfo.XMLに書き込む

			DateTime? limitDate = null;
			// The third argument is false here, while UserSupportInfoCommand passes true. If the
			// lookup returns null, limitDate stays null and the XML is still built.
			UserItem remoteMemberInfo = UserInfoApi.GetUserInfo(config, userId, supportId, false, webSetting.WebApiTimeOut, isSilent);
			if (remoteMemberInfo != null)
			{
				limitDate = remoteMemberInfo.ExpirationDate;
			}
			
			return UpdateInfoUtils.GetUpdateInfoXml(userId, installerInfo.FileName, limitDate, isPreNetworkConnect, isDevmode);

		}

		#endregion

		#region Event Method

		/// <summary>
		/// ダウンロード進捗状況を表すイベントのコールバック関数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void FileDownloadProgressChanged(object sender, FileDownloadProgressChangedEventArgs e)
		{
			if (this.callback == null)
			{
				return;
			}

			// Returning false from the callback marks the event as canceled; with no callback the
			// event is ignored.
			if (!this.callback(e.BytesReceived))
			{
				e.Canceled = true;
			}
		}

		#endregion
	}
}
