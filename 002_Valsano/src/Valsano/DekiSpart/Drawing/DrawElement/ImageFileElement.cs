/*
 * Draws an image file inside a rectangle, either through a PctFigView viewer or through a GDI+
 * Image. With the viewer, the file is loaded once on the first draw, and any text fill colors are
 * applied at that point. Each later draw converts the millimetre rectangle to device pixels and
 * paints through the Graphics object's device context. Without the viewer, the file is opened,
 * drawn and disposed on every draw. UnmanageDispose frees the viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Drawing;
using System.Drawing;
using Valsano.Utils.Drawing;
using Valsano.Utils;

namespace Valsano.DekiSpart.Drawing.DrawElement
{
    /// <summary>
    /// [辞める]画像ファイルの描画エレメントクラス
    /// </summary>
    [Obsolete("KsGraphicFileElementを使用してください")]
    public class ImageFileElement : CustomImageElement
    {
        private string filename;
        /// <summary>
        /// Created lazily by DrawImage and kept until UnmanageDispose.
        /// </summary>
        PctFigView pctFigViewer = null;
        /// <summary>
        /// Chooses the drawing path; it is true unless a constructor is told otherwise.
        /// </summary>
        private bool 使用する;
        private Dictionary<string, Color> m_fillTexts;

        /// <summary>
        /// ImageFileElement
        /// </summary>
        public ImageFileElement(RectangleD rect, string filename)
            : this(rect, filename, true)
        {
            
        }

        /// <summary>
        /// Leaves the fill-text map null, so no fill colors are applied.
        /// </summary>
        public ImageFileElement(RectangleD rect, string filename, bool usePctView)
            : base(rect)
        {
            this.filename = filename;
            this.使用する = usePctView;
        }


        public ImageFileElement(RectangleD rect, string filename, bool usePctView, Dictionary<string, Color> fillTexts)
            : base(rect)
        {
            this.filename = filename;
            this.使用する = usePctView;
            // The dictionary is kept by reference. The viewer receives it only when it is created
            // on the first draw, while FillTextStrings and FillTextColors read it on every call.
            this.m_fillTexts = fillTexts;
        }
        #region デストラクタ

        public override void UnmanageDispose()
        {
            // Setting the field to null after disposing lets a later draw create a fresh viewer,
            // and keeps a second dispose from touching the old one.
            if (pctFigViewer != null)
            {
                pctFigViewer.Dispose();
                pctFigViewer = null;
            }
            base.UnmanageDispose();
        }

        #endregion

        /// <summary>
        /// 文字列のキーに対応する色を文字列の数を取得する
        /// </summary>
        /// <value>文字列のキーに対応する色を文字列の数</value>
        public string[] FillTextStrings
        {
            get 
            {
                // Returns the keys in dictionary enumeration order; with a null map the result is
                // an empty array.
                List<string> buffer = new List<string>();
                if (m_fillTexts != null)
                {
                    foreach (var item in m_fillTexts)
                    {
                        buffer.Add(item.Key);
                    }
                }
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// 文字列を塗りつぶす色の配列を取得する
        /// </summary>
        /// <value>文字列を塗りつぶす色の配列</value>
        public Color[] FillTextColors
        {
            get 
            {
                // Returns the values in the same enumeration order as FillTextStrings. As long as
                // the dictionary is not changed between the two calls, the same index pairs a text
                // with its color.
                List<Color> buffer = new List<Color>();
                if (m_fillTexts != null)
                {
                    foreach (var item in m_fillTexts)
                    {
                        buffer.Add(item.Value);
                    }
                }
                return buffer.ToArray();
            }
        }
        /// <summary>
        /// DrawImage
        /// </summary>
        protected override void DrawImage(RectangleD rect, System.Drawing.Graphics g, DrawInfo info)
        {
            // XOR drawing is skipped entirely, so the image does not appear in XOR passes.
            if (info.IsXORDraw)
            {
                return;
            }
            if (使用する)
            {
                if (this.pctFigViewer == null)
                {
                    this.pctFigViewer = new PctFigView();
                    this.pctFigViewer.Load(this.filename);
                    //背景色を指定して図面を白印刷するかどうか選択する
                    if (m_fillTexts != null && m_fillTexts.Count > 0)
                    {
                        this.pctFigViewer.SetFillTexts(m_fillTexts);
                    }
                }
                // The millimetre rectangle plus the transform offset is converted to device
                // pixels: left and top are rounded up, right and bottom truncated, and all
                // four are then rounded.
                int left = MathEx.RoundOff( MathEx.RoundUpDecimals((double)GraphicUtility.MillimeterToPixelF(rect.Left + g.Transform.OffsetX, g), 0));
                int top =  MathEx.RoundOff(MathEx.RoundUpDecimals((double)GraphicUtility.MillimeterToPixelF(rect.Top + g.Transform.OffsetY, g), 0));
                int right = MathEx.RoundOff(MathEx.TruncateDecimalsApprox((double)GraphicUtility.MillimeterToPixelF(rect.Right + g.Transform.OffsetX, g), 0));
                int bottom = MathEx.RoundOff(MathEx.TruncateDecimalsApprox((double)GraphicUtility.MillimeterToPixelF(rect.Bottom + g.Transform.OffsetY, g), 0));
                // The Graphics object must not be used while its HDC is held, so the HDC is
                // released right after the viewer has drawn.
                IntPtr hd = g.GetHdc();
                pctFigViewer.Draw(hd, DrawStyle.Color, true, left , top, right, bottom);
                g.ReleaseHdc(hd);
            }
            else
            {
                // The image is loaded from disk on each draw and disposed at once, so no file
                // handle is kept between draws.
                Image image1 = Image.FromFile(this.filename);
                g.DrawImage(image1, rect);
                image1.Dispose();
            }
        }
    }
}
