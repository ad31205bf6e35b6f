/*
 * Declares the P/Invoke entry points of UserSetting.dll used by UserSetting. Every import marshals
 * text as ANSI with best-fit mapping off and unmappable characters raising an exception, so a
 * string that cannot be represented in the system code page fails the call instead of being
 * silently altered. Getters for text take a StringBuilder buffer and return an int; setters take a
 * single value; the two validation functions take a full proxy description.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace LorbeTra.Common.Library
{
	/// <summary>
	/// UserSetting.dllへのインターフェース
	/// </summary>
	static class UserSettingDLL
	{
		/// <summary>
		/// A relative path built from DllStatic.DLL_PATH; where it resolves depends on the
		/// process's library search, not on this class.
		/// </summary>
		const string DLL_NAME = DllStatic.DLL_PATH + "UserSetting.dll";

		/// <summary>
		/// Must be called before any getter or setter; UserSetting ensures this from its static
		/// constructor.
		/// </summary>
		[DllImport( DLL_NAME, CharSet=CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		internal static extern void SetPath( [MarshalAs(UnmanagedType.LPStr)] string common, [MarshalAs(UnmanagedType.LPStr)] string user );

		// StringBuilderに文字列が入ってくることを期待する
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		internal static extern int GetProtectID( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		internal static extern void SetProtectID( [MarshalAs(UnmanagedType.LPStr)] string data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		internal static extern int GetSupportID( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		internal static extern void SetSupportID( [MarshalAs(UnmanagedType.LPStr)] string data );
		/// <summary>
		/// Members marked public are still limited to the assembly, because the class itself has no
		/// access modifier and is therefore internal.
		/// </summary>
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetHttpProxyType();
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetHttpProxyHost( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int  GetHttpProxyPort();
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetHttpProxyUsername( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetHttpProxyPassword( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetHttpProxyType( int value );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetHttpProxyHost( [MarshalAs(UnmanagedType.LPStr)] string data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetHttpProxyPort( int value );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetHttpProxyUsername( [MarshalAs(UnmanagedType.LPStr)] string data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetHttpProxyPassword( [MarshalAs(UnmanagedType.LPStr)] string data );
		/// <summary>
		/// With no MarshalAs, a bool return is marshalled as a 4-byte Win32 BOOL, so any non-zero
		/// native value reads as true.
		/// </summary>
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern bool GetFtpProxyUsed();
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetFtpProxyType();
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetFtpProxyHost( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetFtpProxyPort();
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetFtpProxyUsername( StringBuilder data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetFtpProxyPassword( StringBuilder data );
		/// <summary>
		/// The bool argument is likewise sent as a 4-byte BOOL, 1 for true and 0 for false.
		/// </summary>
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyUsed( bool value );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyType( int value );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyHost( [MarshalAs(UnmanagedType.LPStr)] string data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyPort( int value );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyUsername( [MarshalAs(UnmanagedType.LPStr)] string data );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void SetFtpProxyPassword( [MarshalAs(UnmanagedType.LPStr)] string data );
		/// <summary>
		/// The three strings are sent as ANSI pointers; a null string is passed as a null pointer.
		/// </summary>
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern int GetValidFTPProxyType( bool useproxy, [MarshalAs(UnmanagedType.LPStr)] string host, int port, [MarshalAs(UnmanagedType.LPStr)] string username, [MarshalAs(UnmanagedType.LPStr)] string password );
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern bool IsValidHTTPProxy( bool useproxy, [MarshalAs(UnmanagedType.LPStr)] string host, int port, [MarshalAs(UnmanagedType.LPStr)] string username, [MarshalAs(UnmanagedType.LPStr)] string password );
		/// <summary>
		/// Has no return value; UserSetting.ReleaseProxy turns success or an exception into true or
		/// false.
		/// </summary>
		[DllImport( DLL_NAME, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true )]
		public static extern void ReleaseProxy();
	}
}
