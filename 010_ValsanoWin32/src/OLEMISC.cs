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
		OLEMISC_RECOMPOSEONRESIZE = 0x1,
		OLEMISC_ONLYICONIC = 0x2,
		OLEMISC_INSERTNOTREPLACE = 0x4,
		OLEMISC_STATIC = 0x8,
		OLEMISC_CANTLINKINSIDE = 0x10,
		OLEMISC_CANLINKBYOLE1 = 0x20,
		OLEMISC_ISLINKOBJECT = 0x40,
		OLEMISC_INSIDEOUT = 0x80,
		OLEMISC_ACTIVATEWHENVISIBLE = 0x100,
		OLEMISC_RENDERINGISDEVICEINDEPENDENT = 0x200,
		OLEMISC_INVISIBLEATRUNTIME = 0x400,
		OLEMISC_ALWAYSRUN = 0x800,
		OLEMISC_ACTSLIKEBUTTON = 0x1000,
		OLEMISC_ACTSLIKELABEL = 0x2000,
		OLEMISC_NOUIACTIVATE = 0x4000,
		OLEMISC_ALIGNABLE = 0x8000,
		OLEMISC_SIMPLEFRAME = 0x10000,
		OLEMISC_SETCLIENTSITEFIRST = 0x20000,
		OLEMISC_IMEMODE = 0x40000,
		OLEMISC_IGNOREACTIVATEWHENVISIBLE = 0x80000,
		OLEMISC_WANTSTOMENUMERGE = 0x100000,
		OLEMISC_SUPPORTSMULTILEVELUNDO = 0x200000,
	}
	#endregion
}
