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

	#region OLEIVERB
	/// <summary>
	/// IOleObject::DoVerb の定義済み動詞。0 以上はオブジェクト固有の動詞
	/// </summary>
	[ComVisible(false)]
	public enum OLEIVERB {
	}
	#endregion
}
