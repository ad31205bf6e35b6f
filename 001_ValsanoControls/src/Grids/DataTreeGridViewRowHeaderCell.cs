/*
 * Row header cell for a tree grid that lets the user drag rows to a new position in the tree, and
 * that expands a collapsed parent row once the pointer has rested over it during a drag.
 * DragingStart widens the selection to each selected row's children before the base drag begins.
 * DoRowMove takes the target index and the rows to move. It drops rows whose ancestor is also
 * moving and rows that sit next to the target, then raises the cancellable OnUserRowMoving. It
 * reinserts each remaining row into the tree nodes relative to the row above the target, and
 * finally raises OnUserRowMoved. The mouse-move handler and a timer share mouseOverExpandRow, and
 * both mouse-up and each timer tick clear it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Valsano.Win32;
using DockStyle = System.Windows.Forms.DockStyle;
using Form = System.Windows.Forms.Form;
using Keys = System.Windows.Forms.Keys;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// ツリー表行をドラッグで上下に移動するためのヘッダセルクラスです。
    /// </summary>
    public class DataTreeGridViewRowHeaderCell : DataGridViewExRowHeaderCell
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public DataTreeGridViewRowHeaderCell()
        {
            // マウスオーバー展開処理
            mouseOverExpandTimer = new Timer();
            // The pointer must stay over one collapsed parent row for this interval before the
            // tick expands it.
            mouseOverExpandTimer.Interval = 1000; // デフォルト1秒
            mouseOverExpandTimer.Tick += new EventHandler(mouseOverExpandTimer_Tick);
        }

        #endregion

        #region 下請メソッド
        /// <summary>
        /// 行移動モードを開始します。
        /// </summary>
        /// <remarks>
        /// ドラッグ範囲は選択範囲が再設定されます。
        /// </remarks>
        /// <param name="x">現在のマウス位置</param>
        /// <param name="y">現在のマウス位置</param>
        protected override void DragingStart(Int32 x, Int32 y)
        {
            // 行移動開始、選択行の子行を選択する
            List<DataTreeGridViewNodeRow> childRows = new List<DataTreeGridViewNodeRow>();
            // SelectedRows is copied into a list first because SelectAllChild adds rows to the
            // selection while the loop would still be reading it. Every selected row must be a
            // DataTreeGridViewNodeRow, or the cast throws.
            foreach (DataTreeGridViewNodeRow row in DataGridViewEx.SelectedRows)
            {
                childRows.Add(row);
            }
            foreach (DataTreeGridViewNodeRow row in childRows)
            {
                row.SelectAllChild();
            }

            base.DragingStart(x, y);
        }

        /// <summary>
        /// 選択された行を、指定の行に移動します。
        /// </summary>
        /// <param name="iTargetRow">指定された行</param>
        /// <param name="moveRows">移動対象の行</param>
        public override void DoRowMove(Int32 iTargetRow, List<DataGridViewRow> moveRows)
        {
            // 親子行が同時に処理されると階層が変わるので、子行のみ移動する
            for (Int32 i = 0; i < moveRows.Count - 1; i++)
            {
                // Each earlier row is checked against every later row, and a later row is removed
                // when IsChildNode on the earlier one reports it. For example, [A, A1, B] with A1
                // under A becomes [A, B], so a subtree moves once with its head. j counts down so
                // that RemoveAt does not shift indices that are still to be visited.
                for (Int32 j = moveRows.Count - 1; j > i; j--)
                {
                    if (((DataTreeGridViewNodeRow)moveRows[i]).IsChildNode((DataTreeGridViewNodeRow)moveRows[j], true))
                    {
                        moveRows.RemoveAt(j);
                    }
                }
            }

            DataTreeGridViewNodeRow targetRow = null;
            // An index equal to Rows.Count means a drop below the last row; targetRow then stays
            // null and the row is appended to the top level.
            if (iTargetRow < DataGridView.Rows.Count)
            {
                targetRow = DataGridView.Rows[iTargetRow] as DataTreeGridViewNodeRow;
            }

            DataGridViewEx gridViewEx = DataGridViewEx;

            // ターゲット行の上下の選択行
            List<DataGridViewRow> ignoreRows = new List<DataGridViewRow>();

            if (targetRow != null)
            {
                // Selected rows directly above the target form one block with the drop point, so
                // moving them would leave the order unchanged. For example, with rows 3 and 4
                // selected and target 5, both are ignored. The walk stops at row 0 so that it
                // never reads Rows[-1].
                if (targetRow.Index > 0)
                {
                    DataGridViewRow prev = gridViewEx.Rows[targetRow.Index - 1];
                    while (prev.Selected)
                    {
                        ignoreRows.Add(prev);

                        if (prev.Index == 0)
                        {
                            break;
                        }
                        prev = gridViewEx.Rows[prev.Index - 1];
                    }
                }

                // When the target itself is selected, the contiguous selected rows below it are
                // ignored too. The walk stops at the last row.
                if (targetRow.Selected && targetRow.Index < gridViewEx.Rows.Count - 1)
                {
                    DataGridViewRow next = gridViewEx.Rows[targetRow.Index + 1];
                    while (next.Selected)
                    {
                        ignoreRows.Add(next);

                        if (next.Index >= gridViewEx.Rows.Count - 1)
                        {
                            break;
                        }
                        next = gridViewEx.Rows[next.Index + 1];
                    }
                }
            }

            // ターゲット行の移動は除外（移動しなかったことにする）
            for (Int32 i = moveRows.Count - 1; i >= 0; i--)
            {
                if (ignoreRows.Contains(moveRows[i]))
                {
                    moveRows.RemoveAt(i);
                }
            }

            // When nothing is left to move, the method returns before either event is raised.
            if (moveRows.Count <= 0)
            {
                return;
            }

            // 移動中の行のチェック
            DataGridViewRow[] arrayRows = new DataGridViewRow[moveRows.Count];
            for (Int32 i = 0; i < arrayRows.Length; i++)
            {
                arrayRows[i] = moveRows[i];
            }
            DataGridViewExRowsChangedCancelEventArgs rowsChangedCancelEventArgs =
                new DataGridViewExRowsChangedCancelEventArgs(targetRow, arrayRows);
            // Handlers can veto the whole move by setting Cancel; in that case no row is touched.
            gridViewEx.OnUserRowMoving(rowsChangedCancelEventArgs);
            if (rowsChangedCancelEventArgs.Cancel)
            {
                return;
            }

            List<DataGridViewRow> moveList = new List<DataGridViewRow>();

            // ターゲット行に近づく行から処理する
            for (Int32 i = 0; i < moveRows.Count; i++)
            {
                // 選択行の移動
                DataTreeGridViewNodeRow row = (DataTreeGridViewNodeRow)moveRows[i];
                // A row is left where it is when the drop index equals its own index or the index
                // just after it. For example, a row at 4 with a target of 4 or 5 stays put.
                if (targetRow == null || (targetRow.Index != row.Index && targetRow.Index != row.Index + 1))
                {
                    if (targetRow != null && targetRow.Index > 0)
                    {
                        if (row.IsChildNode(targetRow, true)) // 自分の子供の前へは移動できない。
                            continue;

                        DataTreeGridViewNodeRow prevRow = gridViewEx.Rows[targetRow.Index - 1] as DataTreeGridViewNodeRow;
                        if (row.IsChildNode(prevRow, true)) // 自分の子供の前へは移動できない。
                            continue;

                        // The moved row is placed by the row just above the target. If that row
                        // has children, the moved row becomes its first child. If that row is the
                        // last of its siblings, the moved row is appended to its sibling
                        // collection. Otherwise the moved row is inserted at the index of that
                        // row's next sibling.
                        if (prevRow.Nodes.Count > 0)
                        {
                            prevRow.Nodes.InsertMove(0, row); // 対象行が子持ちの時は先頭に挿入
                        }
                        else if (prevRow.NextNode == null) // 他の子行がいなかったら
                        {
                            prevRow.GetParentNodes().AddMove(row);
                        }
                        else	// 対象行の次の兄弟行があれば兄弟行として並べて追加
                        {
                            prevRow.GetParentNodes().InsertMove(prevRow.NextNode.NodeIndex, row);
                        }
                    }
                    else if (targetRow == null) // 最終行に移動
                    {
                        DataTreeGridView.TreeRows.Nodes.AddMove(row);
                    }
                    else if (targetRow.Index == 0 && DataTreeGridView.TreeRows.Count > 0)
                    {
                        // A drop on row 0 inserts the row at the head of the top-level nodes. The
                        // else branch below is reached only when the target is row 0 and TreeRows
                        // has no rows.
                        DataTreeGridView.TreeRows.Nodes.InsertMove(0, row);
                    }
                    else    // 1行目より上に移動
                    {
                        DataTreeGridView.TreeRows.Nodes.AddMove(row);
                    }

                    moveList.Add(row);
                    // The new parent is expanded so that the moved row shows in the grid. The
                    // first moved row also receives the current cell.
                    if (row.parentNode != null)
                    {
                        row.parentNode.ForceExpand();
                    }
                    if (i == 0)
                    {
                        gridViewEx.CurrentCell = row.Cells[0];
                    }
                    row.Selected = true;
                    // The moved row and its whole subtree are reselected, so a following drag
                    // carries the same block.
                    row.SelectAllChild();
                }
            }

            DataTreeGridView treeGrid = DataGridView as DataTreeGridView;
            // OnUserRowMoved is raised only when the grid is a DataTreeGridView and at least one
            // row actually moved.
            if (treeGrid != null && moveList.Count > 0)
            {
                DataGridViewRow[] arrayMoveList = new DataGridViewRow[moveList.Count];
                for (Int32 i = 0; i < arrayMoveList.Length; i++)
                {
                    arrayMoveList[i] = moveList[i];
                }
                DataGridViewExRowsChangedEventArgs rowsChangedEventArgs = new DataGridViewExRowsChangedEventArgs(arrayMoveList);
                treeGrid.OnUserRowMoved(rowsChangedEventArgs);
            }
        }
        /// <summary>
        /// マウスが移動したときの処理です。
        /// </summary>
        /// <remarks>
        /// マウスドラッグ移動時の処理や、カーソル変更などを行います。
        /// </remarks>
        /// <param name="sender">イベントの発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnGridMouseMove(Object sender, MouseEventArgs e)
        {
            base.OnGridMouseMove(sender, e);

            // Auto-expand tracking runs only while a row drag is in progress, and only for hits on
            // a cell or a row header with a real row index.
            if (rowMoving)
            {
                DataGridView.HitTestInfo info = DataGridView.HitTest(e.X, e.Y);
                if (info.Type == DataGridViewHitTestType.Cell || info.Type == DataGridViewHitTestType.RowHeader)
                {
                    if (info.RowIndex >= 0)
                    {
                        UpdateMouseOverNodeRow((DataTreeGridViewNodeRow)DataTreeGridView.Rows[info.RowIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// マウスボタンを離したときの処理です。
        /// </summary>
        /// <remarks>
        /// ドラッグ移動時のカーソル位置で行の移動を行います。
        /// </remarks>
        /// <param name="sender">イベントの発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnGridMouseUp(Object sender, MouseEventArgs e)
        {
            base.OnGridMouseUp(sender, e);

            // Releasing the button cancels any pending auto-expand, so a row is never expanded
            // after the drop.
            if (mouseOverExpandTimer.Enabled)
            {
                mouseOverExpandTimer.Enabled = false;
                mouseOverExpandRow = null;
            }
        }

        private void UpdateMouseOverNodeRow(DataTreeGridViewNodeRow row)
        {
            // Returning early for the same row keeps the timer counting while the pointer stays on
            // it.
            if (mouseOverExpandRow == row)
            {
                return;
            }

            // The timer runs only for rows that have children and are collapsed; for any other row
            // the tracked row is cleared.
            mouseOverExpandTimer.Enabled = row != null && row.Nodes.Count > 0 && !row.IsExpanded;
            if (mouseOverExpandTimer.Enabled)
            {
                mouseOverExpandRow = row;
                return;
            }

            mouseOverExpandRow = null;
        }
        /// <summary>
        /// マウスオーバー時の自動展開のイベントハンドラです。
        /// </summary>
        /// <remarks>
        /// 直近でマウスオーバーした行を展開します。
        /// </remarks>
        /// <param name="sender">イベントの発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void mouseOverExpandTimer_Tick(Object sender, EventArgs e)
        {
            // The row is checked again because it may have been expanded, or lost its children,
            // since the timer started.
            if (mouseOverExpandRow != null &&
                mouseOverExpandRow.Nodes.Count > 0 && !mouseOverExpandRow.IsExpanded)
            {
                mouseOverExpandRow.ExpandAndNotify();
                DataTreeGridView.Refresh();
                // ドラッグ中のラバーも再描画。表示がおかしくなるのを防ぐ
                ReDrawRubber();
            }
            // The timer acts as a one-shot: each tick disables it and forgets the row, whether or
            // not anything expanded.
            mouseOverExpandTimer.Enabled = false;
            mouseOverExpandRow = null;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ツリー表表示制御を取得します。
        /// </summary>
        protected DataTreeGridView DataTreeGridView
        {
            get
            {
                // Returns null when the owning grid is not a DataTreeGridView.
                return DataGridView as DataTreeGridView;
            }
        }
        #endregion

        private Timer mouseOverExpandTimer;
        /// <summary>
        /// Row under the pointer that is waiting for auto-expand. It is null when none is waiting.
        /// </summary>
        private DataTreeGridViewNodeRow mouseOverExpandRow;
    }
}
