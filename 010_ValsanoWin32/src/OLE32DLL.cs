/*
 * Declarations from ole32 for making a compound-file storage, creating an embedded object from a
 * file into that storage, and drawing an object onto a device context.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Valsano.Win32 {

	#region OLE32DLL
	/// <summary>
	/// ole32.dll の宣言
	/// </summary>
	public static class OLE32DLL {
		/// <summary>
		/// HRESULTs here come back as values; no exception is thrown on failure.
		/// </summary>
		private const string DLL = "ole32.dll";

		/// <summary>
		/// 複合ファイルを作る。pwcsName が null なら一時ファイル
		/// </summary>
		[DllImport(DLL)]
		public static extern ComHelper.HRESULT StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
			STGM grfMode, int reserved, out IStorage ppstgOpen);

		/// <summary>
		/// ファイルから埋め込みオブジェクトを作る
		/// </summary>
		[DllImport(DLL)]
		public static extern ComHelper.HRESULT OleCreateFromFile(ref Guid rclsid,
			[MarshalAs(UnmanagedType.LPWStr)] string lpszFileName, ref Guid riid, OLERENDER renderopt,
			FORMATETC[] pFormatEtc, IOleClientSite pClientSite, IStorage pStg,
			[MarshalAs(UnmanagedType.IUnknown)] ref object ppvObj);

		/// <summary>
		/// オブジェクトを hdcDraw の lprcBounds に描く
		/// </summary>
		[DllImport(DLL)]
		public static extern ComHelper.HRESULT OleDraw([MarshalAs(UnmanagedType.IUnknown)] object pUnknown,
			DVASPECT dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);
	}
	#endregion
}
