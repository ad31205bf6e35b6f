/*
 * Wraps a native PctView drawing handle so a drawing file can be loaded, drawn to a device
 * context, saved as a bitmap or EMF, and given colours for marked texts. Native views are not
 * freed at Dispose: their handles go to a static list, and the list is emptied at the start of
 * each new PctFigView construction. A finalizer queues the handle as well when Dispose was not
 * called. The list is locked at every access because finalizers run on another thread.
 */
using System;
using System.Collections.Generic;

using Valsano.DekiSpart;
using Valsano.Win32;
using Valsano.Utils;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valsano.DekiSpart.Drawing
{
    // 名前空間 PctView/PctLoad より先に x86Wrapper のプロパティを見つけるため、名前空間内に置く
    using static Valsano.DekiSpart.x86.x86Wrapper;

    /// <summary>
    /// 図面表示クラス
    /// </summary>
    public class PctFigView : IDisposable
    {
        /// <summary>
        /// Kept so that SetFillTexts can check the extension of the loaded file.
        /// </summary>
        string pctFileName;
        private bool pctLoaded;

        /// <summary>
        /// 解体する際に自分がGetPCTViewしたオブジェクトを解体し忘れた場合は
        /// ここで解体する
        /// </summary>
        ~PctFigView()
        {
            Dispose(false);
        }
        /// <summary>
        /// Frees every native view queued by earlier Dispose calls or finalizers.
        /// </summary>
        void DisposeRemainViews()
        {
            lock (deleteList)
            {
                while (deleteList.Count > 0)
                {
                    var v = deleteList[0];
                    PctView.FreePctView(v);
                    deleteList.Remove(v);
                }
            }
        }
        #region Constructor
        public PctFigView()
            : this("")
        {
        }

        /// <summary>
        /// Native view handle; 0 means none was created, and Dispose does not queue it then.
        /// </summary>
        nint mpct = 0;
        public PctFigView(string fName)
        {
            // Pending views are freed before a new one is created, so native views stay allocated
            // until the next PctFigView is built.
            DisposeRemainViews();
            mpct = PctView.CreatePctView();
            Load(fName);
        }
        #endregion
        private bool nPctDisposed = false;

        #region IDisposable メンバ

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Runs once per instance and only queues the handle; isDisposing is not used, so explicit
		/// disposal and finalization behave alike.
		/// </summary>
		public void Dispose(bool isDisposing)
		{
			if (!nPctDisposed)
			{
				// deleteList is a static List shared with the finalizer thread, so it is locked.
				lock (deleteList)
				{
					if (mpct != 0)
						deleteList.Add(mpct);
				}
				nPctDisposed = true;
			}
		}
        #endregion
        /// <summary>
        /// ロード
        /// </summary>
        public bool Load(string fName)
        {
            pctLoaded = false;
            pctFileName = fName;
            if (string.IsNullOrEmpty(pctFileName))
            {
                return false;
            }
            // Turns on white-fill/white-draw in the library before every load.
            PctView.SetWhiteFillWhiteDraw(true);
            byte ret = PctView.LoadPctView(mpct, pctFileName);
            pctLoaded = (ret == 1);
            return pctLoaded;
        }

        public bool IsLormedorPicture()
        {
            return PctView.IsLormedorPicture(mpct);
        }
        public string FileName
        {
            get { return PctView.GetFileNamePctView(mpct); }
        }
        /// <summary>
        /// ビューポートに図面を表示する。
        /// </summary>
        public void Draw(nint hDC, DrawStyle style, bool Matching, int nLeft, int nTop, int nRight, int nBottom)
        {
            // The Boolean Matching is passed to the native call as the byte 0 or 1.
            PctView.DrawPctView(mpct, hDC, style, Convert.ToByte(Matching), nLeft, nTop, nRight, nBottom);
        }

        /// <summary>
        /// 図面をビットマップに変換して保存する。
        /// </summary>
        /// <param name="fName">ビットマップの保存先</param>
        /// <param name="style"></param>
        /// <param name="Matching"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public bool SaveImageFile(string fName, DrawStyle style, bool Matching, int width, int height)
        {
			// The extension picks the format: .emf saves a metafile, .wmf raises an exception, and
			// any other extension saves a bitmap.
			PathString p = new PathString(fName);
            if (p.IsSameExt(".emf"))
            {
                return SaveMetaFile(fName, style, Matching, width, height);
            }
            else if (p.IsSameExt(".wmf"))
            {
                throw new Exception("PctFigView.SaveImageFile では、wmf形式に対応していません。");
            }
            return SaveBitmapFile(fName, style, Matching, width, height);
        }

        /// <summary>
        /// Uses the drawing's own size and no matching; a width or height of 0 or less returns
        /// false with nothing saved.
        /// </summary>
        public bool SaveImageFile(string fName, DrawStyle style)
        {
            int width = 0, height = 0;
            PctView.GetSizePctView(mpct, ref width, ref height);
            if (width <= 0 || height <= 0)
            {
                return false;
            }
            return SaveImageFile(fName, style, false, width, height);
        }

        /// <summary>
        /// 図面をビットマップに変換して保存する。
        /// </summary>
        /// <param name="fName">ビットマップの保存先</param>
        /// <param name="style"></param>
        /// <param name="Matching"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private bool SaveBitmapFile(string fName, DrawStyle style, bool Matching, int width, int height)
        {
            // Success is judged only by whether the file exists after the call, so a file already
            // at fName also counts as success.
            PctView.SaveBitmapFile(mpct, fName, style, Convert.ToByte(Matching), 0, 0, width, height);
            return System.IO.File.Exists(fName);
        }
            
        /// <summary>
        /// 図面をメタファイルに変換して保存する。
        /// </summary>
        /// <param name="fName">ビットマップの保存先</param>
        /// <param name="style"></param>
        /// <param name="Matching"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private bool SaveMetaFile(string fName, DrawStyle style, bool Matching, int width, int height)
        {
            // Always returns true, whatever the native call did.
            PctView.SaveMetaFile(mpct, fName, style, Convert.ToByte(Matching), 0, 0, width, height);
            return true;
        }

        /// <summary>
        /// Does nothing unless the loaded file is .rk0, .kz0, .ant or .mnd.
        /// </summary>
        public void SetFillTexts(Dictionary<string, Color> fillTexts)
        {
            Valsano.Utils.PathString ps = new PathString(pctFileName);
            if (!ps.IsSameExt(".rk0") && !ps.IsSameExt(".kz0") && !ps.IsSameExt(".ant") && !ps.IsSameExt(".mnd"))
            {
                return;
            }
            PctViewFillTextStruct[] pctViewFillTexts = new PctViewFillTextStruct[fillTexts.Count];

            int count = 0;
            foreach (KeyValuePair<string, System.Drawing.Color> kvp in fillTexts)
            {
                // Each text is copied to unmanaged ANSI memory for the native call and freed again
                // once SetFillTexts returns.
                pctViewFillTexts[count].Text = Marshal.StringToHGlobalAnsi(kvp.Key);
                // The colour is packed with GDI32DLL.RGB from the R, G and B bytes; alpha is
                // dropped.
                pctViewFillTexts[count].Color = GDI32DLL.RGB(kvp.Value.R, kvp.Value.G, kvp.Value.B);
                count++;
            }
            PctView.SetFillTexts(mpct, pctViewFillTexts);
            foreach (PctViewFillTextStruct p in pctViewFillTexts)
            {
                Marshal.FreeHGlobal(p.Text);
            }
        }
        // 図面破棄ポインタ格納
        static List<nint> deleteList = new List<nint>();
    }
}
