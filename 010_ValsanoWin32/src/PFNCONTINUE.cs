/*
 * Managed signature for a continue callback that takes and returns an int, as passed to
 * IViewObject.Draw; an instance handed to native code must stay referenced while it may be called.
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

	[ComVisible(false)]
	public delegate int PFNCONTINUE(int dwContinue);
}
