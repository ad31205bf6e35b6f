// Stand-in for the commercial DotNetBar control library (DevComponents): the gradient-and-border style of PanelEx and owner-drawn items.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 背景のグラデーション、枠線、文字色と配置を持つスタイル
    /// </summary>
    public class ItemStyle
    {
        /// <summary>文字の横方向の配置</summary>
        public StringAlignment Alignment { get; set; } = StringAlignment.Near;

        /// <summary>グラデーションの始まりの色</summary>
        public ColorEx BackColor1 { get; } = new ColorEx();

        /// <summary>グラデーションの終わりの色</summary>
        public ColorEx BackColor2 { get; } = new ColorEx();

        /// <summary>枠線の種類</summary>
        public eBorderType Border { get; set; }

        /// <summary>枠線の色</summary>
        public ColorEx BorderColor { get; } = new ColorEx();

        /// <summary>文字色</summary>
        public ColorEx ForeColor { get; } = new ColorEx();

        /// <summary>グラデーションの角度（度）</summary>
        public int GradientAngle { get; set; }

        /// <summary>
        /// 背景をグラデーションで塗り、枠線を引く
        /// </summary>
        public void Paint(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            Color c1 = BackColor1.GetColor(Color.Empty);
            Color c2 = BackColor2.GetColor(c1);
            if (!c1.IsEmpty)
            {
                using (Brush brush = c1 == c2 ? (Brush)new SolidBrush(c1) : new LinearGradientBrush(r, c1, c2, GradientAngle))
                {
                    g.FillRectangle(brush, r);
                }
            }
            if (Border == eBorderType.SingleLine)
            {
                using (Pen pen = new Pen(BorderColor.GetColor(SystemColors.ControlDark)))
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }
    }
}
