/*
 * Base implementation of IProxy with plain settable properties and an empty Load.
 * SetDefaultWebProxy calls Load on the instance, then builds a WebProxy from the address, port and
 * optional credentials and installs it as the process-wide default for WebRequest. Subclasses
 * override the properties to read from a store and Load to prepare that store.
 */
using System.Net;
using LorbeTra.Common.Proxy;
using System;
namespace LorbeTra.Common.Proxy
{
	public class BaseProxy : IProxy
	{
		#region プロパティ

		/// <summary>
		/// プロキシタイプ
		/// </summary>
		public virtual ProxyType Type { get; set; }


		/// <summary>
		/// プロキシアドレス
		/// </summary>
		public virtual string Address { get; set; }


		/// <summary>
		/// プロキシポート番号
		/// </summary>
		public virtual string Port { get; set; }


		/// <summary>
		/// プロキシログインユーザ名
		/// </summary>
		public virtual string UserName { get; set; }


		/// <summary>
		/// プロキシログインパスワード
		/// </summary>
		public virtual string Password { get; set; }


		#endregion プロパティ

		#region メソッド

		/// <summary>
		/// 設定を読み込みます。
		/// </summary>
		/// 
		public virtual void Load()
		{
		}


		/// <summary>
		/// プロキシ設定をシステムの規定プロキシに設定します。
		/// </summary>
		/// 
		public void SetDefaultWebProxy()
		{
			// Passes this, so the null branch in CreateWebProxy is not taken from here; whatever
			// is returned, including null, becomes the new default.
			WebRequest.DefaultWebProxy = this.CreateWebProxy( this );
		}

		/// <summary>
		/// Load runs before any property is read, so overrides can refresh the backing data first.
		/// Any exception inside makes the method return null.
		/// </summary>
		private IWebProxy CreateWebProxy( IProxy proxy )
		{
			try
			{
				if ( proxy == null )
				{
					// プロキシ環境が無いとき
					return WebRequest.GetSystemWebProxy();
				}
				proxy.Load();
				IWebProxy result = null;
				if ( !string.IsNullOrEmpty( proxy.Address ) )
				{
					result = new WebProxy( proxy.Address + @":" + proxy.Port );
				}
				else
				{
					result = null;
				}
				if ( !string.IsNullOrEmpty( proxy.UserName ) )
				{
					result.Credentials = new NetworkCredential( proxy.UserName, proxy.Password );
				}
				return result;
			}
			catch ( Exception )
			{
				return null;
			}
		}

		#endregion メソッド
	}
}
