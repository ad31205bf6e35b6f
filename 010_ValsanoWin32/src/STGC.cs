/*
 * Names the commit options for a transacted storage or stream; as Flags they can be ORed together.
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

	#region STGC
	[ComVisible(false)]
	[Flags]
	public enum STGC {
		STGC_DEFAULT = 0,
		/// <summary>
		/// For example, STGC_OVERWRITE | STGC_ONLYIFCURRENT is 1 + 2 = 3.
		/// </summary>
		STGC_OVERWRITE = 1,
		STGC_ONLYIFCURRENT = 2,
		STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
		STGC_CONSOLIDATE = 8,
	}
	#endregion
}
