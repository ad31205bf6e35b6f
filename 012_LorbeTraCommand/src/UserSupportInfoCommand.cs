/*
 * Offers three lookups against the web API for a user, and each first loads the settings and sets
 * the default web proxy. DownloadUserSupportInfo and ProductCodes read the user record through
 * UserInfoApi, and IsValid checks the user and support IDs through IsValidApi. ProductCodes and
 * IsValid turn any exception into an empty string or false, whereas DownloadUserSupportInfo lets
 * exceptions reach the caller.
 */
using System;

using LorbeTra;
using LorbeTra.Common;
using LorbeTra.Utils;
using LorbeTra.WebApi;
using LorbeTra.WebApi.Models.Items;
using LorbeTra.Common.Proxy;
using LorbeTra.Common.Utils;

namespace LorbeTra.Command
{
	public class UserSupportInfoCommand
	{
		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserSupportInfoCommand()
		{
		}
		#endregion

		#region Method
		/// <summary>
		/// 会員情報取得・日数チェック処理（※アクセス可能時に呼ばれるメソッド）
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="supportId"></param>
		/// <param name="isLimitDateMode"></param>
		/// <returns></returns>
		public string DownloadUserSupportInfo(string userId, string supportId, bool isLimitDateMode, bool isSilent, bool isDevmode)
		{
			// アプリケーション設定ファイルクラスのインスタンス化
			AzureConfig config = new AzureConfig();
			WebSetting webSetting = new WebSetting(config.WebSettingFileName);

			// プロキシ設定情報取得ダイアログの設定
			ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
			// This static assignment stays in effect for later HttpUtils calls made anywhere in
			// the process.
			HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

			//************************************************
			//  会員情報取得
			//************************************************
			DateTime? limitDate = null;
			string Address = string.Empty;
			bool isRemindUser = false;
			
			
			// If no record is returned, the defaults above stay in place: a null expiry, an empty
			// address and false for the remind flag. A result string is still built from them.
			UserItem remoteMemberInfo = UserInfoApi.GetUserInfo(config, userId, supportId, true, webSetting.WebApiTimeOut, isSilent);
			if(remoteMemberInfo != null)
			{
				limitDate		= remoteMemberInfo.ExpirationDate;
				Address			= remoteMemberInfo.Address;
				isRemindUser	= remoteMemberInfo.IsRemindUser;
			}


			// True gives the remaining-days result built from the expiry date and remind flag.
			// False gives the user XML, which also carries the address.
			if (isLimitDateMode)	// 残り日数を返してほしい場合
			{
				return UserInfoUtils.GetLimitDateResultString(limitDate, isRemindUser);
			}
			else					// User情報（住所 ＋ 残り日数）を返してほしい場合
			{
				return UserInfoUtils.GetUserInfoXml(limitDate, Address, isRemindUser);
			}
		}


		/// <summary>
		/// DSSを利用可能なDSSのProduct製品コードを取得する
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="supportId"></param>
		/// <returns></returns>
		public string ProductCodes(string userId, string supportId, bool isSilent, bool isDevmode)
		{
			try
			{
				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// プロキシ設定情報取得ダイアログの設定
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

				UserItem userInfo = UserInfoApi.GetUserInfo(config, userId, supportId, true, webSetting.WebApiTimeOut, isSilent);
				// A missing user record gives an empty string; otherwise the record's ProductCodes
				// value is returned as it stands.
				if(userInfo == null)
				{
					return string.Empty;
				}

				return userInfo.ProductCodes;
				
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// ＵＳＩＤとパスワード（ＵＳＩＤにＳＵＰＰＯＲＴＩＤを付加したもの）の認証を行う
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="supportId"></param>
		/// <returns></returns>
		public bool IsValid(string userId, string supportId, bool isSilent, bool isDevmode)
		{
			try
			{
				// アプリケーション設定ファイルクラスのインスタンス化
				AzureConfig config = new AzureConfig();
				WebSetting webSetting = new WebSetting(config.WebSettingFileName);

				// プロキシ設定情報取得ダイアログの設定
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				HttpUtils.ShowProxySetting = new HttpUtils.ShowProxySettingDelegate(LorbeTra.Common.Proxy.ProxyManager.CallProxySetting);	// カスタム

				// ＵＳＩＤチェック
				// パスワードチェック
				return IsValidApi.IsValid(config, userId, supportId, webSetting.WebApiTimeOut, isSilent);
				
			}
			catch (Exception)
			{
				// Any exception, such as a failed connection, reports the IDs as not valid.
				return false;
			}
		}

		#endregion
	}
}
