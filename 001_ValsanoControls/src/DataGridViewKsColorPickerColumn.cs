/*
 * Column whose template is a DataGridViewKsColorPickerCell, so new rows get copies of it; sorting
 * is disabled.
 */
using System.Windows.Forms;

namespace Valsano.Controls
{
    public class DataGridViewKsColorPickerColumn : DataGridViewColumn
    {
        public DataGridViewKsColorPickerColumn() 
        {
            this.CellTemplate = new DataGridViewKsColorPickerCell();
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
