/*
 * Read-only text cell that displays the tree depth of its row, counted from one and centered.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SelectHeaders
{
    internal class LevelCell : DataGridViewTextBoxCell { 
        public LevelCell() {
            this.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }
        protected override object GetValue(int rowIndex)
        {
            // Negative row indices, such as a shared or template row, show nothing.
            if (rowIndex < 0) return "";
            Valsano.Controls.Grids.DataTreeGridViewNodeRow row = (this.DataGridView.Rows[rowIndex] as Valsano.Controls.Grids.DataTreeGridViewNodeRow);
            // The new-row placeholder and rows that are not tree node rows also show an empty
            // string.
            if (row == null || row.IsNewRow) return "";
            // Level is zero-based, so a top-level row shows "1" and its children show "2".
            return (row.Level + 1).ToString();
        }
        protected override void Paint(
            System.Drawing.Graphics graphics,
            System.Drawing.Rectangle clipBounds,
            System.Drawing.Rectangle cellBounds, int rowIndex,
            System.Windows.Forms.DataGridViewElementStates cellState,
            object value,
            object formattedValue, string errorText,
            System.Windows.Forms.DataGridViewCellStyle cellStyle,
            System.Windows.Forms.DataGridViewAdvancedBorderStyle advancedBorderStyle,  System.Windows.Forms.DataGridViewPaintParts paintParts) {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
