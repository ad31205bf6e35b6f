/*
 * Grid column whose cells are created from a DataGridViewKsDashStyleCell template and which cannot
 * be sorted by clicking its header.
 */
namespace Valsano.Controls
{
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Security.Permissions;

    public class DataGridViewKsDashStyleColumn:DataGridViewColumn
    {
        /// <summary>
        /// Constructor - creates required objects
        /// </summary>
        public DataGridViewKsDashStyleColumn()
        {
            CellTemplate = new DataGridViewKsDashStyleCell();
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
