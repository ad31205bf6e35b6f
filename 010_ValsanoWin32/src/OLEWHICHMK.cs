/*
 * Names which moniker is asked for when getting or setting an OLE object's moniker: the
 * container's, the object-relative one, or the full one.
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

	#region OLEWHICHMK
	[ComVisible(false)]
	public enum OLEWHICHMK {
		OLEWHICHMK_CONTAINER = 1,
		OLEWHICHMK_OBJREL = 2,
		OLEWHICHMK_OBJFULL = 3,
	}
	#endregion
}
