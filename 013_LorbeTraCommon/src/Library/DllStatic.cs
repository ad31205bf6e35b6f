using System;

namespace LorbeTra.Common.Library
{
	/// <summary> DLL定数 </summary>
	public static class DllStatic
	{
		/// <summary>
		/// Relative folder; with DllImport it resolves against the process's DLL search path.
		/// </summary>
		public const string DLL_PATH = @"Common Files\Bin\";

		/// <summary> ＡＤのパス </summary>
		public static string Path_AD_Lormedor { get; private set; } =
			string.Concat( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), @"\Lormedor\" );


		/// <summary> ローカル環境の [ApplicationData]\Lormedor\Common\ </summary>
		public static string Path_AD_Common { get; private set; } = string.Concat( Path_AD_Lormedor, @"Common\" );


		/// <summary> ローカル環境の [ApplicationData]\Lormedor\Common\Autoupdate\ のパス</summary>
		public static string Path_AD_Common_Au { get; private set; } = string.Concat( Path_AD_Common, @"Autoupdate\" );


		/// <summary> ダウンロードURL相対パス </summary>
		public static string Dir_DssWebIns { get; private set; } = @"DssWebIns\";


		/// <summary> アプリエリアパス </summary>
		public static string Dir_AppAreaIns { get; private set; } = @"AppAreaIns\";


		/// <summary> インストーラのパス </summary>
		public static string Dir_Installer { get; private set; } = @"Installer\";


		/// <summary> インストールメニューのパス </summary>
		public static string Dir_InstallMenu { get; private set; } = @"InstallMenu\";
	}
}
