using System;

namespace Valsano.Win32 {

	#region Win32Api
	/// <summary>
	/// 入力処理で使うウィンドウメッセージ番号（case ラベルに使えるよう const）
	/// </summary>
	public static class Win32Api {
		public const int WM_CHAR = 0x0102;
		public const int WM_PASTE = 0x0302;
	}
	#endregion
}
