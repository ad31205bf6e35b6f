// Stand-in for the commercial DotNetBar control library (DevComponents): a ComboBox that draws its items' text unless told not to.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>
    /// 項目の背景と文字を描くコンボボックス。IsDrawString が false なら文字を描かず、派生クラスの描画に任せる
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        /// <summary>項目の文字を描くか</summary>
        [DefaultValue(true)]
        public bool IsDrawString { get; set; } = true;

        /// <summary>
        /// 背景、（IsDrawString なら）文字、フォーカス枠を描いてから DrawItem を発生させる
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (IsDrawString && e.Index >= 0 && e.Index < Items.Count)
            {
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
