/*
 * Shows a KsBrushStyle value in a grid cell as a black fill sample instead of text, and edits it
 * in a DataGridViewKsBrushStyleEditingControl. InitializeEditingControl hands the grid and the
 * current value to the editing control. Paint lets the base cell draw the background and borders,
 * then fills a swatch with a KsBrush of that style.
 */
namespace Valsano.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Valsano.Drawing.Style;

    /// <summary>
    /// Value が KsBrushStyle のセル。文字の代わりに塗りの見本を描き、DataGridViewKsBrushStyleEditingControl で編集します
    /// </summary>
    public class DataGridViewKsBrushStyleCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // 基底の初期化の後では Mono の EditingControl が null になるので先に取る
            DataGridViewKsBrushStyleEditingControl editingControl = DataGridView.EditingControl as DataGridViewKsBrushStyleEditingControl;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // 選択の変更をグリッドへ知らせるので、グリッドを先に渡しておく
            editingControl.EditingControlDataGridView = DataGridView;
            // Any value that is not a KsBrushStyle, including null or DBNull, leaves the editor
            // with no selected item.
            editingControl.SelectedItem = this.Value is KsBrushStyle ? this.Value : null;
        }

        public override Type EditType
        {
            get { return typeof(DataGridViewKsBrushStyleEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(KsBrushStyle); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // ContentForeground is masked out, so the base class paints the background, selection
            // and borders but not the formatted text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if (!(value is KsBrushStyle)) return;
            KsBrush brush = new KsBrush();
            brush.BrushStyle = (KsBrushStyle)value;
            brush.Color = Color.Black;
            // Inset by one pixel at the top left and shrunk by four: a 100 × 20 cell at (0, 0)
            // gives a 96 × 16 swatch from (1, 1), and its outline stays inside the cell.
            Rectangle rect = new Rectangle(cellBounds.X + 1, cellBounds.Y + 1, cellBounds.Width - 4, cellBounds.Height - 4);
            graphics.FillRectangle(brush.Brush, rect);
            graphics.DrawRectangle(Pens.Black, rect);
        }
    }
}
