/*
 * Exposes a row's checked state by forwarding to its RowSelectHeaderCell, so IsSelected needs that
 * header cell type; setting it repaints the grid and raises IsSelectedChanged.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SelectHeaders;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// 行選択用のグリッド行
	/// </summary>
	public class DataSelectGridViewRow : DataGridViewRow
	{
        /// <summary>
        /// 行選択済みプロパティ
        /// </summary>
        [DefaultValue(true)]
        public bool IsSelected
        {
            get
            {
                return (HeaderCell as RowSelectHeaderCell).IsSelected;
            }
            set
            {
                (HeaderCell as RowSelectHeaderCell).IsSelected = value;
            }
        }
	}
}
