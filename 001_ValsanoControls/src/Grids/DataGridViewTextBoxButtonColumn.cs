/*
 * Defines two non-sortable text columns: one with DataGridViewTextBoxButtonCell cells, and a
 * calculator column whose DataGridViewCalculatorCell values are right-aligned through the column's
 * default cell style.
 */
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    public class DataGridViewTextBoxButtonColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewTextBoxButtonColumn()
        {
            CellTemplate = new DataGridViewTextBoxButtonCell();
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }

    public class DataGridViewCalculatorColumn : DataGridViewTextBoxButtonColumn
    {
        public DataGridViewCalculatorColumn()
        {
            CellTemplate = new DataGridViewCalculatorCell();
            SortMode = DataGridViewColumnSortMode.NotSortable;
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;    //右寄せをデフォルトに
        }
    }
}
