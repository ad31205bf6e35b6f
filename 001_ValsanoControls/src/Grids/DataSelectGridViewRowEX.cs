/*
 * Row type whose IsSelected flag lives in its SelectImageRowHeaderCell, so the row only forwards
 * reads and writes to its header cell.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
  /// <summary>
  /// <see cref="DataSelectGridViewEX"/> の行オブジェクトを表します。
  /// </summary>
  public class DataSelectGridViewRowEX : DataGridViewRow
  {
    /// <summary>
    /// 指定した行が現在選択されているかどうかを示す値を取得、設定します。
    /// </summary>
    [DefaultValue(true)]
    public bool IsSelected
    {
      get { return ((SelectHeaders.SelectImageRowHeaderCell)HeaderCell).IsSelected; }
      set { ((SelectHeaders.SelectImageRowHeaderCell)HeaderCell).IsSelected = value; }
    }
  }
}
