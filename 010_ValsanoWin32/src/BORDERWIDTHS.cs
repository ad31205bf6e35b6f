/*
 * Sequential layout of four ints, 16 bytes in the order left, top, right, bottom. Passing null for
 * a parameter of this type sends a NULL pointer.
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

	#region BORDERWIDTHS
	/// <summary>
	/// ツールバーなどのための枠の幅（ネイティブでは RECT と同じ並び）。ポインタで渡るためクラス
	/// </summary>
	[ComVisible(false)]
	[StructLayout(LayoutKind.Sequential)]
	public class BORDERWIDTHS {
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
	#endregion
}
