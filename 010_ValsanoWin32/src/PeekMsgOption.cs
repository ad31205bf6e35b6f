/*
 * Names whether peeking at a thread's message queue leaves the message there or removes it, as in
 * PeekMessage.
 */
using System.Diagnostics.Contracts;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.ComTypes;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Valsano.Win32 {
	using ComTypes = System.Runtime.InteropServices.ComTypes;

	public enum PeekMsgOption {
		PM_NOREMOVE = 0,
		PM_REMOVE = 1,
	}
}
