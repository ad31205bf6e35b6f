/*
 * Supplies proxy settings read from the HTTP section of DownloadSetting.ini in the Common
 * Autoupdate folder. GetProxy returns null when the file is missing and otherwise one cached
 * ProxyImpl per instance. That object stores no values: each property read goes back to the file
 * through IniFIle.GetString, so edits to the file show up on the next read.
 */
using System.IO;
using LorbeTra.Common.Proxy;

namespace LorbeTra.Common.Proxy
{
	/// <summary>
	/// ダウンロードiniファイルの扱う定数。ダウンロードiniファイルのパスを保持する。
	/// </summary>
	internal class DownloadSettingProxy
	{
		#region 静的プロパティ(定数の使い方がわからないので。）

		/// <summary>
		/// ダウンロードiniファイルのパス
		/// </summary>
		static readonly string iniPath =
			LorbeTra.Common.Library.DllStatic.Path_AD_Common_Au + @"DownloadSetting.ini";

		/// <summary>
		/// ダウンロードiniファイルが存在するか。
		/// </summary>
		internal static bool Exists
		{ 
			// Checked on every access, so the answer can change while the program runs.
			get
			{
				return File.Exists( iniPath );
			}
		}

		#endregion 静的プロパティ(定数の使い方がわからないので。）

		#region メンバ変数
		/// <summary>
		/// キャッシュの様なもの
		/// </summary>
		private ProxyImpl cache;
		#endregion メンバ変数

		#region プロキシ取得

		/// <summary>
		/// DownloadSetting.iniに記載されたプロキシ設定イメージを返します。
		/// </summary>
		public IProxy GetProxy()
		{
			// Existence is checked before the cache, so a cached object is hidden again once the
			// file is deleted.
			if ( !Exists )
			{
				return null;
			}
			return cache ?? ( cache = new ProxyImpl() );
		}

		/// <summary>
		/// プロキシ実装
		/// </summary>
		internal class ProxyImpl : BaseProxy
		{

			#region プロパティ

			/// <summary>
			/// プロキシのタイプ
			/// </summary>
			public override ProxyType Type
			{
				get
				{
					// Only the exact string "1" means manual; an empty, missing or other value
					// falls back to System.
					if ( DownloadSettingProxy.GetValue( "ProxyUsed" ) == "1" )
					{
						return ProxyType.Manual;
					}
					return ProxyType.System;
				}
			}


			/// <summary>
			/// プロキシのアドレス
			/// </summary>
			public override string Address
			{
				get
				{
					return DownloadSettingProxy.GetValue( "ProxyServer" );
				}
			}


			/// <summary>
			/// プロキシのポート番号
			/// </summary>
			public override string Port
			{
				get
				{
					return DownloadSettingProxy.GetValue( "ProxyPort" );
				}
			}


			/// <summary>
			/// ユーザIDです。
			/// </summary>
			public override string UserName
			{
				get
				{
					return DownloadSettingProxy.GetValue( "ProxyUsername" );
				}
			}


			/// <summary>
			/// パスワード
			/// </summary>
			public override string Password
			{
				get
				{
					return DownloadSettingProxy.GetValue( "ProxyPassword" );
				}
			}

			#endregion プロパティ


			#region メソッド

			/// <summary>
			/// Does nothing because every property already reads the file directly.
			/// </summary>
			public override void Load()
			{
				return;
			}

			#endregion メソッド
		}

		#endregion プロキシ取得


		#region INI Getter / Setter

		/// <summary>
		/// INIの HTTP セクションから文字列を獲得します。
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns>キーに対応する文字列を返します。</returns>
		private static string GetValue( string keyName )
		{
			// The default is null, which makes a missing key or section read as an empty string;
			// values are limited by the 1024-character buffer.
			return LorbeTra.Common.IniFIle.GetString( iniPath, "HTTP", keyName, null, 1024 );
		}

		#endregion INI Getter / Setter
	}
}
