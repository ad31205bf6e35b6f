/*
 * Shows a DashStyle value in a grid cell as a black sample line drawn in that style, and edits it
 * in a DataGridViewKsDashStyleEditingControl. InitializeEditingControl gives the editor the grid
 * and the current value. Paint then draws the line over the background and borders that the base
 * cell paints.
 */
namespace Valsano.Controls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Value が DashStyle のセル。文字の代わりにその線種の線を描き、DataGridViewKsDashStyleEditingControl で編集します
    /// </summary>
    public class DataGridViewKsDashStyleCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // 基底の初期化の後では Mono の EditingControl が null になるので先に取る
            DataGridViewKsDashStyleEditingControl editingControl = DataGridView.EditingControl as DataGridViewKsDashStyleEditingControl;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // 選択の変更をグリッドへ知らせるので、グリッドを先に渡しておく
            editingControl.EditingControlDataGridView = DataGridView;
            // Values that are not a DashStyle, such as null or DBNull, give the editor no selected
            // item.
            editingControl.SelectedItem = this.Value is DashStyle ? this.Value : null;
        }

        public override Type EditType
        {
            get { return typeof(DataGridViewKsDashStyleEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(DashStyle); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Without ContentForeground the base class draws no text, which leaves room for the
            // sample line.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if (!(value is DashStyle)) return;
            using (Pen pen = new Pen(Color.Black))
            {
                pen.DashStyle = (DashStyle)value;
                // The line runs across the vertical middle: a cell with Top 40 and Height 21 gets
                // y = 40 + 10 = 50, drawn from Left + 2 to Right − 4.
                int y = cellBounds.Top + cellBounds.Height / 2;
                graphics.DrawLine(pen, cellBounds.Left + 2, y, cellBounds.Right - 4, y);
            }
        }
    }
}
