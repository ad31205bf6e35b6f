/*
 * Declarations from gdi32 for font description, device capability queries and freeing GDI objects,
 * plus a managed helper for packing colors.
 */
using System;
using System.Runtime.InteropServices;

namespace Valsano.Win32 {

	#region GDI32DLL
	/// <summary>
	/// gdi32.dll の宣言
	/// </summary>
	public class GDI32DLL {
		private const string DLL = "gdi32.dll";

		/// <summary>
		/// 論理フォント（ネイティブの LOGFONTW）
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public class LOGFONT {
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			/// <summary>
			/// Stored inline as 32 UTF-16 characters including the terminator, so at most 31
			/// characters of a face name are kept.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		/// <summary>
		/// デバイスの能力値を返す
		/// </summary>
		[DllImport(DLL)]
		public static extern int GetDeviceCaps(IntPtr hdc, ComHelper.DEVICECAPS nIndex);

		/// <summary>
		/// The native BOOL result is marshalled to bool.
		/// </summary>
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// COLORREF（0x00BBGGRR）を作る。RGB マクロと同じ
		/// </summary>
		public static int RGB(byte r, byte g, byte b) {
			// For example, r = 0x12, g = 0x34, b = 0x56 gives 0x563412.
			return r | (g << 8) | (b << 16);
		}
	}
	#endregion
}
