/*
 * Flag values combined with bitwise OR. For example, READWRITE | SHARE_EXCLUSIVE | CREATE gives
 * 0x1012; DIRECT is 0 and adds nothing.
 */
using System;
using System.Diagnostics.Contracts;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Valsano.Win32 {
	using ComTypes = System.Runtime.InteropServices.ComTypes;

	#region STGM
	/// <summary>
	/// 構造化ストレージを開く・作るときのモード。アクセス、共有、作成の各グループを組み合わせる
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum STGM {
		DIRECT = 0x00000000,
		READWRITE = 0x00000002,
		SHARE_EXCLUSIVE = 0x00000010,
		CREATE = 0x00001000,
	}
	#endregion
}
