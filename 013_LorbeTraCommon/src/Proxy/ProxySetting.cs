using LorbeTra.Common.Proxy;
using System.Windows.Forms;
using LorbeTra.Common.Process;

namespace LorbeTra.Common.Proxy
{
	/// <summary>
	/// プロキシ情報を保持するインターフェースです。（OS System.Net.WebProxy互換の構成）
	/// </summary>
	public interface IProxy
	{
		#region プロパティ

		/// <summary>
		/// プロキシタイプ
		/// </summary>
		ProxyType Type { get; }


		/// <summary>
		/// プロキシアドレス
		/// </summary>
		string Address { get; }


		/// <summary>
		/// プロキシポート番号
		/// </summary>
		string Port { get; }


		/// <summary>
		/// プロキシログインユーザ名
		/// </summary>
		string UserName { get; }


		/// <summary>
		/// プロキシログインパスワード
		/// </summary>
		string Password { get; }

		#endregion プロパティ


		#region メソッド

		/// <summary>
		/// 設定を読み込みます。
		/// </summary>
		/// 
		void Load();


		/// <summary>
		/// プロキシ設定をシステムの規定プロキシに設定します。
		/// </summary>
		/// 
		void SetDefaultWebProxy();

		#endregion メソッド
	}

	/// <summary>
	/// プロキシタイプ
	/// </summary>
	public enum ProxyType : int
	{
		/// <summary>
		/// The numeric values differ from the native HttpProxyType codes, which use 1 and 2; see
		/// UserSettingProxy.
		/// </summary>
		System = 0,
		Manual = 1,
	}
}
