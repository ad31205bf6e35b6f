/*
 * Names whether an element moved between storages is moved, copied, or shallow-copied.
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

	#region STGMOVE
	[ComVisible(false)]
	public enum STGMOVE {
		/// <summary>
		/// Without Flags, an ORed value such as 1 | 2 = 3 prints as 3 rather than as names.
		/// </summary>
		STGMOVE_MOVE = 0,
		STGMOVE_COPY = 1,
		STGMOVE_SHALLOWCOPY = 2,
	}
	#endregion
}
