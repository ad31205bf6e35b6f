/*
 * Grid column whose cells edit a LineWidth value through the enum combo box cell; values are
 * right-aligned and the column cannot be sorted.
 */
using System.Windows.Forms;
using Valsano.Controls.Grids;

namespace Valsano.ZALSALIO.Forms.Controls
{
	/// <summary>
	/// ComboBoxEx を使用した LineWidth クラスの編集を行うカラム
	/// </summary>
	public class DataGridView線幅Column : DataGridViewColumn
	{
        /// <summary>
		/// DataGridView線幅Column構築
		/// </summary>
		public DataGridView線幅Column()
		{
			this.CellTemplate = new DataGridView線幅Cell();
			CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.SortMode = DataGridViewColumnSortMode.NotSortable;
		}
	}
}
