/*
 * Names the options for how an OLE client site hands back a moniker, as in
 * IOleClientSite.GetMoniker.
 */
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

	#region OLEGETMONIKER
	[ComVisible(false)]
	public enum OLEGETMONIKER {
		/// <summary>
		/// Values start at 1, so a zero value matches none of the named options.
		/// </summary>
		OLEGETMONIKER_ONLYIFTHERE = 1,
		OLEGETMONIKER_FORCEASSIGN = 2,
		OLEGETMONIKER_UNASSIGN = 3,
		OLEGETMONIKER_TEMPFORUSER = 4,
	}
	#endregion
}
