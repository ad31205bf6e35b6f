using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// <see cref="Valsano.Controls.Grids.DataGridViewTextBoxColumnEx"/> のセル (<see cref="System.Windows.Forms.DataGridViewTextBoxCell"/> のサブクラス)。
    /// </summary>
    public class DataGridViewTextBoxCellEx : DataGridViewTextBoxCell
    {
    }
}
