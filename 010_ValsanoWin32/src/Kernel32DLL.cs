/*
 * Declarations from kernel32 for looking up and loading modules, the current thread id and reading
 * INI values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Valsano.Win32 {

	#region Kernel32DLL
	/// <summary>
	/// kernel32.dll の宣言
	/// </summary>
	public static class Kernel32DLL {
		private const string DLL = "kernel32.dll";

		/// <summary>
		/// プロセスに読み込み済みのモジュールのハンドル。読み込まれていなければ IntPtr.Zero
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr GetModuleHandle(string lpModuleName);

		/// <summary>
		/// DLL を読み込んでハンドルを返す。失敗すると IntPtr.Zero
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr LoadLibrary(string lpFileName);

		/// <summary>
		/// Returns the id of the calling native thread, which is not the managed thread id.
		/// </summary>
		[DllImport(DLL)]
		public static extern uint GetCurrentThreadId();

		/// <summary>
		/// INI ファイルから文字列を読む。戻り値はバッファに入れた文字数
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto)]
		public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault,
			StringBuilder lpReturnedString, uint nSize, string lpFileName);
	}
	#endregion
}
