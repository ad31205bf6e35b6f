/*
 * Checks whether the Azure web API can be reached. GetValidState uses a proxy given by the caller,
 * and IsValid uses the stored proxy setting. When a check fails, both methods set summary to a
 * fixed Japanese message and put a fixed prefix, a line break and any exception text in reason.
 */
using System;

using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Common.Utils;
using LorbeTra.Common.Proxy;
using LorbeTra.WebApi;

namespace LorbeTra.Command
{
	public class ValidCommand
	{
		#region Enum
		public enum ValidState
		{
			Disconnect	= 0,
			Valid		= 1,
		}
		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ValidCommand()
		{
		}
		#endregion

		#region Method

		public int GetValidState(int userproxy, string host, int port, string username, string password, bool checkNetworkAvailable, bool isDevmode, bool isSilent, out string summary, out string reason)
		{
            summary = string.Empty;
            reason = string.Empty;

			try
			{
				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// ネットワークが使用可能であるか
				if (checkNetworkAvailable && !HttpUtils.IsNetworkAvailable())
				{
					return (int)ValidState.Disconnect;
				}

				// プロキシ設定情報取得ダイアログの設定
				new ProxyValidation(userproxy, host, port, username, password).SetDefaultWebProxy();
				// The proxy comes from the arguments, so the proxy setting dialog callback is
				// cleared for the calls that follow.
				HttpUtils.ShowProxySetting = null;	// カスタム

				// Azureへ接続が可能か
				if (IsValidApi.IsAzureValid(config, webSetting.WebApiTimeOut, isSilent))
				{
					return (int)ValidState.Valid;
				}
			}
			catch(Exception ex)
			{
                reason = ex.Message;
			}
            // This line runs after an exception and also when IsAzureValid returns false. In the
            // second case reason is empty, so the result is the fixed message followed by a line
            // break and nothing more.
            reason = "サーバーに接続できませんでした。" + Environment.NewLine + reason;

            summary = "サーバー未接続";
            return (int)ValidState.Disconnect;
		}

		public bool IsValid(bool isShowProxySetting, out string summary, out string reason)
		{
            summary = null;
            // On success these stay null, while failure always fills both.
            reason = null;

			try
			{
				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// プロキシ設定情報取得ダイアログの設定
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				HttpUtils.ShowProxySetting = null;	// カスタム
				
				if (isShowProxySetting)
				{
					HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム
				}
				// AZUREとの接続情報チェック
				if (IsValidApi.IsAzureValid(config, webSetting.WebApiTimeOut, !isShowProxySetting))
				{
					return true;
				}

			}
			catch(Exception ex)
			{
                reason = ex.Message;
			}
			reason = "サーバーに接続できませんでした。" + Environment.NewLine + reason;

            summary = "サーバー未接続";
			return false;
		}


		#endregion
	}
}
