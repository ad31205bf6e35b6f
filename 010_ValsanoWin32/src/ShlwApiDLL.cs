using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Valsano.Win32 {

	#region ShlwApiDLL
	/// <summary>
	/// shlwapi.dll の宣言
	/// </summary>
	public static class ShlwApiDLL {
		private const string DLL = "shlwapi.dll";

		/// <summary>
		/// STRRET の大きさ（uType 4 バイト + 境界調整 + MAX_PATH の ANSI 文字列）より大きく取る
		/// </summary>
		private const int STRRET_BUFFER_SIZE = 520;

		/// <summary>
		/// STRRET を文字列にする。STRRET が持つ文字列のメモリはここで解放される
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Unicode, EntryPoint = "StrRetToBufW")]
		private static extern int StrRetToBuf(IntPtr pstr, IntPtr pidl, StringBuilder pszBuf, uint cchBuf);

		/// <summary>
		/// フォルダ内の項目の表示名
		/// </summary>
		/// <param name="folder">親フォルダ</param>
		/// <param name="pidl">folder からの相対 ID リスト</param>
		/// <param name="flags">名前の種類</param>
		/// <returns>表示名。取れなければ空文字列</returns>
		public static string GetDisplayName(Shell32DLL.IShellFolder folder, IntPtr pidl, Shell32DLL.SHGNO flags) {
			IntPtr strret = Marshal.AllocCoTaskMem(STRRET_BUFFER_SIZE);
			try {
				if (folder.GetDisplayNameOf(pidl, flags, strret) != 0) {
					return "";
				}
				StringBuilder sb = new StringBuilder(260);
				if (StrRetToBuf(strret, pidl, sb, (uint)sb.Capacity) != 0) {
					return "";
				}
				return sb.ToString();
			} finally {
				Marshal.FreeCoTaskMem(strret);
			}
		}
	}
	#endregion
}
