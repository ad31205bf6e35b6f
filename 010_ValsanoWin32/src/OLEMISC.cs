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

	#region OLEMISC
	/// <summary>
	/// IOleObject::GetMiscStatus が返すオブジェクトの性質。ビットの組み合わせ
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum OLEMISC {
	}
	#endregion
}
