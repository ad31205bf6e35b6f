/*
 * Gives names to the save choices passed when closing an OLE object, as in IOleObject.Close.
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

	#region OLECLOSE
	/// <summary>
	/// ComVisible(false) keeps this enum out of any type library exported for COM clients.
	/// </summary>
	[ComVisible(false)]
	public enum OLECLOSE {
		OLECLOSE_SAVEIFDIRTY = 0,
		OLECLOSE_NOSAVE = 1,
		OLECLOSE_PROMPTSAVE = 2,
	}
	#endregion
}
