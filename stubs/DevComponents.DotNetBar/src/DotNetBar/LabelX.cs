// Stand-in for the commercial DotNetBar control library (DevComponents): a Label with a background style that paints its borders.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 背景スタイル（辺ごとの枠線）と縦方向の配置を持つラベル
    /// </summary>
    public class LabelX : Label
    {
        /// <summary>背景スタイル</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>折り返して表示するか（保持するだけ。Label は AutoSize でなければ折り返す）</summary>
        public bool WordWrap { get; set; }

        /// <summary>
        /// 文字の縦方向の配置。TextAlign の縦の成分を置き換える
        /// </summary>
        public StringAlignment TextLineAlignment
        {
            get
            {
                int a = (int)TextAlign;
                if (a >= (int)ContentAlignment.BottomLeft) return StringAlignment.Far;
                if (a >= (int)ContentAlignment.MiddleLeft) return StringAlignment.Center;
                return StringAlignment.Near;
            }
            // Setting this rewrites TextAlign and keeps only its horizontal part. In DotNetBar,
            // LabelX keeps TextLineAlignment as a property of its own, apart from the horizontal
            // alignment.
            set
            {
                int a = (int)TextAlign;
                // ContentAlignment は上・中・下の各段が 4 ビットずつ、左・中・右が 1,2,4
                int horizontal = (a | (a >> 4) | (a >> 8)) & 0x7;
                int shift = value == StringAlignment.Near ? 0 : value == StringAlignment.Center ? 4 : 8;
                TextAlign = (ContentAlignment)(horizontal << shift);
            }
        }

        /// <summary>
        /// 背景色があれば塗る
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (!BackgroundStyle.BackColor.IsEmpty)
            {
                using (SolidBrush brush = new SolidBrush(BackgroundStyle.BackColor))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// 文字の後に枠線を描く
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            BackgroundStyle.PaintBorder(e.Graphics, ClientRectangle);
        }
    }
}
