/*
 * Defines a grid column whose cells are DataGridViewComboBoxExCell instances.
 */
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    public class DataGridViewComboBoxExColumn : DataGridViewColumn
    {
        public DataGridViewComboBoxExColumn()
        {
            CellTemplate = new DataGridViewComboBoxExCell();
        }
    }
}
