// Stand-in for the commercial DotNetBar control library (DevComponents): the background/border style of LabelX and MonthCalendarAdv.
using System.Drawing;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 背景色と辺ごとの枠線を持つスタイル
    /// </summary>
    public class ElementStyle
    {
        /// <summary>角の形</summary>
        public eCornerType CornerType { get; set; }

        /// <summary>背景色</summary>
        public Color BackColor { get; set; } = Color.Empty;
        /// <summary>背景色の配色の部位</summary>
        public eColorSchemePart BackColorSchemePart { get; set; }
        /// <summary>背景グラデーションの終わりの配色の部位</summary>
        public eColorSchemePart BackColor2SchemePart { get; set; }
        /// <summary>背景グラデーションの角度</summary>
        public int BackColorGradientAngle { get; set; }

        /// <summary>枠線の色</summary>
        public Color BorderColor { get; set; } = Color.Empty;
        /// <summary>枠線の配色の部位</summary>
        public eColorSchemePart BorderColorSchemePart { get; set; }
        /// <summary>枠線のグラデーションの角度</summary>
        public int BorderGradientAngle { get; set; }
        /// <summary>枠線の明るい側のグラデーションの角度</summary>
        public int BorderLightGradientAngle { get; set; }

        /// <summary>下辺の枠線</summary>
        public eStyleBorderType BorderBottom { get; set; }
        /// <summary>左辺の枠線</summary>
        public eStyleBorderType BorderLeft { get; set; }
        /// <summary>右辺の枠線</summary>
        public eStyleBorderType BorderRight { get; set; }
        /// <summary>上辺の枠線</summary>
        public eStyleBorderType BorderTop { get; set; }
        /// <summary>下辺の枠線の幅</summary>
        public int BorderBottomWidth { get; set; }
        /// <summary>左辺の枠線の幅</summary>
        public int BorderLeftWidth { get; set; }
        /// <summary>右辺の枠線の幅</summary>
        public int BorderRightWidth { get; set; }
        /// <summary>上辺の枠線の幅</summary>
        public int BorderTopWidth { get; set; }

        /// <summary>
        /// 枠線の設定された辺を描く
        /// </summary>
        internal void PaintBorder(Graphics g, Rectangle r)
        {
            Color color = BorderColor;
            if (color.IsEmpty) color = ColorEx.GetSchemeColor(BorderColorSchemePart);
            if (color.IsEmpty) color = SystemColors.ControlDark;
            using (SolidBrush brush = new SolidBrush(color))
            {
                if (BorderTop == eStyleBorderType.Solid && BorderTopWidth > 0)
                    g.FillRectangle(brush, r.Left, r.Top, r.Width, BorderTopWidth);
                if (BorderBottom == eStyleBorderType.Solid && BorderBottomWidth > 0)
                    g.FillRectangle(brush, r.Left, r.Bottom - BorderBottomWidth, r.Width, BorderBottomWidth);
                if (BorderLeft == eStyleBorderType.Solid && BorderLeftWidth > 0)
                    g.FillRectangle(brush, r.Left, r.Top, BorderLeftWidth, r.Height);
                if (BorderRight == eStyleBorderType.Solid && BorderRightWidth > 0)
                    g.FillRectangle(brush, r.Right - BorderRightWidth, r.Top, BorderRightWidth, r.Height);
            }
        }
    }
}
