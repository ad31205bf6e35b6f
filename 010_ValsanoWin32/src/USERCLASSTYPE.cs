/*
 * Names which form of an object's user type name to ask for, full, short, or the application name,
 * as in IOleObject.GetUserType.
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

	#region USERCLASSTYPE
	[ComVisible(false)]
	public enum USERCLASSTYPE {
		USERCLASSTYPE_FULL = 1,
		USERCLASSTYPE_SHORT = 2,
		USERCLASSTYPE_APPNAME = 3,
	}
	#endregion
}
