/*
 * Runs inside the service host and forwards picture view operations to native routines. The
 * `IntPtr` returned by `CreatePctView` is the handle that the load, draw, save, size and free
 * calls take. `SaveBitmapFile` and `UnloadDLL` also consult `PctViewChannel`, and fixed
 * 260-character buffers receive file names coming back from native code.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;
    using Valsano.DekiSpart.Drawing;
    using Valsano.Utils;

    [Serializable]
    internal class PctViewService : IPctViewService
    {
        public IntPtr CreatePctView()
        {
            // The returned pointer identifies a view for the later calls until `FreePctView`
            // releases it.
            return PctViewNative.CreatePctView();
        }

        public byte LoadPctView(IntPtr pvExports, string fileName)
        {
            // Byte result from the native load, returned unchanged.
            return PctViewNative.LoadPctView(pvExports, new StringBuilder(fileName));
        }

        public void SetWhiteFillWhiteDraw(bool value)
        {
            PctViewNative.SetWhiteFillWhiteDraw(value);
        }

        public void DrawPctView(IntPtr pvExports, IntPtr hDC, DrawStyle style, byte Matching,
            int nLeft, int nTop, int nRight, int nBottom)
        {
            // The `DrawStyle` enum and the rectangle bounds go to the native routine as given.
            PctViewNative.DrawPctView(pvExports, hDC, style, Matching, nLeft, nTop, nRight, nBottom);
        }

        public void SaveBitmapFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching,
            int nLeft, int nTop, int nRight, int nBottom)
        {
            // Unlike drawing and metafile saving, this goes through `PctViewChannel` with the
            // style as its int value and the file name as a plain string.
            PctViewChannel.RenderToBitmapFile(pvExports, filename, (int)style, Matching, nLeft,nTop, nRight, nBottom);
        }

        public void SaveMetaFile(IntPtr pvExports, string filename, DrawStyle style, byte Matching,
            int nLeft, int nTop, int nRight, int nBottom)
        {
            // The file name is copied into a builder, and the style stays an enum for the native
            // call.
            PctViewNative.SaveMetaFile(pvExports, new StringBuilder(filename), style, Matching, nLeft, nTop, nRight, nBottom);
        }

        public void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, RksOpenMode mode)
        {
            // 260 characters of room for the chosen file name; the other three strings are copied
            // into their own builders.
            StringBuilder fileNameSB = new StringBuilder(260);
            PctViewNative.OpenRKSLoadWithStdCall(new StringBuilder(caption), new StringBuilder(sysDir), new StringBuilder(dataDir), fileNameSB, mode);
            fileName = fileNameSB.ToString();
        }


        public void FreePctView(IntPtr pvExports)
        {
            // Ends the use of a handle from `CreatePctView`.
            PctViewNative.FreePctView(pvExports);
        }

        public void GetSizePctView(IntPtr pvExports, ref int width, ref int height)
        {
            // Width and height come back through the ref parameters.
            PctViewNative.GetSizePctView(pvExports, ref width, ref height);
        }

        public string GetFileNamePctView(IntPtr pvExports)
        {
            // The native routine writes the name into a 260-character buffer.
            StringBuilder fileNameSB = new StringBuilder(260);
            PctViewNative.GetFileNamePctView(pvExports, fileNameSB);
            return fileNameSB.ToString();
        }

        public bool IsLormedorPicture(IntPtr pvExports)
        {
            return PctViewNative.IsLormedorPicture(pvExports);
        }

        public void UnloadDLL()
        {
            // The native unload runs only when `PctViewChannel` reports the library as loaded, so
            // calling `UnloadDLL` beforehand does nothing.
            if (PctViewChannel.IsPctViewLoaded())
            {
                PctViewNative.UnloadDLL();
            }
        }

        public void SetNoBDE()
        {
            PctViewNative.SetNoBDE();
        }

        public void SetFillTexts(IntPtr pvExports, int count, IntPtr fillTexts)
        {
            // `fillTexts` is a raw pointer passed through with its element count; this side does
            // not read it.
            PctViewNative.SetFillTexts(pvExports, count, fillTexts);
        }

        public IntPtr GetCurrentWindowHwnd()
        {
            // Reads the window handle through `SystemEnvironmentUtility` in the service's process.
            return SystemEnvironmentUtility.GetCurrentWindowHwnd();
        }
    }
}
