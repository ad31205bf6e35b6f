/*
 * Defines the event argument types and a DataGridViewEx subclass that keeps its rows in a tree.
 * The grid replaces its Rows with a DataTreeGridViewRowCollection and its RowTemplate with a node
 * row, so new rows can hold child rows. Six events are stored in private delegate fields with
 * compare-and-retry add and remove accessors. They are raised only through the internal On...
 * methods. When the user commits a new row, the grid files it into the node list chosen by the
 * level of the row above it. When the user deletes a row, the grid removes its descendants and
 * takes it out of its parent's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valsano.Controls.Grids {
    /// <summary>DataTreeGridViewRow配列変更イベントに使用するイベント引数</summary>
    public class DataTreeGridViewRowsChangedEventArgs : EventArgs {
        /// <summary>
        /// The array given at construction is returned as-is by Rows.
        /// </summary>
        private DataTreeGridViewNodeRow[] dataGridViewRows;

        /// <summary>初期化</summary>
        /// <param name="dataGridViewRows">保持するDataTreeGridViewRow配列</param>
        public DataTreeGridViewRowsChangedEventArgs(DataTreeGridViewNodeRow[] dataGridViewRows) {
            this.dataGridViewRows = dataGridViewRows;
        }

        /// <summary>保持するDataTreeGridViewRow配列を取得</summary>
        public DataTreeGridViewNodeRow[] Rows {
            get { return dataGridViewRows; }
        }
    }

    /// <summary>DataTreeGridViewRow変更イベントに使用するイベント引数</summary>
    public class DataTreeGridViewRowEventArgs : EventArgs {
        private DataTreeGridViewNodeRow row;

        /// <summary>初期化</summary>
        /// <param name="ARow">変更した行</param>
        public DataTreeGridViewRowEventArgs(DataTreeGridViewNodeRow ARow) {
            this.row = ARow;
        }

        /// <summary>変更したDataTreeGridViewRowを取得</summary>
        public DataTreeGridViewNodeRow Row {
            get { return row; }
        }
    }

    /// <summary>DataTreeGridViewで編集された行が追加された時に使用するイベントのイベント引数</summary>
    public class DataTreeGridViewAddedRowExEventArgs : DataTreeGridViewRowEventArgs {
        /// <summary>初期化</summary>
        /// <param name="row">追加した行</param>
        /// <param name="currentColIndex">現在編集中の列</param>
        /// <param name="currentRowIndex">現在編集中の行</param>
        /// <param name="editedFormattedValue">編集中の値</param>
        public DataTreeGridViewAddedRowExEventArgs(DataTreeGridViewNodeRow row, 
            int currentColIndex, int currentRowIndex, 
            object editedFormattedValue) : base(row) {
                // OnUserAddedRow reads these three values before the base UserAddedRow handlers
                // run, so they describe the cell as it was when the row was committed.
                CurrentColIndex = currentColIndex;
                CurrentRowIndex = currentRowIndex;
                EditedFormattedValue = editedFormattedValue;
        }

        /// <summary>現在編集中の列</summary>
        public int CurrentColIndex { get; private set; }

        /// <summary>現在編集中の行</summary>
        public int CurrentRowIndex { get; private set; }

        /// <summary>編集中の値</summary>
        public object EditedFormattedValue { get; private set; }
    }

    /// <summary>ツリー構造を持つDataGridViewEx</summary>
    public class DataTreeGridView : DataGridViewEx {
        /// <summary>
        /// Backing delegates for the six events below. Each is null until a handler is attached,
        /// and the accessors replace it as a whole rather than changing it in place.
        /// </summary>
        private DataTreeGridViewRowsChangedEventHandler mRowLevelChanged;
        private DataTreeGridViewRowEventHandler mRowExpanded;
        private DataTreeGridViewRowEventHandler mRowCollapsed;
        private DataTreeGridViewAddedRowExEventHandler mAddedRowEx;
        private DataTreeGridViewRowEventHandler mRowLevelUp;
        private DataTreeGridViewRowEventHandler mRowLevelDown;

        /// <summary>
        /// Level limit read by OnUserAddedRow and exposed as UserChangeMinLevel. Only values of 0
        /// or more are accepted.
        /// </summary>
        private int maxLevelValue = 0;
        private bool allowUserToLevelMove = true;

        private IContainer components;

        /// <summary>初期化</summary>
        public DataTreeGridView()
            : this(null) {
        }

        /// <summary>初期化</summary>
        public DataTreeGridView(IContainer container) {
            // When a container is given, the grid is registered with it, so disposing the
            // container also disposes the grid.
            if (container != null) {
                container.Add(this);
            }

            // New rows are cloned from RowTemplate, so setting a node row here makes grid-created
            // rows DataTreeGridViewNodeRow instances. The `as` casts throughout the tree code
            // depend on this.
            RowTemplate = new DataTreeGridViewNodeRow(this, null);
            InitializeComponent();
        }

        #region イベント
        /// <summary>ユーザー操作によって行の階層レベル情報が変更されたときに発生</summary>
        public event DataTreeGridViewRowsChangedEventHandler UserRowLevelChanged {
            // Lock-free add. It reads the current delegate, builds the combined list, and
            // publishes it with CompareExchange only if the field still holds the value it read.
            // If another thread changed the field meanwhile, CompareExchange returns that newer
            // value and the loop retries from it, so a concurrent subscription is not overwritten.
            add {
                DataTreeGridViewRowsChangedEventHandler handler = mRowLevelChanged;
                DataTreeGridViewRowsChangedEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowsChangedEventHandler value2 = (DataTreeGridViewRowsChangedEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowsChangedEventHandler>(ref mRowLevelChanged, value2, expected);
                } while (handler != expected);
            }
            // Uses the same retry loop as add, with Delegate.Remove. Removing a handler that is
            // not attached leaves the list unchanged.
            remove {
                DataTreeGridViewRowsChangedEventHandler handler = mRowLevelChanged;
                DataTreeGridViewRowsChangedEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowsChangedEventHandler value2 = (DataTreeGridViewRowsChangedEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowsChangedEventHandler>(ref mRowLevelChanged, value2, expected);
                } while (handler != expected);
            }
        }

        /// <summary>ユーザー操作によって行ノードが展開されたときに発生</summary>
        public event DataTreeGridViewRowEventHandler UserRowExpanded {
            // This event and the four after it use the same compare-and-retry accessors as
            // UserRowLevelChanged, each on its own backing field.
            add {
                DataTreeGridViewRowEventHandler handler = mRowExpanded;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowExpanded, value2, expected);
                } while (handler != expected);
            }
            remove {
                DataTreeGridViewRowEventHandler handler = mRowExpanded;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowExpanded, value2, expected);
                } while (handler != expected);
            }
        }

        /// <summary>ユーザー操作によって行ノードが折りたたまれたときに発生</summary>
        public event DataTreeGridViewRowEventHandler UserRowCollapsed {
            add {
                DataTreeGridViewRowEventHandler handler = mRowCollapsed;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowCollapsed, value2, expected);
                } while (handler != expected);
            }
            remove {
                DataTreeGridViewRowEventHandler handler = mRowCollapsed;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowCollapsed, value2, expected);
                } while (handler != expected);
            }
        }

        /// <summary>DataTreeGridViewで編集された行が追加された時に発生するイベント</summary>
        public event DataTreeGridViewAddedRowExEventHandler UserAddedRowEx {
            add {
                DataTreeGridViewAddedRowExEventHandler handler = mAddedRowEx;
                DataTreeGridViewAddedRowExEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewAddedRowExEventHandler value2 = (DataTreeGridViewAddedRowExEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewAddedRowExEventHandler>(ref mAddedRowEx, value2, expected);
                } while (handler != expected);
            }
            remove {
                DataTreeGridViewAddedRowExEventHandler handler = mAddedRowEx;
                DataTreeGridViewAddedRowExEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewAddedRowExEventHandler value2 = (DataTreeGridViewAddedRowExEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewAddedRowExEventHandler>(ref mAddedRowEx, value2, expected);
                } while (handler != expected);
            }
        }

        /// <summary>行の階層レベルをあげたときに発生</summary>
        public event DataTreeGridViewRowEventHandler RowLevelUp {
            add {
                DataTreeGridViewRowEventHandler handler = mRowLevelUp;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowLevelUp, value2, expected);
                } while (handler != expected);
            }
            remove {
                DataTreeGridViewRowEventHandler handler = mRowLevelUp;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowLevelUp, value2, expected);
                } while (handler != expected);
            }
        }

        /// <summary>行の階層レベルを下げたときに発生</summary>
        public event DataTreeGridViewRowEventHandler RowLevelDown {
            add {
                DataTreeGridViewRowEventHandler handler = mRowLevelDown;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowLevelDown, value2, expected);
                } while (handler != expected);
            }
            remove {
                DataTreeGridViewRowEventHandler handler = mRowLevelDown;
                DataTreeGridViewRowEventHandler expected;
                do {
                    expected = handler;
                    DataTreeGridViewRowEventHandler value2 = (DataTreeGridViewRowEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange<DataTreeGridViewRowEventHandler>(ref mRowLevelDown, value2, expected);
                } while (handler != expected);
            }
        }
        #endregion

        #region イベントの呼び出し
        /// <summary>
        /// Raises UserRowLevelChanged with this grid as sender, and does nothing when no handler is
        /// attached. Being internal, it can be called only from this assembly.
        /// </summary>
        internal void OnUserRowLevelChanged(DataTreeGridViewRowsChangedEventArgs e) {
            if (mRowLevelChanged != null) {
                mRowLevelChanged(this, e);
            }
        }

        internal void OnUserRowExpanded(DataTreeGridViewRowEventArgs e) {
            if (mRowExpanded != null) {
                mRowExpanded(this, e);
            }
        }

        internal void OnUserRowCollapsed(DataTreeGridViewRowEventArgs e) {
            if (mRowCollapsed != null) {
                mRowCollapsed(this, e);
            }
        }

        /// <summary>
        /// Called at the end of OnUserAddedRow, after base.OnUserAddedRow, so ordinary UserAddedRow
        /// handlers run before this event.
        /// </summary>
        internal void OnUserAddedRowEx(DataTreeGridViewAddedRowExEventArgs e) {
            if (mAddedRowEx != null) {
                mAddedRowEx(this, e);
            }
        }

        internal void OnRowLevelUp(DataTreeGridViewRowEventArgs e) {
            if (mRowLevelUp != null) {
                mRowLevelUp(this, e);
            }
        }

        internal void OnRowLevelDown(DataTreeGridViewRowEventArgs e) {
            if (mRowLevelDown != null) {
                mRowLevelDown(this, e);
            }
        }
        #endregion

        #region オーバーライド
        /// <summary>ユーザー操作により行を追加したときに発生</summary>
        /// <param name="e"></param>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e) {
            // The current cell's position and its uncommitted edit value are read before the base
            // call. This way the extended event reports them unchanged by anything UserAddedRow
            // handlers do to the current cell.
            int currentColIndex = CurrentCell.ColumnIndex;
            int currentRowIndex = CurrentCell.RowIndex;
            object editedFormattedValue = CurrentCell.EditedFormattedValue;

            // The row filed into the tree is the one at e.Row.Index - 1, directly above e.Row.
            // When e.Row is at index 0 there is no such row, and the tree is left unchanged.
            if (e.Row.Index > 0) {
                DataTreeGridViewNodeRow addedRow = 
                    TreeRows[e.Row.Index - 1] as DataTreeGridViewNodeRow;

                // The default target is the top-level list, which is used when the added row is
                // the grid's first row.
                DataTreeGridViewNodeRowCollection collection = 
                    TreeRows.Nodes;

                // If a row sits above the added one, the added row becomes its child while that
                // row's Level is below maxLevelValue, and its sibling otherwise. Example:
                // e.Row.Index = 3 gives addedRow = row 2 and preRow = row 1. With
                // UserChangeMinLevel 2, row 2 joins row 1's Nodes when row 1 is at Level 1, but
                // joins the list holding row 1 when row 1 is at Level 2.
                if ((e.Row.Index - 1) > 0) {
                    DataTreeGridViewNodeRow preRow = 
                        TreeRows[e.Row.Index - 2] as DataTreeGridViewNodeRow;

                    if (preRow.Level < maxLevelValue) {
                        collection = preRow.Nodes;
                    } else {
                        collection = preRow.GetParentNodes();
                    }
                }

                // The Contains test, which matches by grid Index, skips a row already filed.
                // AttachNode also sets the row's visibility from its new parent.
                if (!collection.Contains(addedRow)) {
                    collection.AttachNode(addedRow);
                }
            }

            base.OnUserAddedRow(e);

            // The reported row is e.Row itself, not addedRow, paired with the cell values captured
            // before the base call.
            OnUserAddedRowEx(
                new DataTreeGridViewAddedRowExEventArgs(
                e.Row as DataTreeGridViewNodeRow,
                currentColIndex,
                currentRowIndex,
                editedFormattedValue));
        }

        /// <summary>ユーザー操作により行を削除しようとしたときに発生</summary>
        /// <param name="e"></param>
        protected override void OnUserDeletingRow(DataGridViewRowCancelEventArgs e) {
            // The base method runs first so UserDeletingRow handlers can cancel. The tree changes
            // only when the deletion goes ahead.
            base.OnUserDeletingRow(e);

            // 削除出来る場合、子ノードも削除する
            if (!e.Cancel && e.Row.Index >= 0) {
                DataTreeGridViewNodeRow row = 
                    TreeRows[e.Row.Index] as DataTreeGridViewNodeRow;

                // Children are removed from last to first so the remaining indices stay valid.
                // Each RemoveAt also removes that child's own descendants and its grid row.
                for (int i = row.Nodes.Count - 1;i >= 0;i--) {
                    row.Nodes.RemoveAt(i);
                }

                // Only the row's entry in its parent list is removed here, not its grid row.
                row.GetParentNodes().RemoveNode(row.NodeIndex);
            }
        }
        #endregion

        /// <summary>DataGridViewRowCollectionのインスタンスを作成</summary>
        /// <returns></returns>
        protected override DataGridViewRowCollection CreateRowsInstance() {
            // The base grid calls this to build Rows. Returning the tree collection makes TreeRows
            // usable and routes Rows adds, inserts and removes through its overrides.
            return new DataTreeGridViewRowCollection(this);
        }

        #region プロパティ
        /// <summary>DataTreeGridViewRowCollectionを取得</summary>
        [Browsable(false)]
        public DataTreeGridViewRowCollection TreeRows {
            get {
                // Casts with as, so it returns null if Rows is anything other than the tree
                // collection.
                return Rows as DataTreeGridViewRowCollection;
            }
        }

        /// <summary>ユーザー操作による行の階層レベル下限</summary>
        [Category("動作")]
        public int UserChangeMinLevel {
            // The setter ignores negative values, so setting -1 keeps the previous limit. With the
            // default 0, a committed row is nested under the row above only if that row's Level is
            // below 0.
            get { return maxLevelValue; }
            set { 
                if(value >= 0) {
                    maxLevelValue = value;
                }
            }
        }

        /// <summary>ユーザー操作により行の階層レベルを変更できるかどうか</summary>
        [Category("動作")]
        public bool AllowUserToLevelMove {
            get { return allowUserToLevelMove; }
            set { allowUserToLevelMove = value; }
        }
        #endregion

        /// <summary>リソースの後始末</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Disposes the container created in InitializeComponent before the base grid releases
            // its own resources.
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}
