using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// <see cref="Valsano.Controls.Grids.DataGridViewTextBoxCellEx"/> を使用する
    /// <see cref="System.Windows.Forms.DataGridViewTextBoxColumn"/> のサブクラスを表します。
    /// </summary>
  public class DataGridViewTextBoxColumnEx : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// <see cref="Valsano.Controls.Grids.DataGridViewTextBoxColumnEx"/> クラスのインスタンスを初期化します。
        /// </summary>
        public DataGridViewTextBoxColumnEx()
        {
          // New cells are cloned from this template, and the column is made non-sortable, so
          // clicking the header never reorders rows.
          this.CellTemplate = new DataGridViewTextBoxCellEx();
          SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }
}
