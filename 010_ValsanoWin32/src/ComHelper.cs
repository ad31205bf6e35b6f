using System;
using System.Runtime.InteropServices;

namespace Valsano.Win32 {

	#region ComHelper
	/// <summary>
	/// COM/OLE 呼び出しで使う HRESULT と構造体、判定ヘルパー
	/// </summary>
	public static class ComHelper {

		#region HRESULT
		/// <summary>
		/// COM の戻り値。負の値（最上位ビットが立つ）が失敗を表す
		/// </summary>
		public enum HRESULT : int {
			S_OK = 0,
		}
		#endregion

		#region DEVICECAPS
		/// <summary>
		/// GetDeviceCaps の取得項目
		/// </summary>
		public enum DEVICECAPS : int {
			/// <summary>横方向の論理インチあたりのピクセル数</summary>
			LOGPIXELSX = 88,
			/// <summary>縦方向の論理インチあたりのピクセル数</summary>
			LOGPIXELSY = 90,
		}
		#endregion

		#region 構造体
		/// <summary>
		/// 矩形（ネイティブの RECT）。値渡しでポインタとして渡り、[Out] で書き戻されるためクラス
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class RECT {
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT() {
			}

			public RECT(int left, int top, int right, int bottom) {
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		/// <summary>
		/// 大きさ（ネイティブの SIZE / SIZEL）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SIZE {
			public int cx;
			public int cy;
		}

		/// <summary>
		/// 座標（ネイティブの POINT / POINTL）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class POINT {
			public int x;
			public int y;
		}

		/// <summary>
		/// ウィンドウメッセージ（ネイティブの MSG）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class MSG {
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}

		/// <summary>
		/// 論理パレット（ネイティブの LOGPALETTE）。palPalEntry は PALETTEENTRY（4 バイト）の並び
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class LOGPALETTE {
			public short palVersion = 0x300;
			public short palNumEntries;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public int[] palPalEntry = new int[1];
		}
		#endregion

		#region 判定
		/// <summary>
		/// HRESULT が成功（0 以上）かどうか
		/// </summary>
		public static bool Succeeded(int hr) {
			return hr >= 0;
		}

		/// <summary>
		/// HRESULT が失敗（負）かどうか
		/// </summary>
		public static bool Failed(int hr) {
			return hr < 0;
		}
		#endregion
	}
	#endregion
}
