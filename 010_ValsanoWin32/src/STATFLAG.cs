/*
 * Flags that shape what a storage or stream Stat call returns, such as leaving out the element's
 * name.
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

	#region STATFLAG
	// http://msdn.microsoft.com/en-us/library/aa380344.aspx
	[ComVisible(false)]
	[Flags]
	public enum STATFLAG {
		/// <summary>
		/// Being 0, STATFLAG_DEFAULT adds nothing when ORed with another flag.
		/// </summary>
		STATFLAG_DEFAULT = 0,
		STATFLAG_NONAME = 1,
		STATFLAG_NOOPEN = 2,
	}
	#endregion
}
