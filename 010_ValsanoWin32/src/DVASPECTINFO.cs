/*
 * A size field followed by flags, laid out sequentially to match the native structure that is
 * passed by pointer to OLE drawing calls.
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

	#region DVASPECTINFO
	/// <summary>
	/// IViewObject::Draw などに渡す描画の補足情報。ポインタで渡り、null も許されるためクラス
	/// </summary>
	[ComVisible(false)]
	[StructLayout(LayoutKind.Sequential)]
	public class DVASPECTINFO {
		/// <summary>
		/// Two ints make 8 bytes; native code reads this field to check the structure size.
		/// </summary>
		public int cb = Marshal.SizeOf(typeof(DVASPECTINFO));
		/// <summary>DVASPECTINFOFLAG_CANOPTIMIZE = 1</summary>
		public int dwFlags;
	}
	#endregion
}
