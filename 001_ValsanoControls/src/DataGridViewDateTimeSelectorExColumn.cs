/*
 * Grid column whose cells are created from a DataGridViewDateTimeSelectorExCell template, so each
 * added row gets that cell type, with cell content right-aligned by default.
 */
using System.Windows.Forms;

namespace Valsano.Controls
{
  /// <summary>
  /// 改善されたデータグリッドの日付選択列を表します。
  /// </summary>
  public class DataGridViewDateTimeSelectorExColumn : DataGridViewColumn
  {
    /// <summary>
    /// <see cref="Valsano.Controls.DataGridViewDateTimeSelectorExColumn"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DataGridViewDateTimeSelectorExColumn()
    {
      this.CellTemplate = new DataGridViewDateTimeSelectorExCell();
      DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
    }
  }
}
