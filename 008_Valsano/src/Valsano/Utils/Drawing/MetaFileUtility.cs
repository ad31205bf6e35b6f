/*
 * Moves enhanced metafiles (EMF) between the clipboard and disk. GetEnhMetafileOnClipboard opens
 * the clipboard, checks that EMF data is present, and wraps a private copy of the clipboard's
 * handle in a Metafile, closing the clipboard in every case. The two save methods create a new
 * file-backed EMF+ dual metafile referenced to a screen-compatible device context. They compute a
 * scale from DPI values and replay the source into it with DrawImage. Exceptions are shown in a
 * message box and turned into a null or false result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Valsano.Win32;

namespace Valsano.Utils.Drawing
{
    public class MetaFileUtility
    {
        //From WinUser.h(http://msdn.microsoft.com/library/en-us/winui/winui/windowsuserinterface/resources/clipboard/clipboardformats.asp)
        private const int CF_ENHMETAFILE = 14;

        [DllImport("user32.dll")]
        static extern bool OpenClipboard(IntPtr hWndNewOwner);

        /// <summary>
        /// クリップボード上のMetafile形式データの存在チェック
        /// </summary>
        /// <param name="format">調査するクリップボード形式</param>
        /// <returns>存在している場合は0以外、存在していない場合は0を返す</returns>
        [DllImport("user32.dll")]
        static extern int IsClipboardFormatAvailable(int format);

        /// <summary>
        /// クリップボード上にあるMetafile形式データのハンドルを取得
        /// </summary>
        /// <param name="uFormat">取得するクリップボード形式</param>
        /// <returns>uFormatで指定した形式のデータが保持されているメモリオブジェクト</returns>
        [DllImport("user32.dll")]
        static extern IntPtr GetClipboardData(int uFormat);

        [DllImport("user32.dll")]
        static extern int CloseClipboard();

        /// <summary>
        /// With a null file name, CopyEnhMetaFile makes an in-memory copy and returns its new
        /// handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);


        /// <summary>
        /// クリップボード上の画像データに変換
        /// </summary>
        /// <param name="hWnd">OpenClipboardで作成されたクリップボードのハンドル</param>
        /// <returns>取得したメタファイルを返す。取得できなかった場合は、null。</returns>
        public static Metafile GetEnhMetafileOnClipboard(IntPtr hWnd)
        {
            Metafile metafile = null;
            // If another window holds the clipboard, OpenClipboard fails and null is returned
            // without any CloseClipboard call.
            if (OpenClipboard(hWnd))
            {
                try
                {
                    // A nonzero return means EMF data is on the clipboard; otherwise metafile
                    // stays null.
                    if (IsClipboardFormatAvailable(CF_ENHMETAFILE) != 0)
                    {
                        IntPtr hene = GetClipboardData(CF_ENHMETAFILE);

                        // The clipboard keeps its own handle; a copy is made and the second
                        // argument gives the copy to the Metafile, so it will be deleted when the
                        // Metafile is disposed.
                        metafile = new Metafile(CopyEnhMetaFile(hene, IntPtr.Zero), true);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is reported to the user and swallowed, so the method still
                    // returns normally, with null in that case.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    //クリップボードを閉じる
                    CloseClipboard();
                }
            }
            return metafile;
        }

        /// <summary>
        /// EMFファイルの保存
        /// </summary>
        /// <param name="meta">クリップボードから取得したMetafile</param>
        /// <param name="saveFileName">保存するファイル名</param>
        /// <returns>保存できたらtrue</returns>
        public static bool SaveEnhMetafile(Metafile meta, string saveFileName)
        {
            // A null source, or one with zero width or height, returns false before any file is
            // created.
            if ((meta != null) && (meta.Width > 0) && (meta.Height > 0))
            {
                try
                {
                    //保存するメタファイル用DCを得る
                    Bitmap screenGr = new Bitmap(1, 1);
                    // A 1x1 bitmap's Graphics provides a screen-compatible device context, used as
                    // the reference device for the new metafile and as the source of the device
                    // DPI.
                    Graphics g = Graphics.FromImage(screenGr);
                    IntPtr dc = g.GetHdc();

                    //クリップボードから取り出したMetafileを使って、月にメタファイルを作成する
                    Metafile metafile = new Metafile(
                        saveFileName, dc, EmfType.EmfPlusDual);
                    // Drawing through mg records into the file. mg must be disposed before
                    // metafile so that recording ends before the file is closed.
                    Graphics mg = Graphics.FromImage(metafile);

                    //描画倍率の取得
                    MetafileHeader metaheader = metafile.GetMetafileHeader();
                    float metaResHrz = GDI32DLL.GetDeviceCaps(dc, ComHelper.DEVICECAPS.LOGPIXELSX);
                    // The scale is the new metafile's DPI over the device DPI. With both at 96 it
                    // is 1.0 and the drawn size equals the source size; with a header DpiX of 120
                    // and a device at 96 it is 1.25, so a 400-pixel-wide source is drawn 500 wide.
                    double magHrz = metaheader.DpiX / metaResHrz;
                    float metaResVrt = GDI32DLL.GetDeviceCaps(dc, ComHelper.DEVICECAPS.LOGPIXELSY);
                    double magVrt = metaheader.DpiY / metaResVrt;
                    // The context is needed only for the constructor and the two DPI reads, so it
                    // is released before drawing; g itself is never drawn to.
                    g.ReleaseHdc(dc);

                    //画像を開いたりする場合は、DrawImageで処理する
                    Rectangle Rect = new Rectangle(
                        0, 0, Convert.ToInt32(meta.Width * magHrz), Convert.ToInt32(meta.Height * magVrt));
                    // Clipping to the target rectangle keeps the replayed source from drawing
                    // outside the computed bounds.
                    mg.SetClip(Rect);
                    mg.DrawImage(meta, Rect);
                    mg.Dispose();
                    metafile.Dispose();
                    g.Dispose();
                    screenGr.Dispose();

                    return true;
                }
                catch (Exception ex)
                {
                    // Exceptions are shown to the user and reported as false.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// エクセルからコピーしたEMFファイルの保存
        /// </summary>
        /// <param name="meta">クリップボードから取得したMetafile</param>
        /// <param name="saveFileName">保存するファイル名</param>
        /// <returns>保存できたらtrue</returns>
        public static bool SaveEnhMetafile_fromExcel(Metafile meta, string saveFileName)
        {
            // Same steps as SaveEnhMetafile, except that the scale also includes the ratio between
            // the new metafile's DPI and the source metafile's own DPI.
            if ((meta != null) && (meta.Width > 0) && (meta.Height > 0))
            {
                try
                {
                    //保存するメタファイル用DCを得る
                    Bitmap screenGr = new Bitmap(1, 1);
                    Graphics g = Graphics.FromImage(screenGr);
                    IntPtr dc = g.GetHdc();

                    //クリップボードから取り出したMetafileを使って、月にメタファイルを作成する
                    Metafile metafile = new Metafile(saveFileName, dc, EmfType.EmfPlusDual);
                    Graphics mg = Graphics.FromImage(metafile);

                    //描画倍率の取得
                    MetafileHeader metaheader = metafile.GetMetafileHeader();
                    // The source's own header supplies the DPI it was recorded at, which the plain
                    // SaveEnhMetafile does not use.
                    MetafileHeader header = meta.GetMetafileHeader();
                    float resX = GDI32DLL.GetDeviceCaps(dc, ComHelper.DEVICECAPS.LOGPIXELSX);
                    float resY = GDI32DLL.GetDeviceCaps(dc, ComHelper.DEVICECAPS.LOGPIXELSY);
                    g.ReleaseHdc(dc);

                    // Ratio of the new metafile's horizontal DPI to the source's. For example, 96
                    // over 72 gives 1.333.
                    double xScale = metaheader.DpiX / header.DpiX;

                    // With a new DpiX of 96, a device at 96 and the ratio 1.333 above, magX is
                    // 1.333, so a 300-wide source is drawn 400 wide. The vertical factor magY also
                    // uses the horizontal ratio xScale.
                    double magX = metaheader.DpiX / resX * xScale;
                    double magY = metaheader.DpiY / resY * xScale;

                    //画像を開いたりする場合は、DrawImageで処理する
                    RectangleF Rect = new RectangleF(
                        0, 0, Convert.ToSingle(meta.Width * magX), Convert.ToSingle(meta.Height * magY));

                    // A RectangleF keeps the fractional size. SaveEnhMetafile instead rounds with
                    // Convert.ToInt32, which rounds halves to even.
                    mg.SetClip(Rect);
                    mg.DrawImage(meta, Rect);
                    mg.Dispose();
                    metafile.Dispose();
                    g.Dispose();
                    screenGr.Dispose();

                    return true;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return false;
                }
            }
            return false;
        }

    }
}
