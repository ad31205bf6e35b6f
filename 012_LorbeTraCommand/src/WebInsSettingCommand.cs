/*
 * Downloads a WebinsSetting.XML file to savepath. It loads the settings, sets the default web
 * proxy, asks DssWebInsSettingApi for the file's metadata, downloads the file through
 * WebInsSettingDownload and writes a download log through LogApi. The caller's callback is stored
 * in a field, so FileDownloadProgressChanged can forward the received byte count and cancel the
 * download when the callback returns false. DownloadFile returns true only for a Successful
 * result.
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
	public class WebInsSettingCommand
	{
		#region delegate
		/// <summary>
		/// Set just before each download and replaced by the next call; null means progress events
		/// are ignored.
		/// </summary>
		private DownloadCallbackDelegate callback;
		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WebInsSettingCommand()
		{
		}
		#endregion

		#region Method

		/// <summary>
		/// Webinsを取得し、指定ファイルパス(save_path)に保存する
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
			// This static assignment stays in effect for later HttpUtils calls made anywhere in
			// the process.
			HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

			//***************************
			// インストーラー情報取得
			//***************************
			int reliz = isDevmode ? (int)CommandEnums.ReleaseDivision.Preview : (int)CommandEnums.ReleaseDivision.Public;
			
			// Developer mode asks for Preview ("1"), otherwise Public ("2"). This lookup uses the
			// API timeout, while the download below uses the download timeout. A null answer
			// returns false and no log is written.
			DssWebInsSettingItem dssWebInsSetting = DssWebInsSettingApi.GetDssWebInsSetting(config, filename, reliz.ToString(), userId, supportId, webSetting.WebApiTimeOut, isSilent);
			if(dssWebInsSetting == null)
			{
				return false;
			}

			//***************************
			// WebinsSetting.XMLファイルのダウンロード
			//***************************
			this.callback = callback;
			DateTime downloadStartTime = DateTime.Now;
			string message = string.Empty;
			// The callback field is set first because the progress handler reads it while this
			// call runs. The start and end times around the call are what the log records.
			UtilesEnums.UpdateResults result = WebInsSettingDownload.DownloadBackground(new EventHandler<FileDownloadProgressChangedEventArgs>(FileDownloadProgressChanged), config, userId,
				supportId, dssWebInsSetting.BlobContainsPath, dssWebInsSetting.FileName, dssWebInsSetting.FileHash, savepath, webSetting.DownloadTimeOut, out message);
			DateTime downloadEndTime = DateTime.Now;
			

			//***************************
			// ダウンロードログ書き込み
			//***************************
			try{
				// Any exception while logging is swallowed, so only the download result decides
				// the return value.
				string logParams = LogUtils.GetDownLoadedLogApiParams(userId, supportId, result, dssWebInsSetting.FileName, dssWebInsSetting.SoftCode, dssWebInsSetting.Version, downloadStartTime, downloadEndTime, message);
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

			// A false return from the callback sets Canceled, which is the only way the caller can
			// stop the transfer.
			if (!this.callback(e.BytesReceived))
			{
				e.Canceled = true;
			}
		}

		#endregion
	}
}
