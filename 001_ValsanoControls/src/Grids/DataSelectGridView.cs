/*
 * Read-only, full-row grid in which each row has its own checked state, shown as a mark in its row
 * header and kept apart from the grid's built-in selection. A cell mouse down records the pressed
 * cell and arms rowSelectFlag; the next mouse up inverts rows between press and release and then
 * disarms it. Resizing rows or the header column also disarms it. A press on the top-left header
 * checks or clears all counted rows, and after each gesture UpdateAllSelectMode puts that header
 * in select-all mode whenever no counted row is checked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Diagnostics.Contracts;
using SelectHeaders;
using System.ComponentModel;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// 行選択用のグリッドコントロール
	/// </summary>
	public class DataSelectGridView : DataGridViewEx
	{
		/// <summary>
		/// Mouse up toggles rows only while this is set.
		/// </summary>
		private bool rowSelectFlag = false; // 行選択開始フラグ
		/// <summary>
		/// X is the pressed column index and Y the pressed row index, with -1 meaning a header.
		/// </summary>
		private Point downCell = new Point();   // 押下時のセル情報保持用

        /// <summary>
		/// DataSelectGridView構築
		/// </summary>
		public DataSelectGridView()
            : this(null)
		{
        }

        public DataSelectGridView(System.ComponentModel.IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            // Rows made from this template carry a RowSelectHeaderCell, which
            // DataSelectGridViewRow.IsSelected forwards to.
            this.RowTemplate = new DataSelectGridViewRow();
            this.RowTemplate.HeaderCell = new RowSelectHeaderCell();
            this.TopLeftHeaderCell = new TopLeftSelectHeaderCell();

            this.ReadOnly = true;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.AllowUserToAddRows = false;
            this.AllowUserToRowMove = false;
            非可視行も全選択対象 = true;
        }

        /// <summary>
        /// 行の高さ変更時の処理
        /// </summary>
        /// <param name="e">高さ変更時のイベント情報</param>
		protected override void OnRowHeightChanged(DataGridViewRowEventArgs e)
		{
			// 行選択モードをデフォルト（選択解除）に戻す
            rowSelectFlag = false;

			base.OnRowHeightChanged(e);
		}

        /// <summary>
        /// 行ヘッダー幅変更時の処理
        /// </summary>
        /// <param name="e">ヘッダー幅変更時のイベント情報</param>
		protected override void OnRowHeadersWidthChanged(System.EventArgs e)
		{
			// 行選択モードをデフォルト（選択解除）に戻す
			rowSelectFlag = false;

			base.OnRowHeadersWidthChanged(e);
		}

        /// <summary>
        /// マウス離す時のイベント処理
        /// </summary>
        /// <param name="e">マウス離す時のイベント情報</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			HitTestInfo hti = this.HitTest(e.X, e.Y);
			int RowIndex = hti.RowIndex;
            // A gesture counts only if it began in a selectable column and below the column
            // headers.
            if (IsSelectable(downCell.X) && downCell.Y != -1)
            {
                // 選択ヘッダ位置から選択行が存在する場合
                if (RowIndex == -1 && this.SelectedRows.Count > 0)
                {
                    // When the release falls outside any row, a release at or above the header
                    // height ends the range at the first selected row and any other release ends
                    // it at the last. For example, pressing row 5 and releasing below the grid
                    // with rows 3 to 8 selected covers rows 5 to 8.
                    var selectedRows = this.SelectedRows.Cast<DataGridViewRow>();
                    if (e.Y <= this.TopLeftHeaderCell.Size.Height)
                    {
                        // 最初の選択行
                        RowIndex = Math.Max(0, selectedRows.Min(p => p.Index));
                    }
                    else
                    {
                        // 最終の選択行
                        RowIndex = Math.Min(this.RowCount - 1, selectedRows.Max(p => p.Index));
                    }
                }
                if (RowIndex > -1 && rowSelectFlag)
                {
                    Keys modifierKeys = Control.ModifierKeys;
                    // With exactly Shift held, each row of the grid's own selection is inverted;
                    // otherwise pressing row 2 and releasing on row 5 inverts rows 2 to 5, in
                    // either drag direction.
                    if (modifierKeys == Keys.Shift)
                    {
                        foreach (var row in this.SelectedRows)
                        {
                            (row as DataSelectGridViewRow).IsSelected = !(row as DataSelectGridViewRow).IsSelected;
                        }
                    }
                    else
                    {
                        // 押した位置から離れた位置までを反転
                        for (int i = Math.Min(RowIndex, downCell.Y); i <= Math.Max(RowIndex, downCell.Y); i++)
                        {
                            (this.Rows[i] as DataSelectGridViewRow).IsSelected = !(this.Rows[i] as DataSelectGridViewRow).IsSelected;
                        }
                    }
                }
            }
            // Runs after every mouse up, handled or not, so the top-left mode tracks the checked
            // count.
            UpdateAllSelectMode();
            rowSelectFlag = false;
		}

        /// <summary>
        /// On an editable grid only the row-header column (-1) counts, and not even that when rows
        /// can be dragged; on a read-only grid any column counts, except the row header when rows
        /// can be dragged.
        /// </summary>
        private bool IsSelectable(int columnIndex)
        {
            if (this.ReadOnly != true)
            {
                // 通常は禁止
                if (columnIndex != -1)
                {
                    return false;
                }
                if (this.AllowUserToRowMove)
                {
                    // 行ヘッダー部は行のドラッグ移動の可能性があるため禁止
                    return false;
                }

                return true;
            }
            if (this.AllowUserToRowMove)
            {
                return columnIndex != -1;
            }

            return true;
        }

        /// <summary>
        /// セルマウス押下時の処理
        /// </summary>
        /// <param name="e">マウス押下時のセル情報</param>
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseDown(e);

			// セルの位置を呼堪
			downCell.X = e.ColumnIndex;
			downCell.Y = e.RowIndex;

            //左上のセルが押下された場合は、全選択か全クリアを行う
            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                var ds = this.TopLeftHeaderCell as TopLeftSelectHeaderCell;
                bool val = ds.AllSelectMode;
                // In select-all mode every counted row is checked, otherwise every counted row is
                // cleared; the loop relies on every row being a DataSelectGridViewRow.
                foreach (DataSelectGridViewRow row in this.Rows)
                {
                    // 非表示行を全選択対象から外す場合の処理
                    if (非可視行も全選択対象 || row.Visible)
                    {
                        row.IsSelected = val;
                    }
                }
            }

            // After a select-all the count is nonzero, so the header switches to clear mode; after
            // a clear it returns to select-all.
            UpdateAllSelectMode();

			// Also armed by a top-left press, but that press's -1 row makes mouse up skip the
			// toggling.
			rowSelectFlag = true;
		}

		/// <summary>
		/// 全選択状態を更新する。（全行非選択になった場合は全選択状態にする）
		/// </summary>
		public void UpdateAllSelectMode()
		{
            // 全選択状態を更新する。（全行非選択になった場合は全選択状態にする）
            ((this.TopLeftHeaderCell as TopLeftSelectHeaderCell)).AllSelectMode = GetSelectCount() == 0;
        }

		public void SetAllSelectMode(bool AllSelect)
		{
            ((this.TopLeftHeaderCell as TopLeftSelectHeaderCell)).AllSelectMode =  AllSelect;
        }

		/// <summary>
		/// 選択されている行数を返します
		/// </summary>
		/// <returns></returns>
		public int GetSelectCount()
        {
            int totalSelect = 0;
            // Counts the same rows that select-all affects, so hidden rows are skipped when
            // 非可視行も全選択対象 is false.
            foreach (DataSelectGridViewRow row in this.Rows)
            {
                // 非可視行をカウントをする場合の処理
                if (非可視行も全選択対象 || row.Visible)
                {
                    if (row.IsSelected)
                    {
                        totalSelect++;
                    }
                }
            }

            return totalSelect;
        }

        #region override Event

        [Category("動作"), Description("行の選択状態が変化した直後のイベント")]
        public event DataSelectGridViewIsSelectedChangedEventHandler IsSelectedChanged;

        /// <summary>
        /// 行の選択状態が変化した直後のイベントを呼び出す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnIsSelectedChanged(object sender, DataSelectGridViewEventArgs e)
        {
            if (IsSelectedChanged != null)
            {
                IsSelectedChanged(sender, e );
            }
        }
        #endregion

        /// <summary>
        /// 非表示行も全選択対象
        /// </summary>
        [Category("動作"), DefaultValue(true)]
        public bool 非可視行も全選択対象 { get; set; }
    }
}
