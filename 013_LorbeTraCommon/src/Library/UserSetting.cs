/*
 * A static facade over the native UserSetting library. Each property get or set is a direct call
 * into UserSettingDLL, so values are never cached here and every read reflects what the library
 * holds at that moment. String values come back through getGeneric, which sizes a buffer with one
 * call and fills it with a second. The static constructor hands the library its storage paths
 * before any other member can run.
 */
using System.Text;

namespace LorbeTra.Common.Library
{
	/// <summary>
	/// ユーザ設定ストリング保持クラス
	/// </summary>
	public static class UserSetting
	{
		/// <summary>
		/// The runtime runs this before the first access to any member, so SetPath reaches the
		/// library before every Get or Set call; the same Common folder is passed for both
		/// arguments.
		/// </summary>
		static UserSetting()
		{
			UserSettingDLL.SetPath( DllStatic.Path_AD_Common, DllStatic.Path_AD_Common );
		}

		/// <summary>
		/// ユーザIDとサポートIDを連結した文字列
		/// </summary>
		public static string UserSupportID
		{
			// Both IDs are read from the library twice per call, once for the check and once for
			// the join. Example: UserID "abc" and SupportID "123" give "abc-123"; if either is "",
			// the result is "".
			get
			{
				if ( UserID == "" || SupportID == "" )
				{
					return "";
				}
				return UserID + "-" + SupportID;
			}
		}

		/// <summary>
		/// SupportIDマスク用
		/// </summary>
		public static string UserSupportID_Masked
		{
			// Uses the same empty check as UserSupportID but replaces the support ID with a fixed
			// mask, so "abc" with any non-empty support ID gives "abc-*****".
			get
			{
				if ( UserID == "" || SupportID == "" )
				{
					return "";
				}
				return UserID + "-*****";
			}
		}

		/// <summary>
		/// ユーザID
		/// </summary>
		public static string UserID
		{
			get { return getGeneric( UserSettingDLL.GetProtectID ); }
			set { UserSettingDLL.SetProtectID( value ); }
		}

		/// <summary>
		/// サポートID
		/// </summary>
		public static string SupportID
		{
			get { return getGeneric( UserSettingDLL.GetSupportID ); }
			set { UserSettingDLL.SetSupportID( value ); }
		}

		/// <summary>
		/// HTTP プロキシ サーバー タイプを取得/設定します。
		/// </summary>
		public static int HttpProxyType
		{
			// The number is passed through unchanged; UserSettingProxy reads 2 as manual and
			// anything else as system.
			get { return UserSettingDLL.GetHttpProxyType(); }
			set { UserSettingDLL.SetHttpProxyType( value ); }
		}

		/// <summary>
		/// HTTP プロキシサーバーホスト名を取得/設定します。
		/// </summary>
		public static string HttpProxyHost
		{
			get { return getGeneric ( UserSettingDLL.GetHttpProxyHost ); }
			set { UserSettingDLL.SetHttpProxyHost( value ); }
		}

		/// <summary>
		/// HTTP プロキシサーバーポートを取得/設定します。
		/// </summary>
		public static int HttpProxyPort
		{
			get {  return UserSettingDLL.GetHttpProxyPort(); }
			set { UserSettingDLL.SetHttpProxyPort( value ); }
		}

		/// <summary>
		/// HTTP プロキシサーバーアカウント IDを取得/設定します。
		/// </summary>
		public static string HttpProxyUsername
		{
			get { return getGeneric( UserSettingDLL.GetHttpProxyUsername ); }
			set { UserSettingDLL.SetHttpProxyUsername( value ); }
		}

		/// <summary>
		/// HTTP プロキシサーバーパスワードを取得/設定します。
		/// </summary>
		public static string HttpProxyPassword
		{
			get { return getGeneric( UserSettingDLL.GetHttpProxyPassword ); }
			set { UserSettingDLL.SetHttpProxyPassword( value ); }
		}

		/// <summary>
		/// FTP プロキシが使われているかを取得/設定します。
		/// </summary>
		public static bool FtpProxyUsed
		{
			get { return UserSettingDLL.GetFtpProxyUsed(); }
			set { UserSettingDLL.SetFtpProxyUsed( value ); }
		}

		/// <summary>
		/// FTP プロキシ サーバー タイプを取得/設定します。
		/// </summary>
		public static int FtpProxyType
		{
			get { return UserSettingDLL.GetFtpProxyType(); }
			set { UserSettingDLL.SetFtpProxyType( value ); }
		}

		/// <summary>
		/// FTP プロキシ サーバー ホスト名を取得/設定します。
		/// </summary>
		public static string FtpProxyHost
		{
			get { return getGeneric( UserSettingDLL.GetFtpProxyHost ); }
			set { UserSettingDLL.SetFtpProxyHost( value ); }
		}

		/// <summary>
		/// FTP プロキシ サーバー ポートを取得/設定します。
		/// </summary>
		public static int FtpProxyPort
		{
			get { return UserSettingDLL.GetFtpProxyPort(); }
			set { UserSettingDLL.SetFtpProxyPort( value ); }
		}

		/// <summary>
		/// FTP プロキシ サーバー アカウントIDを取得/設定します。
		/// </summary>
		public static string FtpProxyUsername
		{
			get { return getGeneric( UserSettingDLL.GetFtpProxyUsername ); }
			set { UserSettingDLL.SetFtpProxyUsername( value ); }
		}

		/// <summary>
		/// FTP プロキシ サーバー アカウントパスワードを取得/設定します。
		/// </summary>
		public static string FtpProxyPassword
		{
			get { return getGeneric( UserSettingDLL.GetFtpProxyPassword ); }
			set { UserSettingDLL.SetFtpProxyPassword( value ); }
		}

		/// <summary>
		/// Thin pass-through to the library; the checking is done natively on the given values, not
		/// on the stored settings.
		/// </summary>
		public static int GetValidFTPProxyType( bool useproxy, string host, int port, string username, string password )
		{
			return UserSettingDLL.GetValidFTPProxyType( useproxy, host, port, username, password );
		}

		public static bool IsValidHTTPProxy( bool useproxy, string host, int port, string username, string password )
		{
			return UserSettingDLL.IsValidHTTPProxy( useproxy, host, port, username, password );
		}

		/// <summary>
		/// Any exception from the native call, including a load failure of the library, is
		/// swallowed and reported as false.
		/// </summary>
		public static bool ReleaseProxy()
		{
			try
			{
				UserSettingDLL.ReleaseProxy();
				return true;
			}
			catch
			{
				return false;
			}
		}

		// DLLから帰ってきた文字列を手軽にstringにする
		delegate int getAnsiStringFunction( StringBuilder value );

		/// <summary>
		/// The first call passes a null buffer and its return value becomes the buffer capacity;
		/// the second call fills that buffer. The two calls are not atomic, so the delegate must be
		/// safe to call twice in a row.
		/// </summary>
		static string getGeneric( getAnsiStringFunction call )
		{
			StringBuilder buf = new StringBuilder( call( null ) );
			call( buf );
			return buf.ToString();
		}
	}
}
