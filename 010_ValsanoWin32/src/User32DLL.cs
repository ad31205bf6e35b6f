/*
 * Declares P/Invoke entry points into user32.dll for window messages, window placement and state,
 * window enumeration, scroll bar data, device contexts, icons, the clipboard and system
 * parameters, together with the constants, enums and callback types they take. Every member is
 * static and keeps no state. The only managed logic is ModifierKeys, which polls GetKeyState for
 * Shift, Ctrl and Alt. A DC from GetDC goes back through ReleaseDC, and OpenClipboard is paired
 * with CloseClipboard, as the Win32 API requires.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Valsano.Win32 {

	#region User32DLL
	/// <summary>
	/// user32.dll の宣言
	/// </summary>
	public static class User32DLL {
		/// <summary>
		/// Library name used by every DllImport in this class.
		/// </summary>
		private const string DLL = "user32.dll";

		#region 定数
		/// <summary>EM_GETCHARFORMAT (WM_USER + 58)</summary>
		public const uint EM_GETCHARFORMAT = 0x0400 + 58;
		/// <summary>EM_SETCHARFORMAT (WM_USER + 68)</summary>
		public const uint EM_SETCHARFORMAT = 0x0400 + 68;
		/// <summary>既定のアプリケーションアイコンのリソース ID</summary>
		public const int IDI_APPLICATION = 32512;

		/// <summary>
		/// ShowWindow の表示方法
		/// </summary>
		public enum SW : int {
			/// <summary>
			/// Passed as a plain int to the ShowWindow(IntPtr, int) overload; 5 shows the window at
			/// its current size and position.
			/// </summary>
			SW_SHOW = 5,
		}

		/// <summary>
		/// ShowWindow の表示方法（最小化・復元）
		/// </summary>
		public enum WindowHideSHOW : int {
			/// <summary>
			/// Used with the enum-typed ShowWindow overload, which marshals the value as a 32-bit
			/// int because the enum's base type is int.
			/// </summary>
			SW_MINIMIZE = 6,
			SW_RESTORE = 9,
		}

		/// <summary>
		/// SetWindowPos のフラグ（組み合わせて uint で渡す）
		/// </summary>
		public static class SWP {
			/// <summary>
			/// Bits are ORed into SetWindowPos's uFlags; NOSIZE | NOMOVE (0x0003) keeps the current
			/// size and position, so only the z-order changes.
			/// </summary>
			public const uint NOSIZE = 0x0001;
			public const uint NOMOVE = 0x0002;
		}
		#endregion

		#region 構造体・デリゲート
		/// <summary>
		/// スクロールバー情報（GetScrollInfo が書き戻すためクラス）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SCROLLINFO {
			/// <summary>
			/// Set to the managed layout size, seven ints or 28 bytes. The API reads cbSize to know
			/// how much of the structure it may fill.
			/// </summary>
			public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
			/// <summary>
			/// fMask selects which of the following fields GetScrollInfo fills; fields not named in
			/// the mask keep their previous values.
			/// </summary>
			public int fMask;
			public int nMin;
			public int nMax;
			public int nPage;
			public int nPos;
			public int nTrackPos;
		}

		/// <summary>EnumThreadWindows のコールバック。false で列挙を止める</summary>
		public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

		/// <summary>EnumWindows のコールバック。false で列挙を止める</summary>
		public delegate bool EnumWindowsDelegate(IntPtr hWnd, IntPtr lParam);
		#endregion

		#region メッセージ
		/// <summary>
		/// The three SendMessage overloads differ only in how wParam and lParam are typed. An int
		/// lParam suits numeric arguments, while an IntPtr lParam carries pointers such as a buffer
		/// for EM_GETCHARFORMAT.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

		[DllImport(DLL, CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, IntPtr lParam);

		/// <summary>
		/// A uint wParam lets callers pass flag values above int.MaxValue without a cast.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, uint wParam, IntPtr lParam);

		/// <summary>
		/// Queues the message and returns at once, unlike SendMessage, which waits for the window
		/// procedure; false means the message could not be queued.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
		#endregion

		#region ウィンドウ
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ShowWindow(IntPtr hWnd, WindowHideSHOW nCmdShow);

		/// <summary>
		/// Flags from SWP control which of X, Y, cx and cy take effect; with NOSIZE, cx and cy are
		/// ignored.
		/// </summary>
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport(DLL)]
		public static extern IntPtr GetForegroundWindow();

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsWindowEnabled(IntPtr hWnd);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);

		/// <summary>
		/// The delegate passed as a callback must stay referenced until the call returns, or the
		/// garbage collector may collect it while native code still calls it.
		/// </summary>
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumWindows(EnumWindowsDelegate lpEnumFunc, IntPtr lParam);

		/// <summary>
		/// ウィンドウを作ったスレッドの ID を返し、プロセス ID を lpdwProcessId に返す
		/// </summary>
		[DllImport(DLL)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

		/// <summary>
		/// HandleRef keeps the owning managed object alive during the call. SCROLLINFO is a class,
		/// so it is passed by reference, and [In, Out] copies the filled fields back.
		/// </summary>
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetScrollInfo(HandleRef hWnd, int fnBar, [In, Out] SCROLLINFO lpsi);
		#endregion

		#region DC・アイコン
		/// <summary>
		/// A DC from GetDC must be returned with ReleaseDC using the same hWnd; IntPtr.Zero selects
		/// the screen DC.
		/// </summary>
		[DllImport(DLL)]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport(DLL)]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Only the ANSI entry point is bound. lpIconName is an IntPtr, so a resource ID such as
		/// IDI_APPLICATION can be passed as an integer instead of a string.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Ansi, EntryPoint = "LoadIconA")]
		public static extern IntPtr LoadIconA(IntPtr hInstance, IntPtr lpIconName);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DestroyIcon(IntPtr hIcon);
		#endregion

		#region クリップボード
		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool OpenClipboard(IntPtr hWndNewOwner);

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EmptyClipboard();

		/// <summary>
		/// クリップボードを閉じる。失敗すると 0
		/// </summary>
		[DllImport(DLL)]
		public static extern int CloseClipboard();
		#endregion

		#region システム・キー
		/// <summary>
		/// pvParam is marshalled as a 4-byte BOOL by reference, so this overload fits only actions
		/// whose parameter is a single BOOL.
		/// </summary>
		[DllImport(DLL, CharSet = CharSet.Auto)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, [MarshalAs(UnmanagedType.Bool)] ref bool pvParam, uint fWinIni);

		/// <summary>
		/// Private; callers read key state through ModifierKeys.
		/// </summary>
		[DllImport(DLL)]
		private static extern short GetKeyState(int nVirtKey);

		/// <summary>
		/// いま押されている修飾キー（Shift・Ctrl・Alt）
		/// </summary>
		public static Keys ModifierKeys {
			// GetKeyState reports the key state as of the last message the thread retrieved, not
			// the live keyboard. For example, Ctrl and Shift held together give Keys.Control |
			// Keys.Shift.
			get {
				Keys keys = Keys.None;
				// 上位ビットが立っていれば押下中
				if (GetKeyState((int)Keys.ShiftKey) < 0) {
					// The low toggle bit, which tracks only the on/off state, does not affect the
					// sign test.
					keys |= Keys.Shift;
				}
				if (GetKeyState((int)Keys.ControlKey) < 0) {
					keys |= Keys.Control;
				}
				// Keys.Menu is the virtual key for Alt and maps to the Keys.Alt modifier flag.
				if (GetKeyState((int)Keys.Menu) < 0) {
					keys |= Keys.Alt;
				}
				return keys;
			}
		}
		#endregion
	}
	#endregion
}
