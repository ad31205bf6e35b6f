/*
 * Loads images and icons embedded in an assembly as manifest resources and turns a System.Drawing
 * Image into an OLE picture object. GetIconPictureDisp chains the two steps: GetBitmap finds and
 * decodes a resource, and Convert wraps the result. Resource matching is done by reducing each
 * manifest name to its last two dot-separated parts. GetPixcelPerInch reads the screen's logical
 * DPI in the same way HIMETRICConverter does.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Valsano.Utils.Drawing
{
    /// <summary>
    /// イメージ関係ユーティリティメソッド集
    /// </summary>
    public static class ImageUtility
    {
        public const int 画像描画余白ピクセル幅 = 2;

        /// <summary>
        /// Derives from AxHost only to reach its protected static GetIPictureDispFromPicture; the
        /// constructor is private and nothing here creates an instance.
        /// </summary>
        internal class PictureDispHost : AxHost
        {
            private PictureDispHost()
                : base(null)
            {
            }
            public static object Convert(Image image)
            {
                return GetIPictureDispFromPicture(image);
            }
        }

        public static object Convert(Image image)
        {
            return PictureDispHost.Convert(image);
        }

        public static object GetIconPictureDisp(Assembly assembly, string resourceName)
        {
            return Convert(GetBitmap(assembly, resourceName));
        }

        /// <summary>
        /// Keeps the last two dot-separated parts of a manifest name. For "A.Resources.open.bmp",
        /// cutting at the last dot leaves "A.Resources.open", whose last dot sits before "open", so
        /// the result is "open.bmp". A name with one dot is returned whole, and a name with no dot
        /// makes Remove(-1) throw ArgumentOutOfRangeException.
        /// </summary>
        private static string getResourceName(string resourceName)
        {
            string s = resourceName;
            int n = s.LastIndexOf('.');
            s = s.Remove(n);
            n = s.LastIndexOf('.');
            s = resourceName.Remove(0, n + 1);
            return s;
        }

        /// <summary>
        /// Compares the shortened manifest name case-sensitively with resourceName and chooses the
        /// decoder from the extension: .ico, .bmp or .png, in any letter case. A match with another
        /// extension falls through to the next name. It returns null when nothing matches, and any
        /// failure while decoding is rethrown as a FileLoadException carrying the resource name.
        /// </summary>
        public static Image GetBitmap(Assembly assembly, string resourceName)
        {
            string[] resNames = assembly.GetManifestResourceNames();
            foreach (string name in resNames)
            {
                if (getResourceName(name) == resourceName)
                {
                    try
                    {
                        BinaryReader resStream = new BinaryReader(
                            assembly.GetManifestResourceStream(name)
                            );
                        if (resStream != null)
                        {
                            if (resourceName.ToUpper().EndsWith(".ICO"))
                            {
                                Icon resIcon = new Icon(resStream.BaseStream);
                                Bitmap bm = resIcon.ToBitmap();
                                return bm;
                            }
                            else if (resourceName.ToUpper().EndsWith(".BMP"))
                            {
                                Bitmap bm = new Bitmap(resStream.BaseStream);
                                // The top-left pixel is treated as the background colour, and
                                // every pixel of that colour becomes transparent.
                                bm.MakeTransparent(bm.GetPixel(0, 0));
                                return bm;
                            }
                            else if (resourceName.ToUpper().EndsWith(".PNG"))
                            {
                                Bitmap bm = new Bitmap(resStream.BaseStream);
                                return bm;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new FileLoadException("ErrorLoading " + resourceName + "-" + e.Message);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetBitmap, this matches any manifest name that ends with resourceName, ignoring
        /// case. It returns an Icon only when resourceName itself ends in .ico, and null otherwise.
        /// </summary>
        public static Icon GetIcon(Assembly assembly, string resourceName)
        {
            string[] resNames = assembly.GetManifestResourceNames();
            foreach (string name in resNames)
            {
                if (name.ToUpper().EndsWith(resourceName.ToUpper()))
                {
                    try
                    {
                        BinaryReader resStream = new BinaryReader(
                            assembly.GetManifestResourceStream(name)
                            );
                        if (resStream != null && resourceName.ToUpper().EndsWith(".ICO"))
                        {
                            Icon resIcon = new Icon(resStream.BaseStream);
                            return resIcon;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new FileLoadException("ErrorLoading " + resourceName + "-" + e.Message);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the screen's horizontal and vertical logical DPI into x and y, for example 96 and
        /// 96 at 100% scaling.
        /// </summary>
        public static void GetPixcelPerInch(ref int x, ref int y)
        {
            IntPtr dc;

            dc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero); // デスクトップへのハンドル
            x = Valsano.Win32.GDI32DLL.GetDeviceCaps(dc, Valsano.Win32.ComHelper.DEVICECAPS.LOGPIXELSX);
            y = Valsano.Win32.GDI32DLL.GetDeviceCaps(dc, Valsano.Win32.ComHelper.DEVICECAPS.LOGPIXELSY);
            Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, dc);  // ハンドル解放
        }
    }
}
