/*
 * Runs a Windows Forms message loop with visual styles, showing the proxy setting form.
 */
using System;
using System.Windows.Forms;

namespace App
{
	internal static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			Application.Run( new ProxySetting.HttpFtpProxySettingForm() );
		}
	}
}
