/*
 * Connects IProxy to the user setting file through the UserSetting facade. WriteProxySetting
 * copies an IProxy's HTTP proxy values into the library, and GetProxy returns a cached ProxyImpl
 * whose getters read those values back live. Both sides share one type mapping, 1 for system and 2
 * for manual, so a value written and read again keeps its type.
 */
using System;
using System.IO;
using LorbeTra.Common.Library;

namespace LorbeTra.Common.Proxy
{
	/// <summary>
	/// ユーザ設定ファイルの扱う定数。ユーザ設定ファイルのパスを保持する。
	/// </summary>
	/// 
	/// INIファイルみたいなファイル。
	public class UserSettingProxy
	{
		#region 静的プロパティ
		/// <summary>
		/// ポート番号が妥当ではない場合に返すポート番号
		/// </summary>
		static readonly int DefaultPort = 80;
		/// <summary>
		/// ユーザ設定ファイルへのパス
		/// </summary>
		static readonly string settingFilePath = DllStatic.Path_AD_Common + "UserSetting.dat";

		/// <summary>
		/// The file path is fixed when the class is first used, but existence is checked on every
		/// access.
		/// </summary>
		internal static bool Exists { get { return File.Exists( settingFilePath ); } }

		#endregion 静的プロパティ

		#region メンバ変数
		/// <summary>
		/// キャッシュの様なもの
		/// </summary>
		private ProxyImpl cache;
		#endregion メンバ変数

		#region プロキシ

		/// <summary>
		/// プロキシ設定を書き込みます。
		/// <param name="proxy">プロキシ情報を持つインターフェース</param>
		/// </summary>
		public void WriteProxySetting( IProxy proxy )
		{
			try
			{
				if ( proxy == null )
				{
					return;
				}
				// System is stored as 1 and Manual as 2; ProxyImpl.Type maps 2 back to Manual and
				// anything else to System.
				if ( proxy.Type == ProxyType.System )
				{
					UserSetting.HttpProxyType = 1;
				}
				else
				{
					UserSetting.HttpProxyType = 2;
				}
				UserSetting.HttpProxyHost = proxy.Address;
				int value;
				// A port that does not parse falls back to DefaultPort: "8080" stores 8080, while
				// "" or "abc" stores 80.
				if ( int.TryParse( proxy.Port, out value ) )
				{
					UserSetting.HttpProxyPort = value;
				}
				else
				{
					UserSetting.HttpProxyPort = DefaultPort;
				}
				// Any exception in this block, such as a failed native call, is swallowed, so the
				// settings may be only partly written.
				UserSetting.HttpProxyUsername = proxy.UserName;
				UserSetting.HttpProxyPassword = proxy.Password;
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// ユーザ設定ファイル(一般的にiniファイルだが、このメソッドはiniファイルから値を取得せずにdll経由でデータを取得します。）から情報を取得します。
		/// </summary>
		public IProxy GetProxy()
		{
			if ( !Exists )
			{
				return null;
			}
			// As in DownloadSettingProxy, existence is checked before the cache, so null is
			// returned again once the file is gone.
			return cache ?? ( cache = new UserSettingProxy.ProxyImpl() );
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
					// Each read goes through the library, so the type always matches the value
					// stored last.
					if ( UserSetting.HttpProxyType == 2 )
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
				get => UserSetting.HttpProxyHost;
			}

			/// <summary>
			/// プロキシのポート番号
			/// </summary>
			public override string Port
			{
				// Always yields a number string, so BaseProxy's address-and-port join never gets
				// an empty port from here.
				get => ( UserSetting.HttpProxyPort ).ToString();
			}


			/// <summary>
			/// ユーザIDです。
			/// </summary>
			public override string UserName
			{
				get => UserSetting.HttpProxyUsername;
			}


			/// <summary>
			/// パスワード
			/// </summary>
			public override string Password
			{
				get => UserSetting.HttpProxyPassword;
			}


			#endregion プロパティ

			#region メソッド

			public override void Load()
			{
				// SetDefaultWebProxy calls this before reading the properties; the result of
				// ReleaseProxy is ignored.
				Library.UserSetting.ReleaseProxy();
			}

			#endregion メソッド
		}

		#endregion プロキシ
	}
}
