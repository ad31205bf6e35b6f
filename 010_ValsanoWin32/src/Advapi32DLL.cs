/*
 * P/Invoke declarations for the advapi32 registry functions, with overloads that choose how each
 * data buffer is marshalled. Callers open or create a key, query, set or enumerate values on it,
 * and check each int result against 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Valsano.Win32 {

	#region Advapi32DLL
	/// <summary>
	/// advapi32.dll のレジストリ関数の宣言。戻り値は Win32 エラーコード（0 が成功）
	/// </summary>
	public static class Advapi32DLL {
		private const string DLL = "advapi32.dll";

		/// <summary>
		/// セキュリティ属性（ネイティブの SECURITY_ATTRIBUTES）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SECURITY_ATTRIBUTES {
			/// <summary>
			/// The size is taken from the managed layout, so it matches the size the marshaller
			/// passes to native code.
			/// </summary>
			public int nLength = Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES));
			public IntPtr lpSecurityDescriptor;
			public int bInheritHandle;
		}

		/// <summary>
		/// The key opened in hkResult must be closed by the caller; no close function is declared
		/// here.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegOpenKeyEx(IntPtr hKey, string lpSubKey, int ulOptions, int samDesired, out IntPtr hkResult);

		/// <summary>
		/// lpdwDisposition receives whether the key was created or an existing key was opened.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegCreateKeyEx(IntPtr hKey, string lpSubKey, int Reserved, string lpClass, int dwOptions,
			int samDesired, SECURITY_ATTRIBUTES lpSecurityAttributes, ref IntPtr phkResult, ref int lpdwDisposition);

		#region RegQueryValueEx
		/// <summary>
		/// Raw bytes of any value type; lpcbData goes in as the buffer size and comes back as the
		/// byte count written.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType,
			[Out] byte[] lpData, ref int lpcbData);

		/// <summary>
		/// For 4-byte values read straight into an int; lpcbData should be 4.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType,
			ref int lpData, ref int lpcbData);

		/// <summary>
		/// 文字列値を読む。lpcbData はバイト数（UTF-16）
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType,
			[Out] StringBuilder lpData, ref int lpcbData);
		#endregion

		#region RegSetValueEx
		/// <summary>
		/// 値を書く。ANSI 版なので文字列データは ANSI コードページのバイト列で渡す
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Ansi, BestFitMapping = false)]
		public static extern int RegSetValueEx(IntPtr hKey, string lpValueName, int Reserved, RegistryValueKind dwType,
			byte[] lpData, int cbData);

		/// <summary>
		/// Writes a 4-byte value; pass 4 as cbData.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Ansi, BestFitMapping = false)]
		public static extern int RegSetValueEx(IntPtr hKey, string lpValueName, int Reserved, RegistryValueKind dwType,
			ref int lpData, int cbData);
		#endregion

		#region 列挙
		/// <summary>
		/// Arrays declared as int[] stand for optional out pointers: passing null sends NULL, and a
		/// one-element array receives the value.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegEnumValue(IntPtr hKey, int dwIndex, StringBuilder lpValueName, ref int lpcchValueName,
			IntPtr lpReserved, int[] lpType, byte[] lpData, int[] lpcbData);

		/// <summary>
		/// lpcchName goes in as the buffer capacity in characters and comes back as the name
		/// length. lpftLastWriteTime holds the FILETIME as one 64-bit value.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegEnumKeyEx(IntPtr hKey, int dwIndex, StringBuilder lpName, ref int lpcchName,
			int[] lpReserved, [Out] StringBuilder lpClass, int[] lpcchClass, long[] lpftLastWriteTime);

		/// <summary>
		/// Returns the counts of subkeys and values, which give the index range for RegEnumKeyEx
		/// and RegEnumValue.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode)]
		public static extern int RegQueryInfoKey(IntPtr hKey, [Out] StringBuilder lpClass, int[] lpcchClass,
			IntPtr lpReserved, ref int lpcSubKeys, int[] lpcbMaxSubKeyLen, int[] lpcbMaxClassLen, ref int lpcValues,
			int[] lpcbMaxValueNameLen, int[] lpcbMaxValueLen, int[] lpcbSecurityDescriptor, int[] lpftLastWriteTime);
		#endregion
	}
	#endregion
}
