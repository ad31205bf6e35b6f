/*
 * Provides a text cell with a drop-down button that offers strings from a master list, plus the
 * column that installs it. Each button click builds a new DropDown文字列マスタForm seeded with the
 * cell's text and places it under the cell through DataGridViewEx. The cell then watches the
 * form's visibility to copy the chosen item into the editor or the cell. Values written outside
 * data loading are added to the master list, so typed entries become later choices.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls
{
  /// <summary>
  /// <see cref="DataGridViewUnitColumn"/> のセルオブジェクトを表します。
  /// </summary>
  public class DataGridViewUnitCell : Valsano.Controls.Grids.DataGridViewTextBoxDropDownButtonCell, Valsano.Controls.Grids.DataGridViewEx.IDataGridViewExCell
  {
    #region - フィールド -

    /// <summary>
    /// Master list passed to the column; Clone copies the reference, so cells made from one
    /// template share one list.
    /// </summary>
    private IComboBoxItemマスタ _マスタ;
    /// <summary>
    /// Last drop-down shown, kept so the next click can unhook and dispose it before creating
    /// another.
    /// </summary>
    private DropDown文字列マスタForm _ドロップ;

    #endregion

    /// <summary>
    /// <see cref="DataGridViewUnitCell"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DataGridViewUnitCell(IComboBoxItemマスタ マスタ)
      : this()
    {
      _マスタ = マスタ;
    }
    /// <summary>
    /// <see cref="DataGridViewUnitCell"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DataGridViewUnitCell()
    {
    }

    /// <summary>
    /// ドロップダウンボタンがクリックされた時に発生します。
    /// </summary>
    /// <param name="e"></param>
    protected override void OnDropDownButtonClick(DataGridViewCellMouseEventArgs e)
    {
      string initText = "";

      if (this.Value != null) { initText = this.Value.ToString(); }

      if (_ドロップ != null)
      {
        // Unhooking before Dispose means no later visibility change of the old form reaches this
        // cell.
        _ドロップ.VisibleChanged -= new EventHandler(_ドロップ_VisibleChanged);
        _ドロップ.Dispose();
      }

      _ドロップ = new DropDown文字列マスタForm(_マスタ, initText);

      // The cell's display rectangle, cut to the visible area (third argument true), is used to
      // place the drop-down.
      Rectangle cellrectangle
        = DataGridView.GetCellDisplayRectangle(  this.ColumnIndex, this.RowIndex, true);

      ((Valsano.Controls.Grids.DataGridViewEx)DataGridView)
        .SetDropDownControlBounds(_ドロップ, cellrectangle, true);

      _ドロップ.Show();    
      _ドロップ.BringToFront();
      // Subscribed after Show, so the handler reacts to the later change, such as closing, not to
      // the opening.
      _ドロップ.VisibleChanged += new EventHandler(_ドロップ_VisibleChanged);
    }

    /// <summary>
    /// <see cref="DataGridViewCell.Value"/> 値が設定される時に発生します。
    /// </summary>
    /// <param name="rowIndex">行インデックスを表す値です。</param>
    /// <param name="value">値です。</param>
    /// <returns></returns>
    protected override bool SetValue(int rowIndex, object value)
    {
      // While IsDataSetting is true, loaded values leave the list unchanged. Otherwise a non-empty
      // string not yet present, such as "kg", is appended once; null, empty or non-string values
      // are only stored.
      if (!IsDataSetting)
      {
        string val = value as string;
        if (!string.IsNullOrEmpty(val))
        {
          if (!_マスタ.Items.Contains(val))
          {
            _マスタ.Items.Add(val);
          }
        }
      }
     return base.SetValue(rowIndex, value);
    }

    /// <summary>
    /// データを設定中かどうかを示す値を取得、設定します。
    /// </summary>
    public bool IsDataSetting { get; set; }

    /// <summary>
    /// ドロップ ダウンが閉じた時のイベント
    /// </summary>
    private void _ドロップ_VisibleChanged(object sender, EventArgs e)
    {
      DropDown文字列マスタForm layout = sender as DropDown文字列マスタForm;
      // An index of -1 means nothing was chosen, so the cell stays as it was.
      if (layout.SelectedIndex > -1)
      {
        // 選択が変更された場合
        if (this.IsInEditMode)
        {
          this.DataGridView.EditingControl.Text = layout.SelectedItem.ToString();
          return;
        }

        SetValue_onDropDownClose(layout.SelectedItem);
      }
    }

    #region - IDataGridViewExCell メンバ -

    /// <summary>
    /// 値を削除する前に発生します。
    /// </summary>
    public bool OnDeleteValue()
    {
      return false;
    }

    /// <summary>
    /// クリップボードから値が貼り付けられる前に発生します。
    /// </summary>
    public bool OnPasteFromClipboard(string value, bool addRow)
    {
      return false;
    }

    /// <summary>
    /// 入力用の変換モードを取得します。
    /// </summary>
    public ImeMode ImeMode
    {
      get 
      {
        // Inherit takes the IME mode from the grid rather than fixing one for this cell.
        return System.Windows.Forms.ImeMode.Inherit; 
      }
    }

    #endregion

    /// <summary>
    /// このインスタンスを自身の複製で初期化します。
    /// </summary>
    public override object Clone()
    {
      DataGridViewUnitCell f = base.Clone() as DataGridViewUnitCell;
      f._マスタ = _マスタ;
      return f;
    }

  }


  /// <summary>
  /// データグリッドにおける文字列値の編集可能な列オブジェクトを表します。
  /// </summary>
  public class DataGridViewUnitColumn : Valsano.Controls.Grids.DataGridViewTextBoxDropDownButtonColumn
  {
    /// <summary>
    /// <see cref="DataGridViewUnitColumn"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DataGridViewUnitColumn(IComboBoxItemマスタ マスタ)
    {
      this.CellTemplate = new DataGridViewUnitCell(マスタ);
      SortMode = DataGridViewColumnSortMode.NotSortable;
    }
  }
}
