/*
 * Loads two native libraries and declares their exported functions for P/Invoke. Each class's
 * static constructor runs before the first call to any of its extern methods. It looks for a
 * module of that name already in the process and, if there is none, loads it from the directory
 * that KsEnvironment.GetCommonFilesBinPath returns. The DllImport declarations name only the file,
 * so they bind to the module already loaded. The channel classes wrap both. PdfPrinterNative has
 * start, stop and printer-naming calls. UserSettingNative has getters and setters for the protect
 * and support IDs and the HTTP and FTP proxy settings, plus two proxy checks.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.DekiSpart;

namespace Native
{
	/// <summary>
	/// All members are static; touching any of them first runs the static constructor, which makes
	/// sure PDFPrinter.dll is in the process.
	/// </summary>
	internal class PdfPrinterNative
	{
		/// <summary>
		/// Set once by the static constructor and nonzero once that constructor has returned
		/// normally.
		/// </summary>
		private static IntPtr moduleHandle;

		[DllImport("PDFPrinter.dll", EntryPoint="StartPDFPrinterWithStdCall", CharSet=CharSet.Ansi)]
		public static extern void StartPDFPrinterWithStdCall();

		/// <summary>
		/// CharSet only affects string parameters, so it makes no difference on entry points like
		/// this one that take none.
		/// </summary>
		[DllImport("PDFPrinter.dll", EntryPoint="StopPDFPrinter", CharSet=CharSet.None)]
		public static extern void StopPDFPrinter();

		/// <summary>
		/// The name goes out as a null-terminated ANSI string copied from the builder; index is
		/// passed through as a plain int.
		/// </summary>
		[DllImport("PDFPrinter.dll", EntryPoint="TeachPrinterNameStdCall", CharSet=CharSet.Ansi)]
		public static extern void TeachPrinterNameStdCall(int index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

		/// <summary>
		/// AKind and the returned index are plain ints whose meaning is defined inside the DLL.
		/// </summary>
		[DllImport("PDFPrinter.dll", EntryPoint="GetPDFMakerIndex", CharSet=CharSet.None)]
		public static extern int GetPDFMakerIndex(int AKind);

		/// <summary>
		/// Runs once per application domain. GetModuleHandle comes first so an already loaded copy
		/// is reused, and LoadLibrary with a full path is only tried when that returns zero. If the
		/// exception escapes, the runtime wraps it in a TypeInitializationException, and every
		/// later use of this class throws again. A missing DLL therefore makes the class unusable
		/// for the rest of the process.
		/// </summary>
		static PdfPrinterNative()
		{
			moduleHandle = (IntPtr)0;
			string extfilepath = "";
			moduleHandle = Kernel32DLL.GetModuleHandle("PDFPrinter.dll");
			if (moduleHandle == IntPtr.Zero)
			{
				// The returned directory is joined to the file name by plain concatenation, so it
				// must already end with a path separator for the result to be a valid path.
				extfilepath = KsEnvironment.GetCommonFilesBinPath();
				moduleHandle = Kernel32DLL.LoadLibrary(extfilepath + "PDFPrinter.dll");
			}
			// Zero here means both lookups failed, so extfilepath then holds the directory that
			// was tried and the message names the full path.
			if (moduleHandle == IntPtr.Zero)
			{
				System.Exception ex = new System.Exception(extfilepath + "PDFPrinter.dllのロードに失敗しました");
				throw ex;
			}
		}
	}

	/// <summary>
	/// Same loading scheme as PdfPrinterNative, applied to UserSetting.dll, whose functions
	/// UserSettingChannel exposes as methods and properties.
	/// </summary>
	internal class UserSettingNative
	{
		private const string DllName = "UserSetting.dll";

		private static IntPtr moduleHandle;

		/// <summary>
		/// UserSettingChannel relies on a two-call contract for the string getters: called with
		/// null they return the length needed, and called with a builder of that capacity they fill
		/// it. Setters take their value as an ANSI string.
		/// </summary>
		[DllImport("UserSetting.dll", EntryPoint="GetProtectID", CharSet=CharSet.Ansi)]
		public static extern int GetProtectID([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetProtectID", CharSet=CharSet.Ansi)]
		public static extern void SetProtectID([MarshalAs(UnmanagedType.LPStr)] StringBuilder value);

		[DllImport("UserSetting.dll", EntryPoint="GetSupportID", CharSet=CharSet.Ansi)]
		public static extern int GetSupportID([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetSupportID", CharSet=CharSet.Ansi)]
		public static extern void SetSupportID([MarshalAs(UnmanagedType.LPStr)] StringBuilder value);

		/// <summary>
		/// The proxy type is returned as a raw int. UserSettingChannel casts it to HTTPProxySetType
		/// without checking it.
		/// </summary>
		[DllImport("UserSetting.dll", EntryPoint="GetHttpProxyType", CharSet=CharSet.Ansi)]
		public static extern int GetHttpProxyType();

		[DllImport("UserSetting.dll", EntryPoint="GetHttpProxyHost", CharSet=CharSet.Ansi)]
		public static extern int GetHttpProxyHost([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="GetHttpProxyPort", CharSet=CharSet.Ansi)]
		public static extern int GetHttpProxyPort();

		[DllImport("UserSetting.dll", EntryPoint="GetHttpProxyUsername", CharSet=CharSet.Ansi)]
		public static extern int GetHttpProxyUsername([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="GetHttpProxyPassword", CharSet=CharSet.Ansi)]
		public static extern int GetHttpProxyPassword([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetHttpProxyType", CharSet=CharSet.Ansi)]
		public static extern void SetHttpProxyType(int value);

		[DllImport("UserSetting.dll", EntryPoint="SetHttpProxyHost", CharSet=CharSet.Ansi)]
		public static extern void SetHttpProxyHost([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetHttpProxyPort", CharSet=CharSet.Ansi)]
		public static extern void SetHttpProxyPort(int value);

		[DllImport("UserSetting.dll", EntryPoint="SetHttpProxyUsername", CharSet=CharSet.Ansi)]
		public static extern void SetHttpProxyUsername([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetHttpProxyPassword", CharSet=CharSet.Ansi)]
		public static extern void SetHttpProxyPassword([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		/// <summary>
		/// A bool without MarshalAs is marshaled as a 4-byte Win32 BOOL, so any nonzero return
		/// reads as true. The bool parameters below are marshaled the same way.
		/// </summary>
		[DllImport("UserSetting.dll", EntryPoint="GetFtpUsed", CharSet=CharSet.Ansi)]
		public static extern bool GetFtpUsed();

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyUsed", CharSet=CharSet.Ansi)]
		public static extern bool GetFtpProxyUsed();

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyType", CharSet=CharSet.Ansi)]
		public static extern int GetFtpProxyType();

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyHost", CharSet=CharSet.Ansi)]
		public static extern int GetFtpProxyHost([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyPort", CharSet=CharSet.Ansi)]
		public static extern int GetFtpProxyPort();

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyUsername", CharSet=CharSet.Ansi)]
		public static extern int GetFtpProxyUsername([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="GetFtpProxyPassword", CharSet=CharSet.Ansi)]
		public static extern int GetFtpProxyPassword([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpUsed", CharSet=CharSet.Ansi)]
		public static extern void SetFtpUsed(bool value);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyUsed", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyUsed(bool value);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyType", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyType(int value);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyHost", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyHost([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyPort", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyPort(int value);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyUsername", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyUsername([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		[DllImport("UserSetting.dll", EntryPoint="SetFtpProxyPassword", CharSet=CharSet.Ansi)]
		public static extern void SetFtpProxyPassword([MarshalAs(UnmanagedType.LPStr)] StringBuilder data);

		/// <summary>
		/// Both validation entry points take the proxy values to check as arguments. The FTP one
		/// returns an int type code and the HTTP one a BOOL.
		/// </summary>
		[DllImport("UserSetting.dll", EntryPoint="GetValidFTPProxyType", CharSet=CharSet.Ansi)]
		public static extern int GetValidFTPProxyType(bool useproxy, [MarshalAs(UnmanagedType.LPStr)] StringBuilder host, int port, [MarshalAs(UnmanagedType.LPStr)] StringBuilder username, [MarshalAs(UnmanagedType.LPStr)] StringBuilder password);

		[DllImport("UserSetting.dll", EntryPoint="IsValidHTTPProxy", CharSet=CharSet.Ansi)]
		public static extern bool IsValidHTTPProxy(bool useproxy, [MarshalAs(UnmanagedType.LPStr)] StringBuilder host, int port, [MarshalAs(UnmanagedType.LPStr)] StringBuilder username, [MarshalAs(UnmanagedType.LPStr)] StringBuilder password);

		[DllImport("UserSetting.dll", EntryPoint="ReleaseProxy", CharSet=CharSet.Ansi)]
		public static extern void ReleaseProxy();

		/// <summary>
		/// Mirrors the PdfPrinterNative constructor for UserSetting.dll, and the same
		/// TypeInitializationException rule applies, so a failed load disables every setting
		/// accessor.
		/// </summary>
		static UserSettingNative()
		{
			moduleHandle = (IntPtr)0;
			string extfilepath = "";
			moduleHandle = Kernel32DLL.GetModuleHandle("UserSetting.dll");
			if (moduleHandle == IntPtr.Zero)
			{
				extfilepath = KsEnvironment.GetCommonFilesBinPath();
				moduleHandle = Kernel32DLL.LoadLibrary(extfilepath + "UserSetting.dll");
			}
			if (moduleHandle == IntPtr.Zero)
			{
				System.Exception ex = new System.Exception(extfilepath + "UserSetting.dllのロードに失敗しました");
				throw ex;
			}
		}
	}
}
