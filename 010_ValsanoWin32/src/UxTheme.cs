/*
 * Paints a control's background with the current visual style through uxtheme.dll, and returns
 * false so the caller can fall back to its own painting. DrawBackground first checks that theming
 * is active. It then opens theme data for the control's window and class name, borrows the
 * Graphics object's HDC for one DrawThemeBackground call over the whole client area, and finally
 * releases the HDC and closes the theme handle in nested finally blocks.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Valsano.Win32 {

	#region UxTheme
	/// <summary>
	/// uxtheme.dll（ビジュアルスタイル）の宣言
	/// </summary>
	public static class UxTheme {
		private const string DLL = "uxtheme.dll";

		[DllImport(DLL)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool IsAppThemed();

		[DllImport(DLL, CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenThemeData(IntPtr hwnd, string pszClassList);

		[DllImport(DLL)]
		private static extern int CloseThemeData(IntPtr hTheme);

		[DllImport(DLL)]
		private static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId,
			[In] ComHelper.RECT pRect, [In] ComHelper.RECT pClipRect);

		/// <summary>
		/// コントロールの領域全体にテーマの背景を描く
		/// </summary>
		/// <param name="control">描くコントロール</param>
		/// <param name="g">描画先</param>
		/// <param name="part">パーツ ID（BP_PUSHBUTTON = 1 など）</param>
		/// <param name="state">状態 ID</param>
		/// <param name="className">テーマのクラス名（"Button" など）</param>
		/// <returns>描けたら true。テーマが使えなければ false（呼び出し側が従来の描画をする）</returns>
		public static bool DrawBackground(Control control, Graphics g, int part, int state, string className) {
			if (!IsAppThemed()) {
				return false;
			}
			// Reading control.Handle creates the window handle if it does not exist yet.
			IntPtr hTheme = OpenThemeData(control.Handle, className);
			if (hTheme == IntPtr.Zero) {
				return false;
			}
			try {
				Rectangle rc = control.ClientRectangle;
				ComHelper.RECT rect = new ComHelper.RECT(rc.Left, rc.Top, rc.Right, rc.Bottom);
				// The Graphics object must not be used while its HDC is held; the finally releases
				// it even if drawing throws.
				IntPtr hdc = g.GetHdc();
				try {
					// ComHelper.Succeeded turns the drawing HRESULT into the bool result; passing
					// null as the clip rectangle means no clipping.
					return ComHelper.Succeeded(DrawThemeBackground(hTheme, hdc, part, state, rect, null));
				} finally {
					g.ReleaseHdc(hdc);
				}
			} finally {
				CloseThemeData(hTheme);
			}
		}
	}
	#endregion
}
