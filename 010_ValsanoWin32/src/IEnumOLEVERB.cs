/*
 * COM enumerator of OLEVERB records. Callers Reset, then call Next repeatedly, and read the
 * HRESULT themselves because every method is declared with PreserveSig.
 */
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

	#region IEnumOLEVERB
	/// <summary>
	/// オブジェクトの動詞の列挙。メソッドの並びは vtable の順
	/// </summary>
	[ComVisible(false), ComImport, Guid("00000104-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumOLEVERB {
		/// <summary>
		/// SizeParamIndex = 0 ties the array length to celt. pceltFetched can be less than celt at
		/// the end of the list, and the result then is not S_OK.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OLEVERB[] rgelt, out int pceltFetched);
		[PreserveSig]
		ComHelper.HRESULT Skip(int celt);
		[PreserveSig]
		ComHelper.HRESULT Reset();
		[PreserveSig]
		ComHelper.HRESULT Clone(out IEnumOLEVERB ppenum);
	}
	#endregion
}
