/*
 * Holds the process-wide choice of proxy settings and applies it. ProxySetting prefers
 * DownloadSetting.ini, falls back to the user setting file, and when neither file exists writes
 * the current user-setting values through UserSettingProxy; the result is cached in the singleton.
 * CallProxySetting runs the ProxySetting.exe dialog and, on a zero exit code, installs the chosen
 * proxy as the default web proxy.
 */
using LorbeTra.Common.Process;
using LorbeTra.Common.Proxy;
using System.Windows.Forms;

namespace LorbeTra.Common.Proxy
{
	public class ProxyManager
	{
		static ProxyManager instance;

		/// <summary>
		/// Set on the first ProxySetting call and then returned unchanged, even if the files change
		/// later.
		/// </summary>
		IProxy proxy;

		/// <summary>
		/// シングルトンです
		/// </summary>
		public static ProxyManager
			Instance
		{
			get
			{
				return instance ?? ( instance = new ProxyManager() );
			}
		}

		/// <summary>
		/// プロキシ設定メニューを呼び出します。Form起動時はコールを推奨します。
		/// </summary>
		/// 
		public static bool CallProxySetting()
		{
			string errormessage;
			// Execute returns 2 when the program file is missing and -1 on an exception, so only a
			// real exit code of 0 counts as success.
			if ( LorbeTra.Common.Process.ProcessUtils.Execute( Application.StartupPath + @"\ProxySetting.exe", out errormessage ) == 0 )
			{
				//プロキシ実装を取得
				ProxyManager.Instance.ProxySetting().SetDefaultWebProxy();
				return true;
			}
			return false;
		}

		/// <summary>
		/// ダウンロードiniファイルとユーザ設定ファイルのプロキシ実装を取得します。
		/// どちらのファイルも無ければユーザ設定ファイルに書き込みます。
		/// ダウンロードinifile            --> userSetting.dat --> 失敗
		/// </summary>
		public IProxy ProxySetting()
		{
			if ( proxy != null )
			{
				return proxy;
			}

			UserSettingProxy userSettingProxy = null;
			// DownloadSettingProxy.GetProxy checks existence again and can return null if the file
			// vanished in between.
			if ( DownloadSettingProxy.Exists )
			{
				var downloadSetting = new DownloadSettingProxy();
				proxy = downloadSetting.GetProxy();
			}
			else
			{
				userSettingProxy = new UserSettingProxy();
				proxy = userSettingProxy.GetProxy();
			}
			// Both files are checked anew; in this case the else branch above always ran, so
			// userSettingProxy is set.
			if ( !DownloadSettingProxy.Exists && !UserSettingProxy.Exists )
			{
				this.proxy = new UserSettingProxy.ProxyImpl();
				userSettingProxy.WriteProxySetting( this.proxy );
			}
			return this.proxy;
		}


		/// <summary>
		/// プロキシ設定ファイルが揃っていない場合に、ユーザ設定ファイルへプロキシ設定を書き込む。
		/// </summary>
		internal bool WriteProxySettingIfMissing()
		{
			// Returns false only when both files exist; otherwise it writes the cached proxy,
			// which WriteProxySetting ignores if it is still null.
			if ( DownloadSettingProxy.Exists && UserSettingProxy.Exists )
			{
				return false;
			}
			try
			{
				var userSettingProxy = new UserSettingProxy();
				userSettingProxy.WriteProxySetting( proxy );
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
