// Stand-in for the commercial DotNetBar control library (DevComponents): a Splitter that collapses and expands the
// control it sizes, with an arrow glyph in its middle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 描画情報（矢印の向きの基になる Dock）
    /// </summary>
    public class SplitterPaintInfo
    {
        /// <summary>矢印の向きの基になる Dock</summary>
        public DockStyle Dock { get; set; }

        /// <summary>展開されているか</summary>
        public bool Expanded { get; set; }
    }

    /// <summary>
    /// 対象のコントロールを畳んだり広げたりできるスプリッター
    /// </summary>
    public class ExpandableSplitter : Splitter
    {
        /// <summary>矢印の範囲の長さ</summary>
        private const int ArrowLength = 16;
        private bool m_Expanded = true;
        private Control m_CollapsedControl;

        /// <summary>畳んだり広げたりできるか</summary>
        public bool Expandable { get; set; } = true;

        /// <summary>矢印のクリックで畳む・広げるか</summary>
        public bool ExpandActionClick { get; set; } = true;

        /// <summary>ダブルクリックで畳む・広げるか</summary>
        public bool ExpandActionDoubleClick { get; set; }

        /// <summary>
        /// 対象のコントロールが広げられているか。false にすると対象を隠し、true で元に戻す
        /// </summary>
        public bool Expanded
        {
            get { return m_Expanded; }
            set
            {
                if (value == m_Expanded) return;
                if (value)
                {
                    if (m_CollapsedControl != null) m_CollapsedControl.Visible = true;
                    m_CollapsedControl = null;
                }
                else
                {
                    // This stub collapses the visible sibling whose edge touches the splitter.
                    // DotNetBar's ExpandableSplitter collapses the control set in its
                    // ExpandableControl property instead.
                    m_CollapsedControl = FindTarget();
                    if (m_CollapsedControl != null) m_CollapsedControl.Visible = false;
                }
                m_Expanded = value;
                Invalidate();
            }
        }

        /// <summary>
        /// スプリッターの Dock 側に接している、表示中の兄弟コントロール（Splitter が大きさを変える相手）
        /// </summary>
        private Control FindTarget()
        {
            if (Parent == null) return null;
            foreach (Control c in Parent.Controls)
            {
                if (c == this || !c.Visible) continue;
                switch (Dock)
                {
                    case DockStyle.Top: if (c.Bottom == Top) return c; break;
                    case DockStyle.Bottom: if (c.Top == Bottom) return c; break;
                    case DockStyle.Left: if (c.Right == Left) return c; break;
                    case DockStyle.Right: if (c.Left == Right) return c; break;
                }
            }
            return null;
        }

        /// <summary>
        /// 描画情報を返す
        /// </summary>
        protected virtual SplitterPaintInfo GetSplitterPaintInfo(Graphics g)
        {
            return new SplitterPaintInfo { Dock = Dock, Expanded = m_Expanded };
        }

        /// <summary>中央の矢印の範囲</summary>
        private Rectangle GetArrowBounds()
        {
            bool horizontal = Dock == DockStyle.Top || Dock == DockStyle.Bottom;
            return horizontal
                ? new Rectangle((Width - ArrowLength) / 2, 0, ArrowLength, Height)
                : new Rectangle(0, (Height - ArrowLength) / 2, Width, ArrowLength);
        }

        /// <summary>
        /// 中央に矢印を描く。広げているときは畳む向き（Dock 側）、畳んでいるときは逆向き
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Expandable) return;
            SplitterPaintInfo info = GetSplitterPaintInfo(e.Graphics);
            DockStyle dir = info.Dock;
            if (!info.Expanded)
            {
                dir = dir == DockStyle.Top ? DockStyle.Bottom : dir == DockStyle.Bottom ? DockStyle.Top
                    : dir == DockStyle.Left ? DockStyle.Right : dir == DockStyle.Right ? DockStyle.Left : dir;
            }
            Rectangle r = GetArrowBounds();
            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2, s = Math.Max(1, Math.Min(4, Math.Min(r.Width, r.Height) / 2));
            Point[] pts;
            switch (dir)
            {
                case DockStyle.Top: pts = new[] { new Point(cx - s, cy + s / 2), new Point(cx + s, cy + s / 2), new Point(cx, cy - s / 2) }; break;
                case DockStyle.Bottom: pts = new[] { new Point(cx - s, cy - s / 2), new Point(cx + s, cy - s / 2), new Point(cx, cy + s / 2) }; break;
                case DockStyle.Left: pts = new[] { new Point(cx + s / 2, cy - s), new Point(cx + s / 2, cy + s), new Point(cx - s / 2, cy) }; break;
                case DockStyle.Right: pts = new[] { new Point(cx - s / 2, cy - s), new Point(cx - s / 2, cy + s), new Point(cx + s / 2, cy) }; break;
                default: return;
            }
            e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, pts);
        }

        /// <summary>矢印のクリックで畳む・広げる</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (Expandable && ExpandActionClick && e.Button == MouseButtons.Left && GetArrowBounds().Contains(e.Location))
                Expanded = !Expanded;
            base.OnMouseClick(e);
        }

        /// <summary>ダブルクリックで畳む・広げる</summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (Expandable && ExpandActionDoubleClick && e.Button == MouseButtons.Left)
                Expanded = !Expanded;
            base.OnMouseDoubleClick(e);
        }
    }
}
