/*
 * Column whose template is a DataGridViewDateTimeSelectorCell, so new rows get copies of that
 * cell; sorting is disabled.
 */
using System.Windows.Forms;

namespace Valsano.Controls
{
    public class DataGridViewDateTimeSelectorColumn : DataGridViewColumn
    {
        public DataGridViewDateTimeSelectorColumn()
        {
            this.CellTemplate = new DataGridViewDateTimeSelectorCell();
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
