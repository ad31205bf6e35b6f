/*
 * Declares a WCF service contract for reading and writing user settings (a protect ID, a support
 * ID, and HTTP and FTP proxy settings) and a public wrapper interface that offers the same
 * settings to callers. The contract splits every setting into a Get and a Set operation. The
 * wrapper keeps the two IDs as method pairs but folds each proxy setting into one property. Proxy
 * types travel over the contract as int but appear in the wrapper as HTTPProxySetType and
 * FTPProxySetType, so any implementation has to convert between the two.
 */
namespace Valsano.DekiSpart.x86
{
	using System.ServiceModel;
	using Valsano.DekiSpart.Collections;


	/// <summary>
	/// UserSetting 処理用サービスコントラクト
	/// </summary>
	[ServiceContract]
	internal interface IUserSettingService
	{
		[OperationContract]
		string GetProtectID();
		[OperationContract]
		void SetProtectID(string value);
		[OperationContract]
		string GetSupportID();
		[OperationContract]
		void SetSupportID(string value);
		/// <summary>
		/// The HTTP proxy type is a plain int on the contract; the wrapper's HttpProxyType property
		/// gives the same setting as HTTPProxySetType.
		/// </summary>
		[OperationContract]
		int GetHttpProxyType();
		[OperationContract]
		void SetHttpProxyType(int value);
		[OperationContract]
		string GetHttpProxyHost();
		[OperationContract]
		void SetHttpProxyHost(string value);
		[OperationContract]
		int GetHttpProxyPort();
		[OperationContract]
		void SetHttpProxyPort(int value);
		[OperationContract]
		string GetHttpProxyUsername();
		[OperationContract]
		void SetHttpProxyUsername(string value);
		[OperationContract]
		string GetHttpProxyPassword();
		[OperationContract]
		void SetHttpProxyPassword(string value);
		/// <summary>
		/// FTP has two separate flags, one for FTP use and one for its proxy, and each has its own
		/// getter and setter.
		/// </summary>
		[OperationContract]
		bool GetFtpUsed();
		[OperationContract]
		bool GetFtpProxyUsed();
		[OperationContract]
		void SetFtpUsed(bool value);
		[OperationContract]
		void SetFtpProxyUsed(bool value);
		[OperationContract]
		int GetFtpProxyType();
		[OperationContract]
		void SetFtpProxyType(int value);
		[OperationContract]
		string GetFtpProxyHost();
		[OperationContract]
		void SetFtpProxyHost(string value);
		[OperationContract]
		int GetFtpProxyPort();
		[OperationContract]
		void SetFtpProxyPort(int value);
		[OperationContract]
		string GetFtpProxyUsername();
		[OperationContract]
		void SetFtpProxyUsername(string value);
		[OperationContract]
		string GetFtpProxyPassword();
		[OperationContract]
		void SetFtpProxyPassword(string value);

		/// <summary>
		/// Both checks take every proxy value as an argument instead of reading the stored
		/// settings, so they can be given values that were never set.
		/// </summary>
		[OperationContract]
		int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password);
		[OperationContract]
		bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password);
		[OperationContract]
		void ReleaseProxy();
	}

	/// <summary>
	/// The proxy properties mirror the contract's Get/Set pairs one for one, except that the two
	/// proxy types are enums rather than int.
	/// </summary>
	public interface IUserSettingWrapper
	{
		string GetProtectID();
		void SetProtectID(string value);
		string GetSupportID();
		void SetSupportID(string value);
		/// <summary>
		/// HTTPプロキシ使用方法
		/// </summary>
		HTTPProxySetType HttpProxyType { get; set; }
		/// <summary>
		/// HTTPプロキシサーバ
		/// </summary>
		string HttpProxyHost { get; set; }
		/// <summary>
		/// HTTPプロキシポート
		/// </summary>
		int HttpProxyPort { get; set; }
		/// <summary>
		/// HTTPプロキシユーザ名
		/// </summary>
		string HttpProxyUsername { get; set; }
		/// <summary>
		/// HTTPプロキシパスワード
		/// </summary>
		string HttpProxyPassword { get; set; }
		/// <summary>
		/// FTP使用フラグ
		/// </summary>
		bool FtpUsed { get; set; }
		/// <summary>
		/// FTPプロキシ使用フラグ
		/// </summary>
		bool FtpProxyUsed { get; set; }
		/// <summary>
		/// FTPプロキシ使用方法
		/// </summary>
		FTPProxySetType FtpProxyType { get; set; }
		/// <summary>
		/// FTPプロキシサーバ
		/// </summary>
		string FtpProxyHost { get; set; }
		/// <summary>
		/// FTPプロキシポート
		/// </summary>
		int FtpProxyPort { get; set; }
		/// <summary>
		/// FTPプロキシユーザ名
		/// </summary>
		string FtpProxyUsername { get; set; }
		/// <summary>
		/// FTPプロキシパスワード
		/// </summary>
		string FtpProxyPassword { get; set; }

		/// <summary>
		/// These three keep the contract's exact signatures and have no property form.
		/// </summary>
		int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password);
		bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password);
		void ReleaseProxy();
	}
}
