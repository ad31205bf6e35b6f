/*
 * An IProxy whose values are given once in the constructor rather than read from a store, so a
 * proxy entered for checking can be turned into a WebProxy through the inherited
 * SetDefaultWebProxy.
 */
using LorbeTra.Common.Proxy;

namespace LorbeTra.Common.Proxy
{
	public class ProxyValidation : BaseProxy
	{

		#region メンバ変数　と　プロパティ

		/// <summary>
		/// プロキシタイプ
		/// </summary>
		public override ProxyType Type { get; set; }


		/// <summary>
		/// プロキシアドレス
		/// </summary>
		public override string Address { get; set; }


		/// <summary>
		/// プロキシポート番号
		/// </summary>
		public override string Port { get; set; }


		/// <summary>
		/// プロキシログインユーザ名
		/// </summary>
		public override string UserName { get; set; }


		/// <summary>
		/// プロキシログインパスワード
		/// </summary>
		public override string Password { get; set; }

		#endregion メンバ変数　と　プロパティ

		#region メソッド

		/// <summary>
		/// テストのため
		/// </summary>
		/// 
		public override void Load()
		{
		}


		/// <summary>
		/// Only userproxy 1 gives Manual; any other number gives System. Port 8080 becomes the
		/// string "8080".
		/// </summary>
		public ProxyValidation( int userproxy, string host, int port, string username, string password )
		{
			this.Type = ( userproxy == 1 ) ? ProxyType.Manual : ProxyType.System;
			this.Address = host;
			this.Port = port.ToString();
			this.UserName = username;
			this.Password = password;
		}

		#endregion メソッド
	}
}
