/*
 * Converts values between HIMETRIC units (hundredths of a millimetre, 2540 per inch) and screen
 * pixels using the desktop's logical DPI. Each conversion gets the screen device context, reads
 * LOGPIXELSX for horizontal values and LOGPIXELSY for vertical ones, scales in float, truncates to
 * int and releases the context. The Point, Size and int overloads change their arguments in place
 * through ref. The ComHelper.POINT and ComHelper.SIZE overloads do no arithmetic themselves; they
 * pass their fields by reference to the (ref int, ref int) overload.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Valsano.Win32;

namespace Valsano.Utils.Drawing
{
    /// <summary>
    /// HIMETRICConverter クラスは WIN32 API を使用して、PIXEL→HIMETRIC 単位に
    /// 変換したり、その逆を行ったりする機能を提供します
    /// </summary>
    [
    ComVisible(false)
    ]
    public class HIMETRICConverter
    {
        // 1Inch は 2540 HIMETRIC 値
        public const int HIMETRIC_PER_INCH = 2540;

        #region HIMETRICtoPIXEL
        /// <summary>
        /// HIMETRIC→PIXEL変換メソッド
        /// </summary>
        /// <param name="hm">Pointオブジェクト</param>
        /// <expamle>
        /// 以下のサンプルは画像サイズを変更して出力します。
        /// <code>
        /// 	Bitmap bitmap = new Bitmap(iPictureDisp.Width, iPictureDisp.Height);
        /// 	Graphics graphics = Graphics.FromImage(bitmap);
        /// 	IntPtr p = graphics.GetHdc();
        /// 	Ole.OleDraw(iPictureDisp, DVASPECT.DVASPECT_CONTENT, p, new RECT(0x0100, 1 + 0x0200, 0x0100 + bitmap.Width, 1 + 0x0200 + bitmap.Height));
        /// 	graphics.ReleaseHdc(p);
        /// 	bitmap.Save(saveFileName, ImageFormat.Png);
        /// </code>
        /// </expamle>
        public static void HIMETRICtoPIXEL(
            ref Point hm
            )
        {
            // Each overload gets and releases its own context, so calls are independent and share
            // no state.
            IntPtr dc;

            // GetDC with a zero window handle returns the context for the whole screen, so the DPI
            // read here is the system logical DPI and not that of any particular window. It must
            // be paired with the ReleaseDC call at the end of the method.
            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            // Pixels = HIMETRIC * DPI / 2540, multiplied before dividing. At 96 DPI, 2540 HIMETRIC
            // gives 96 pixels and 1000 gives 37.79, which the int cast truncates to 37.
            hm.X =
                (int)((float)hm.X *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX) /
                    (float)HIMETRIC_PER_INCH);
            // The vertical value uses the Y DPI separately, so a device whose horizontal and
            // vertical resolutions differ still converts correctly.
            hm.Y =
                (int)((float)hm.Y *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY) /
                    (float)HIMETRIC_PER_INCH);
            // Releases the screen context obtained above; the zero window handle matches the one
            // passed to GetDC.
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }

        /// <summary>
        /// HIMETRIC→PIXEL変換メソッド
        /// </summary>
        /// <param name="hm">Sizeオブジェクト</param>
        public static void HIMETRICtoPIXEL(
            ref Size hm
            )
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            // Same formula as the Point overload, applied to Width with the X DPI and to Height
            // with the Y DPI.
            hm.Width =
                (int)((float)hm.Width *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX) /
                    (float)HIMETRIC_PER_INCH);
            hm.Height =
                (int)((float)hm.Height *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY) /
                    (float)HIMETRIC_PER_INCH);
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }

        /// <summary>
        /// HIMETRIC→PIXEL変換メソッド
        /// </summary>
        /// <param name="hm">Point構造体</param>
        public static void HIMETRICtoPIXEL(
            ComHelper.POINT hm
            )
        {
            // Forwards x and y by reference to the int overload, which does the conversion.
            HIMETRICConverter.HIMETRICtoPIXEL(
                ref hm.x,
                ref hm.y);
        }

        /// <summary>
        /// HIMETRIC→PIXEL変換メソッド
        /// </summary>
        /// <param name="hm">Size構造体</param>
        public static void HIMETRICtoPIXEL(
            ComHelper.SIZE hm
            )
        {
            // Forwards cx and cy by reference to the int overload, so width follows the X DPI and
            // height the Y DPI.
            HIMETRICConverter.HIMETRICtoPIXEL(
                ref hm.cx,
                ref hm.cy);
        }

        /// <summary>
        /// HIMETRIC→PIXEL変換メソッド
        /// </summary>
        /// <param name="x">int</param>
        /// <param name="y">int</param>
        public static void HIMETRICtoPIXEL(
            ref int x,
            ref int y
            )
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            // This is the overload that both ComHelper forwards use; the cast truncates toward
            // zero, so negative values also lose their fraction toward zero.
            x = (int)((float)x *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX) /
                (float)HIMETRIC_PER_INCH);
            y = (int)((float)y *
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY) /
                (float)HIMETRIC_PER_INCH);
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }
        #endregion

        #region PIXELtoHIMETRIC
        /// <summary>
        /// PIXEL→HIMETRIC変換メソッド
        /// </summary>
        /// <param name="hm">Pointオブジェクト</param>
        public static void PIXELtoHIMETRIC(
            ref Point hm
            )
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            // HIMETRIC = pixels * 2540 / DPI. At 96 DPI, 100 pixels gives 2645.83, which is
            // truncated to 2645, so converting back gives 100 only up to truncation loss.
            hm.X =
                (int)((float)hm.X *
                    (float)HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX));
            hm.Y =
                (int)((float)hm.Y *
                    (float)HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY));
            // Releases the screen context obtained at the start of the method.
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }

        /// <summary>
        /// PIXEL→HIMETRIC変換メソッド
        /// </summary>
        /// <param name="hm">Sizeオブジェクト</param>
        public static void PIXELtoHIMETRIC(
            ref Size hm
            )
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            hm.Width =
                (int)((float)hm.Width *
                    (float)HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX));
            hm.Height =
                (int)((float)hm.Height *
                    (float)HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY));
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }

        /// <summary>
        /// PIXEL→HIMETRIC変換メソッド
        /// </summary>
        /// <param name="hm">Point構造体</param>
        public static void PIXELtoHIMETRIC(
            ComHelper.POINT hm
            )
        {
            HIMETRICConverter.PIXELtoHIMETRIC(
                ref hm.x,
                ref hm.y);
        }

        /// <summary>
        /// PIXEL→HIMETRIC変換メソッド
        /// </summary>
        /// <param name="hm">Size構造体</param>
        public static void PIXELtoHIMETRIC(
            ComHelper.SIZE hm
            )
        {
            HIMETRICConverter.PIXELtoHIMETRIC(
                ref hm.cx,
                ref hm.cy);
        }

        /// <summary>
        /// PIXEL→HIMETRIC変換メソッド
        /// </summary>
        /// <param name="x">int</param>
        /// <param name="y">int</param>
        public static void PIXELtoHIMETRIC(
            ref int x,
            ref int y
            )
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
            // The int constant is promoted to float here, so the result matches the other
            // PIXELtoHIMETRIC overloads.
            x = (int)((float)x *
                HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSX));
            y = (int)((float)y *
                HIMETRIC_PER_INCH /
                (float)Win32.GDI32DLL.GetDeviceCaps(
                            dc, Win32.ComHelper.DEVICECAPS.LOGPIXELSY));
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);
        }
        #endregion
    }
}
