// Stand-in for the commercial DotNetBar control library (DevComponents): a Panel painted with an ItemStyle.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Style のグラデーションと枠線で背景を描くパネル
    /// </summary>
    public class PanelEx : Panel
    {
        /// <summary>
        /// PanelEx クラスの新しいインスタンスを初期化します
        /// </summary>
        public PanelEx()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>下地の色（保持するだけ）</summary>
        public Color CanvasColor { get; set; }

        /// <summary>描画スタイル（保持するだけ）</summary>
        public eDotNetBarStyle ColorSchemeStyle { get; set; }

        /// <summary>背景のスタイル</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; } = new ItemStyle();

        /// <summary>
        /// 背景を Style で描く
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Style.Paint(e.Graphics, ClientRectangle);
        }
    }
}
