/*
 * Paints a column header without its text and, when Image is set, draws that image centred in the
 * header bounds.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls.Grids
{
    public class DataGridViewColumnHeaderImageCell :DataGridViewColumnHeaderCell
    {
        #region Image プロパティ
        public Image Image { get; set; }
        #endregion

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Clearing the formatted value makes the base paint the header without its text, which
            // the image then replaces.
            formattedValue = null;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            DrawHeaderImage(graphics, cellBounds);      //イメージを表示する
        }

        /// <summary>
        /// ヘッダーにイメージを表示させる
        /// </summary>
        private void DrawHeaderImage(Graphics graphics, Rectangle cellBounds)
        {
            if (Image == null) return;

            // Integer division centres the image: a header 101 pixels wide at Left 0 with a
            // 16-pixel image gives 50 - 8 = 42.
            float X = cellBounds.Left + cellBounds.Width / 2 - Image.Width / 2;
            float Y = cellBounds.Top + cellBounds.Height / 2 - Image.Height / 2;

            graphics.DrawImage(Image, X, Y);
        }
    }
}
