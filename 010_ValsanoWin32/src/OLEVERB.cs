/*
 * One verb entry filled in by IEnumOLEVERB.Next. The Sequential layout mirrors the native field
 * order: number, name, menu flags, attributes.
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

	#region OLEVERB
	/// <summary>
	/// IEnumOLEVERB が返す動詞の情報
	/// </summary>
	[ComVisible(false)]
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct OLEVERB {
		public int lVerb;
		/// <summary>
		/// The verb name is a native wide-string pointer that is converted to a managed string.
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpszVerbName;
		public int fuFlags;
		public OLEVERBATTRIB grfAttribs;
	}
	#endregion
}
