/*
 * Downloads an installer in one pass: it loads the Azure and web settings, sets the default web
 * proxy, asks InstallerApi for the installer's metadata, downloads the file to savepath through
 * InstallerDownload, and then writes a download log through LogApi. The caller's callback is kept
 * in a field. FileDownloadProgressChanged, which the download raises, reads that field to pass on
 * each received byte count and to cancel the transfer when the callback returns false.
 * DownloadFile returns true only for a Successful download result.
 */
using System;
using System.Runtime.Serialization.Json;

using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;
using LorbeTra.Utils;
using LorbeTra.Utils.OpenSource;
using LorbeTra.Utils.Enum;
using LorbeTra.Download;
using LorbeTra.Models.Interfase;
using LorbeTra.Command.Enum;
using LorbeTra.WebApi;
using LorbeTra.WebApi.Models.Items;

namespace LorbeTra.Command
{
	public class DownloadCommand
		{
		#region delegate
		/// <summary>
		/// Set by DownloadFile just before the download starts and read by
		/// FileDownloadProgressChanged. Each call to DownloadFile replaces it, and a null value
		/// means progress events are ignored.
		/// </summary>
		private DownloadCallbackDelegate callback;
		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DownloadCommand()
		{
		}
		#endregion

		#region Method

		/// <summary>
		/// インストーラーを取得し、指定ファイルパス(save_path)に保存する
		/// </summary>
		/// <param name="callback">ダウンロード進捗状況を通知するコールバック関数</param>
		/// <param name="userId"></param>
		/// <param name="supportId"></param>
		/// <param name="filename"></param>
		/// <param name="savepath"></param>
		/// <param name="isSilent"></param>
		/// <param name="isDevmode"></param>
		/// <returns></returns>
		public bool DownloadFile(DownloadCallbackDelegate callback, string userId, string supportId, 
			string filename, string savepath, bool isSilent, bool isDevmode)
		{
			//***************************
			// 初期化
			//***************************
			// アプリケーション設定ファイルクラスのインスタンス化
			AzureConfig config = new AzureConfig();
			WebSetting webSetting = new WebSetting(config.WebSettingFileName);

			// プロキシ設定情報取得ダイアログの設定
			ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
			// ShowProxySetting is a static member of HttpUtils. This assignment stays in effect
			// for every later HttpUtils call in the process until some other code assigns it
			// again.
			HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

			//***************************
			// インストーラー情報取得
			//***************************
			int reliz = isDevmode ? (int)CommandEnums.ReleaseDivision.Preview : (int)CommandEnums.ReleaseDivision.Public;

			// The release division comes from reliz above: developer mode asks for Preview (sent
			// as "1"), otherwise Public ("2"). A null answer ends the call with false before any
			// download or log is attempted.
			InstallerItem installerInfo = InstallerApi.GetInstallerInfo(config, filename, reliz.ToString(), userId, supportId, webSetting.DownloadTimeOut, false, isSilent);
			if (installerInfo == null)
			{
				return false;
			}

			//***************************
			// Webinsファイルのダウンロード
			//***************************
			this.callback = callback;
			DateTime downloadStartTime = DateTime.Now;
			string message = string.Empty;
			// The callback field must be set before this call, because the progress handler reads
			// it while the download runs. The end time is taken right after the call returns, so
			// the logged interval covers the whole call.
			UtilesEnums.UpdateResults result = InstallerDownload.DownloadBackground(new EventHandler<FileDownloadProgressChangedEventArgs>(FileDownloadProgressChanged), config, userId,
				supportId, installerInfo.BlobContainsPath, installerInfo.FileName, installerInfo.FileHash, savepath, false, webSetting.DownloadTimeOut, true, out message);
			
			DateTime downloadEndTime = DateTime.Now;

			//***************************
			// ダウンロードログ書き込み
			//***************************
			try{
				// Any exception while building or sending the log is swallowed, so a log failure
				// never changes the value returned.
				string logParams = LogUtils.GetDownLoadedLogApiParams(userId, supportId, result, installerInfo.FileName, installerInfo.SoftCode, installerInfo.Version, downloadStartTime, downloadEndTime, message);
				LogApi.WriteDownLoadedLog(config.Domain, userId, supportId, logParams, webSetting.WebApiTimeOut, isSilent);
			}catch{}											// 失敗してもスキップ
																

			return result == UtilesEnums.UpdateResults.Successful;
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

			// The callback receives the byte count. If it returns false, the event is marked as
			// canceled, which is how the caller stops a running download.
			if (!this.callback(e.BytesReceived))
			{
				e.Canceled = true;
			}
		}

		#endregion
	}
}
