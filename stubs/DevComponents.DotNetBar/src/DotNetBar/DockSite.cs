// Stand-in for the commercial DotNetBar control library (DevComponents): a docked site that the user resizes by
// dragging its inner edge; the new size is applied when the mouse button is released.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 端に貼り付き、内側の縁をドラッグして幅（高さ）を変えられる領域
    /// </summary>
    public class DockSite : Control
    {
        /// <summary>ドラッグできる縁の幅</summary>
        private const int SplitterSize = 4;
        private bool m_Resizing;
        private Point m_StartPoint;
        private Size m_StartSize;

        /// <summary>
        /// 位置が内側の縁の上か
        /// </summary>
        private bool IsOnSplitter(Point p)
        {
            switch (Dock)
            {
                case DockStyle.Left: return p.X >= Width - SplitterSize;
                case DockStyle.Right: return p.X < SplitterSize;
                case DockStyle.Top: return p.Y >= Height - SplitterSize;
                case DockStyle.Bottom: return p.Y < SplitterSize;
                default: return false;
            }
        }

        /// <summary>縁の上で左ボタンが押されたらドラッグを始める</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && IsOnSplitter(e.Location))
            {
                m_Resizing = true;
                m_StartPoint = PointToScreen(e.Location);
                m_StartSize = Size;
                Capture = true;
            }
            base.OnMouseDown(e);
        }

        /// <summary>縁の上ではサイズ変更のカーソルにする</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!m_Resizing)
            {
                bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
                Cursor = IsOnSplitter(e.Location) ? (vertical ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
            }
            base.OnMouseMove(e);
        }

        /// <summary>ドラッグ中ならボタンを離した位置で幅（高さ）を決める</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_Resizing)
            {
                m_Resizing = false;
                Capture = false;
                Point p = PointToScreen(e.Location);
                int dx = p.X - m_StartPoint.X, dy = p.Y - m_StartPoint.Y;
                switch (Dock)
                {
                    case DockStyle.Left: Width = System.Math.Max(0, m_StartSize.Width + dx); break;
                    case DockStyle.Right: Width = System.Math.Max(0, m_StartSize.Width - dx); break;
                    case DockStyle.Top: Height = System.Math.Max(0, m_StartSize.Height + dy); break;
                    case DockStyle.Bottom: Height = System.Math.Max(0, m_StartSize.Height - dy); break;
                }
            }
            base.OnMouseUp(e);
        }
    }
}
