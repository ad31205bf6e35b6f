/*
 * Read-only, full-row-select grid in which each row has its own selected flag, held in its row
 * header cell and separate from the grid's highlighted rows. A cell press records the pressed cell
 * and arms a pass. The next mouse-up toggles the flags of a row range, or of the highlighted rows
 * when Shift is held. It then refreshes the top-left header's select-all mode and raises
 * IsSelectedAllChanged. Space toggles the highlighted rows, and a top-left header click sets every
 * counted row at once.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Valsano.Controls.Grids
{
  /// <summary>
  /// 行選択可能なデータグリッドビューを表します。
  /// </summary>
  public class DataSelectGridViewEX : DataGridViewEx
  {
    #region - ローカル -

    /// <summary>
    /// Set by OnCellMouseDown and cleared by each mouse-up and by row-height or header-width
    /// changes, so a resize's release toggles nothing.
    /// </summary>
    bool 行選択中;

    /// <summary>
    /// Pixel of the last press, compared with the release point to detect a click that did not
    /// move.
    /// </summary>
    System.Drawing.Point マウスダウンLocation;
    /// <summary>
    /// Holds the column index in X and the row index in Y of the cell last pressed; -1 marks a
    /// header.
    /// </summary>
    System.Drawing.Point マウスアップLocation;

    /// <summary>
    /// Direction of the last toggle pass; navigation keys and unarmed releases reset it to None.
    /// </summary>
    SelectedRowsDirection 選択方向;

    private enum SelectedRowsDirection
    { 
      None = 0,
      Single = 1,
      MultiUp = 2,
      MultiDown = 3
    };


    #endregion

    /// <summary>
    /// <see cref="Valsano.Controls.Grids.DataSelectGridViewEX"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DataSelectGridViewEX()
      : this(null)
    {

    }

    /// <summary>
    /// データグリッドビューの新しいインスタンスの初期化
    /// </summary>
    public DataSelectGridViewEX(System.ComponentModel.IContainer container)
    {
      if (container != null) { container.Add(this); }

      // Every IsSelected read and every select-all update casts to these SelectHeaders types, so
      // the templates must stay as they are.
      this.RowTemplate = new DataSelectGridViewRowEX();
      this.RowTemplate.HeaderCell = new SelectHeaders.SelectImageRowHeaderCell();
      this.TopLeftHeaderCell = new SelectHeaders.TopLeftSelectHeaderCell();
      this.ReadOnly = true;
      this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

      this.AllowUserToAddRows = false;
      this.AllowUserToRowMove = false;

      // Hidden rows take part in select-all and in counts unless this is later set false.
      非可視行も全選択対象 = true;
    }


    /// <summary>
    /// 行の高さ変更時のイベント
    /// </summary>
    protected override void OnRowHeightChanged(DataGridViewRowEventArgs e)
    {
      行選択中 = false;
      base.OnRowHeightChanged(e);
    }

    /// <summary>
    /// 行ヘッダーの幅変更時のイベント
    /// </summary>
    protected override void OnRowHeadersWidthChanged(EventArgs e)
    {
      行選択中 = false;
      base.OnRowHeadersWidthChanged(e);
    }

    /// <summary>
    /// True when a Shift toggle continues the previous pass. Either the previous pass was single
    /// and the current one spans rows, or both span rows in the same direction. Example: MultiDown
    /// after MultiDown gives true; MultiUp after MultiDown gives false.
    /// </summary>
    private bool IsMultiSelectMode(SelectedRowsDirection direction)
    {
      if (選択方向 == SelectedRowsDirection.None) return false;

      if (選択方向 == SelectedRowsDirection.Single && direction != SelectedRowsDirection.Single) return true;
      else if (選択方向 != SelectedRowsDirection.Single && direction == 選択方向) return true;

      return false;
    }

    /// <summary>
    /// If the current row is the lower index of the highlighted rows' two ends, the range grew
    /// upward. Example: rows 3 to 6 highlighted with current row 3 gives MultiUp; current row 6
    /// gives MultiDown; one row or no current row gives Single.
    /// </summary>
    private SelectedRowsDirection GetSelectedRowsDirection()
    {
      if (SelectedRows.Count > 1 && CurrentRow != null)
      {
        if (CurrentRow.Index == Math.Min(SelectedRows[0].Index, SelectedRows[SelectedRows.Count - 1].Index))
        {
          return SelectedRowsDirection.MultiUp;
        }
        else
        {
          return SelectedRowsDirection.MultiDown;
        }
      }
      else
        return SelectedRowsDirection.Single;
    }


    /// <summary>
    /// マウスボタンが押されたときのイベント
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      マウスダウンLocation.X = e.Location.X;
      マウスダウンLocation.Y = e.Location.Y;
    }

    /// <summary>
    /// マウスボタンが離れた時のイベント
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      DataGridView.HitTestInfo _hitinfo = this.HitTest(e.X, e.Y);

      int rowIndex = _hitinfo.RowIndex;

      // Toggling needs IsResizable to accept the pressed column and a press on a data row, not on
      // the column header row.
      if (IsResizable(マウスアップLocation.X) && マウスアップLocation.Y != -1)
      {
        // A release on the exact press pixel counts as a click on the pressed row.
        if (マウスダウンLocation.X.Equals(e.X))
        {
          if (マウスダウンLocation.Y.Equals(e.Y))
          {
            rowIndex = マウスアップLocation.Y;
          }
        }

        // If the release is outside the rows, the range ends at the topmost highlighted row when
        // the release is within the header height, otherwise at the bottommost. Example: rows 2 to
        // 5 highlighted, release below the last row gives 5.
        if (rowIndex == -1 && SelectedRows.Count > 0)
        {
          var _rows = SelectedRows.Cast<DataGridViewRow>();
          if (e.Y <= this.TopLeftHeaderCell.Size.Height)
          {
            rowIndex = Math.Max(0, _rows.Min(p => p.Index));
          }
          else
          {
            rowIndex = Math.Min(this.RowCount - 1, _rows.Max(p => p.Index));
          }
        }

        if (rowIndex > -1)
        {
          if (行選択中)
          {
            SelectedRowsDirection _sd = GetSelectedRowsDirection();

            // Without Shift, every row between the pressed row and the release row flips; press
            // row 2, release on row 4 flips rows 2, 3 and 4. Ctrl also falls here.
            switch (ModifierKeys)
            {
              default:

                for (int i = Math.Min(rowIndex, マウスアップLocation.Y); i <= Math.Max(rowIndex, マウスアップLocation.Y); i++)
                {
                  (this.Rows[i] as DataSelectGridViewRowEX).IsSelected = !(this.Rows[i] as DataSelectGridViewRowEX).IsSelected;
                }

                break;

              // With Shift each highlighted row flips, except that a continuing pass skips the end
              // opposite the current row, so that anchor keeps its earlier state.
              case Keys.Shift:

                DataGridViewRow _un = null;

                if (IsMultiSelectMode(_sd))
                {
                  _un = ((CurrentRow == SelectedRows[0]) ? SelectedRows[SelectedRows.Count - 1] : SelectedRows[0]);
                }

                foreach (var item in SelectedRows)
                {
                  if (item != _un)
                  {
                    (item as DataSelectGridViewRowEX).IsSelected = !(item as DataSelectGridViewRowEX).IsSelected;
                  }
                }

                break;
            }

            選択方向 = _sd;

            // Clearing and restoring CurrentCell keeps the same position while running the grid's
            // leave and enter handling again.
            var _cc = CurrentCell;

            this.CurrentCell = null;

            this.CurrentCell = _cc;
          }
          else
          {
            選択方向 = SelectedRowsDirection.None;
          }
        }
      }


      // Runs on every release, including the ones that toggled nothing.
      this.UpdateAllSelectMode();

      行選択中 = false;

      base.OnMouseUp(e);

      // Raised only after the base mouse-up has finished.
      this.OnIsSelectedAllChanged(this);
    }

    /// <summary>
    /// Returns false for a data-column press on an editable grid, and for a row-header press (-1)
    /// when row moving is allowed; anything else passes.
    /// </summary>
    private bool IsResizable(int x)
    {
      if (!ReadOnly && x != -1)
      {
        return false;
      }

      if (AllowUserToRowMove)
      {
        if (x == -1)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// セル上でポインタボタンが押されたときのイベント
    /// </summary>
    protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
    {
      マウスアップLocation.X = e.ColumnIndex;
      マウスアップLocation.Y = e.RowIndex;

      // A top-left header click with the default cursor applies the header's mode to each counted
      // row. UpdateAllSelectMode then flips the mode for the next click: after selecting all, the
      // count is above zero, so the mode becomes false.
      if (e.RowIndex == -1 && e.ColumnIndex == -1 && Cursor == Cursors.Default)
      {
        bool _all = ((SelectHeaders.TopLeftSelectHeaderCell)this.TopLeftHeaderCell).AllSelectMode;
        foreach (DataSelectGridViewRowEX _row in Rows)
        {
          if (非可視行も全選択対象 || _row.Visible)
          {
            _row.IsSelected = _all;
          }
        }
      }
      this.UpdateAllSelectMode();
      // Arms the toggle that the following OnMouseUp performs.
      行選択中 = true;
      base.OnCellMouseDown(e);
    }

    /// <summary>
    /// キーが押されたときのイベント
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
      {
        // Resetting to None makes the next Shift toggle a fresh pass rather than a continuation.
        選択方向 = SelectedRowsDirection.None;
      }
      else if (e.KeyCode == Keys.Space)
      {
        // Space records the direction and flips each highlighted row before the base handler runs;
        // the select-all event follows it.
        選択方向 = GetSelectedRowsDirection();
        foreach (var item in SelectedRows)
        {
          (item as DataSelectGridViewRowEX).IsSelected = !(item as DataSelectGridViewRowEX).IsSelected;
        }
        this.UpdateAllSelectMode();
      }

      base.OnKeyDown(e);

      if (e.KeyCode == Keys.Space)
      {
        OnIsSelectedAllChanged(this);
      }
    }


    /// <summary>
    /// 全選択状態を更新する
    /// </summary>
    public void UpdateAllSelectMode()
    {      
      ((SelectHeaders.TopLeftSelectHeaderCell)this.TopLeftHeaderCell).AllSelectMode = (this.GetSelectCount() == 0);
    }

    /// <summary>
    /// 全選択状態を設定する
    /// </summary>
    public void SetAllSelectMode(bool AllSelect)
    {
      ((SelectHeaders.TopLeftSelectHeaderCell)this.TopLeftHeaderCell).AllSelectMode = AllSelect;
    }

    /// <summary>
    /// 選択された行数を取得する
    /// </summary>
    public int GetSelectCount()
    {
      // Applies the same visibility rule as the select-all click, so the header mode and the count
      // agree.
      int cnt = 0;

      foreach (DataSelectGridViewRowEX _row in Rows)
      {
        if ((非可視行も全選択対象 || _row.Visible) && _row.IsSelected)
        {
          cnt++;
        }
      }

      return cnt;
    }


    /// <summary>
    /// 行の選択状態が変化している最中に発生するイベント
    /// </summary>
    [System.ComponentModel.Category("動作")]
    [System.ComponentModel.Description("行の選択状態が変化している最中のイベント")]
    public event DataSelectGridViewEXIsSelectedChangingEventHandler IsSelectedChanging;

    /// <summary>
    /// <see cref="DataSelectGridViewEX.IsSelectedChanging"/> イベントを発生させます。
    /// </summary>
    public virtual void OnIsSelectedChanging(object sender,
      DataSelectGridViewEXIsSelectedChangingEventArgs e)
    {
      if (IsSelectedChanging != null) { IsSelectedChanging(sender, e); }
    }



    /// <summary>
    /// 行の選択状態が変化した直後に発生するイベント
    /// </summary>
    [System.ComponentModel.Category("動作")]
    [System.ComponentModel.Description("行の選択状態が変化した直後のイベント")]
    public event DataSelectGridViewEXIsSelectedChangedEventHandler IsSelectedChanged;

    /// <summary>
    /// <see cref="DataSelectGridViewEX.IsSelectedChanged"/> イベントを発生させます。
    /// </summary>
    public virtual void OnIsSelectedChanged(object sender, DataSelectGridViewEventArgs e)
    {
      if (IsSelectedChanged != null) { IsSelectedChanged(sender, e); }
    }




    /// <summary>
    /// 行の選択状態が全て変化した直後に発生するイベント(MouseUPの後に発生)
    /// </summary>
    [System.ComponentModel.Category("動作")]
    [System.ComponentModel.Description("行の選択状態が全て変化した直後のイベント（MouseUPの後に発生）")]
    public event DataSelectGridViewEXIsSelectedAllChangedEventHandler IsSelectedAllChanged;

    /// <summary>
    /// <see cref="DataSelectGridViewEX.IsSelectedAllChanged"/> イベントを発生させます。
    /// </summary>
    public virtual void OnIsSelectedAllChanged(object sender)
    {
      if (IsSelectedAllChanged != null) { IsSelectedAllChanged(sender); }
    }



    /// <summary>
    /// 非可視行も全選択対象かどうかを取得または設定する
    /// </summary>
    [System.ComponentModel.Category("動作")]
    [System.ComponentModel.DefaultValue(true)]
    public bool 非可視行も全選択対象 { get; set; }
  }
}
