/*
 * Win32 keyboard and mouse-wheel message numbers kept as const ints so that switch statements can
 * match them.
 */
using System;

namespace Valsano.Win32 {

	#region WindowMessages
	/// <summary>
	/// ウィンドウメッセージ番号（case ラベルに使えるよう const）
	/// </summary>
	public static class WindowMessages {
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_KEYUP = 0x0101;
		public const int WM_MOUSEWHEEL = 0x020A;
	}
	#endregion
}
