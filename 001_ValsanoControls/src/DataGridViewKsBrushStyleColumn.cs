/*
 * Column whose template is a DataGridViewKsBrushStyleCell, so new rows get copies of it; sorting
 * is disabled.
 */
using System.Windows.Forms;

namespace Valsano.Controls
{
    public class DataGridViewKsBrushStyleColumn : DataGridViewColumn
    {
        public DataGridViewKsBrushStyleColumn()
        {
            this.CellTemplate = new DataGridViewKsBrushStyleCell();
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
