/*
 * Names the rendering choices given when an OLE object is created, telling it whether and how to
 * cache presentation data.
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

	#region OLERENDER
	[ComVisible(false)]
	public enum OLERENDER {
		/// <summary>
		/// This enum has a named zero value, so default(OLERENDER) is OLERENDER_NONE.
		/// </summary>
		OLERENDER_NONE = 0,
		OLERENDER_DRAW = 1,
		OLERENDER_FORMAT = 2,
		OLERENDER_ASIS = 3,
	}
	#endregion
}
