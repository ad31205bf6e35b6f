/*
 * Names the attribute bits of an OLE verb, as carried in an OLEVERB entry.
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

	#region OLEVERBATTRIB
	/// <summary>
	/// Flags marks these as bits to combine: both attributes together give 1 + 2 = 3, and ToString
	/// shows that value as both names.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum OLEVERBATTRIB {
		OLEVERBATTRIB_NEVERDIRTIES = 1,
		OLEVERBATTRIB_ONCONTAINERMENU = 2,
	}
	#endregion
}
