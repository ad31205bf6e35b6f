/*
 * Container-side site interface that an embedded OLE object calls back into. The methods are
 * declared in vtable order with PreserveSig, so the HRESULT is returned rather than thrown.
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

	#region IOleClientSite
	/// <summary>
	/// 埋め込みオブジェクトから見たコンテナ側のサイト。メソッドの並びは vtable の順
	/// </summary>
	[ComVisible(false), ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleClientSite {
		/// <summary>
		/// The object asks the container to save it into its storage.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT SaveObject();
		/// <summary>
		/// Returns a moniker for the object or its container, chosen by dwWhichMoniker.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT GetMoniker(OLEGETMONIKER dwAssign, OLEWHICHMK dwWhichMoniker, out IMoniker ppmk);
		/// <summary>
		/// IOleContainer を IUnknown として返す
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT GetContainer([MarshalAs(UnmanagedType.IUnknown)] out object ppContainer);
		/// <summary>
		/// The object asks the container to scroll it into view.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT ShowObject();
		/// <summary>
		/// fShow tells whether the object's own window is being opened or closed.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT OnShowWindow([MarshalAs(UnmanagedType.Bool)] bool fShow);
		[PreserveSig]
		ComHelper.HRESULT RequestNewObjectLayout();
	}
	#endregion
}
