/*
 * Names the kind of element a storage Stat result describes: storage, stream, byte array, or
 * property storage.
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

	#region STGTY
	[ComVisible(false)]
	public enum STGTY {
		/// <summary>
		/// Values start at 1, so 0 names no kind.
		/// </summary>
		STGTY_STORAGE = 1,
		STGTY_STREAM = 2,
		STGTY_LOCKBYTES = 3,
		STGTY_PROPERTY = 4,
	}
	#endregion
}
