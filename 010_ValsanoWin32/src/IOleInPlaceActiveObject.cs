/*
 * Interface of an object that is active in place, through which the container forwards keystrokes,
 * activation changes and border resizing. Methods are declared with PreserveSig in vtable order,
 * and the base IOleWindow members are repeated first.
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

	#region IOleInPlaceActiveObject
	/// <summary>
	/// インプレース活性化中のオブジェクト。IOleWindow の 2 メソッドを new で先頭に置き、vtable の順を保つ
	/// </summary>
	[ComVisible(false), ComImport, Guid("00000117-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IOleInPlaceActiveObject : IOleWindow {
		/// <summary>
		/// Returns the object's in-place window handle.
		/// </summary>
		[PreserveSig]
		new ComHelper.HRESULT GetWindow(out IntPtr phwnd);
		[PreserveSig]
		new ComHelper.HRESULT ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
		/// <summary>
		/// The message is passed by pointer. The object returns S_OK if it handled it as an
		/// accelerator.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT TranslateAccelerator([In] ComHelper.MSG lpmsg);
		[PreserveSig]
		ComHelper.HRESULT OnFrameWindowActivate([MarshalAs(UnmanagedType.Bool)] bool fActivate);
		[PreserveSig]
		ComHelper.HRESULT OnDocWindowActivate([MarshalAs(UnmanagedType.Bool)] bool fActivate);
		/// <summary>
		/// prcBorder gives the outer rectangle the object may put its tools in. fFrameWindow tells
		/// whether pUIWindow is the frame or the document window.
		/// </summary>
		[PreserveSig]
		ComHelper.HRESULT ResizeBorder([In] ComHelper.RECT prcBorder, IOleInPlaceUIWindow pUIWindow, [MarshalAs(UnmanagedType.Bool)] bool fFrameWindow);
		[PreserveSig]
		ComHelper.HRESULT EnableModeless([MarshalAs(UnmanagedType.Bool)] bool fEnable);
	}
	#endregion
}
