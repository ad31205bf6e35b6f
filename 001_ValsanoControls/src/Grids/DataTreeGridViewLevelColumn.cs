/*
 * Read-only, unsortable text column whose cells are LevelCell, so each row shows its tree level
 * number.
 */
namespace Valsano.Controls.Grids
{
    public class DataTreeGridViewLevelColumn : System.Windows.Forms.DataGridViewTextBoxColumn
    {
        public DataTreeGridViewLevelColumn() {
            this.CellTemplate = new SelectHeaders.LevelCell();
            this.ValueType = CellTemplate.ValueType;
            SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            ReadOnly = true;
        }
    }
}
