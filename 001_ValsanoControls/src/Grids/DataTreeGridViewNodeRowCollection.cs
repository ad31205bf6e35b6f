/*
 * Holds the ordered list of child rows for one node row, or the top-level list when the owner is
 * null, and keeps it consistent with the grid's flat Rows. Adding a node also places its row in
 * the grid so the tree reads top to bottom. A child goes after its parent's existing descendants
 * and before the next node of the parent or of the nearest ancestor that has one. The move methods
 * detach a row from its old list and grid position, reattach it here, then shift its descendants
 * to follow it. Grid rows are placed through the row collection's base-row methods, and the node
 * list is updated here instead.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Controls.Grids {
    /// <summary>ツリー構造を保持するDataGridViewRowのコレクション</summary>
    public class DataTreeGridViewNodeRowCollection : System.Collections.IEnumerable {
        /// <summary>
        /// The row whose children this list holds, or null for the top-level list. Rows attached
        /// here get it as parentNode.
        /// </summary>
        private DataTreeGridViewNodeRow owner;
        /// <summary>
        /// The grid used when not null; otherwise GetDataGridView falls back to the owner's grid.
        /// </summary>
        internal DataTreeGridView gridView;

        private List<DataTreeGridViewNodeRow> rows 
            = new List<DataTreeGridViewNodeRow>();

        /// <summary>初期化</summary>
        /// <param name="dataGridView">コレクションを生成するDataTreeGridView</param>
        /// <param name="owner">親ノード</param>
        public DataTreeGridViewNodeRowCollection(DataTreeGridView dataGridView, DataTreeGridViewNodeRow owner) {
            this.owner = owner;
            this.gridView = dataGridView;
        }

        /// <summary>サイズ変更が可能かどうかを取得(固定)</summary>
        public bool IsFixedSize {
            get { return false; }
        }

        /// <summary>読み取り専用かどうかを取得(常に非読み取り専用)</summary>
        public bool IsReadOnly {
            get { return false; }
        }

        /// <summary>指定されたインデックスのDataTreeGridViewRowを取得</summary>
        /// <param name="index">指定されたインデックス</param>
        /// <returns></returns>
        public DataTreeGridViewNodeRow this[int index] {
            get {
                return rows[index];
            }

            set {
                // Replacing an entry sets the new row's parent but moves no grid row.
                value.parentNode = owner;
                rows[index] = value;
            }
        }

        /// <summary>コレクション内の要素の数を取得</summary>
        public int Count {
            get { return rows.Count; }
        }

        /// <summary>新しいDataTreeGridViewRowを追加</summary>
        /// <returns></returns>
        public int Add() {
            // Clones the grid's RowTemplate, which DataTreeGridView sets to a node row, and adds
            // the clone like any other row.
            return Add(GetDataGridView().RowTemplate.Clone() as DataTreeGridViewNodeRow);
        }

        /// <summary>指定したDataTreeGridViewRowを追加</summary>
        /// <param name="nodeRow">追加するDataTreeGridViewRow</param>
        /// <returns></returns>
        public int Add(DataTreeGridViewNodeRow nodeRow) {
            nodeRow.parentNode = owner;

            // Duplicates are matched by grid Index (see IndexOf). A row that is already listed is
            // not added again, and -1 is returned.
            if (IndexOf(nodeRow) >= 0) {
                // 既にあるので無効
                return -1;
            }

            DataTreeGridView grid = GetDataGridView();
            int idx;

            // 親が存在して、子ノードがある場合
            DataTreeGridViewNodeRow child = null;
            // Finds the grid position by starting at owner and climbing through its ancestors
            // until one has a NextNode. Example: top-level A with child A1, then B. Adding under A
            // finds A.NextNode = B at grid index 2 and inserts there, giving A, A1, new, B. If
            // there is no owner, or no ancestor has a next node, the row is appended.
            for (DataTreeGridViewNodeRow temp = owner;child == null && temp != null;child = temp.NextNode, temp = temp.Parent) {
            }
            DataTreeGridViewRowCollection rowCollection = (DataTreeGridViewRowCollection)grid.Rows;
            if (child == null) {
                // Uses the base-row methods so the row collection's Add and Insert overrides do
                // not also attach the row to the top-level list.
                idx = rowCollection.AddBaseRow(nodeRow);
            } else {
                idx = child.Index;
                rowCollection.InsertBaseRow(idx, nodeRow);
            }

            // The node list stores the instance that the grid holds at idx.
            DataTreeGridViewNodeRow tRow = (DataTreeGridViewNodeRow)grid.Rows[idx];
            AttachNode(tRow);

            // AttachNode appended the new entry, so its list position is the last one.
            return rows.Count - 1;
        }

        internal int AttachNode(DataTreeGridViewNodeRow row) {
            // A row that is already listed keeps its place, and its current NodeIndex is returned.
            if (Contains(row)) {
                return row.NodeIndex;
            }

            row.parentNode = owner;
            // A child is visible only when its parent is both expanded and visible; a collapsed
            // parent hides a newly attached child. Top-level rows keep their Visible value.
            if (row.parentNode != null) {
                row.Visible = row.parentNode.IsExpanded && row.parentNode.Visible;
            }

            rows.Add(row);
            return rows.Count - 1;
        }

        /// <summary>
        /// Prefers the stored grid, then the owner's ownerGrid, then the grid the owner row
        /// currently belongs to.
        /// </summary>
        private DataTreeGridView GetDataGridView() {
            if (gridView != null) {
                return gridView;
            } else if (owner.ownerGrid != null) {
                return owner.ownerGrid;
            } else {
                return (DataTreeGridView)owner.DataGridView;
            }
        }

        /// <summary>現在のDataTreeGridViewRowCollectionからすべての行を削除</summary>
        public void Clear() {
            // Clears only this list. The rows stay in the grid and keep their parentNode.
            rows.Clear();
        }

        /// <summary>指定したDataTreeGridViewRowが格納されているかどうかを調べる</summary>
        /// <param name="nodeRow">指定するDataGridViewRow</param>
        /// <returns></returns>
        public bool Contains(DataTreeGridViewNodeRow nodeRow) {
            return IndexOf(nodeRow) >= 0;
        }

        /// <summary>指定したDataTreeGridViewRowのインデックス値を取得</summary>
        /// <param name="nodeRow">指定するDataTreeGridViewRow</param>
        /// <returns></returns>
        public int IndexOf(DataTreeGridViewNodeRow nodeRow) {
            // A linear search that matches by grid Index rather than by reference.
            for (int i = 0;i < Count;i++) {
                if (this[i].Index == nodeRow.Index) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>指定されたインデックスの場所にDataTreeGridViewRowを挿入</summary>
        /// <param name="index">インデックス(0から始まる)</param>
        /// <param name="nodeRow">挿入するDataTreeGridViewRow</param>
        public void Insert(int index, DataTreeGridViewNodeRow nodeRow) {
            nodeRow.parentNode = owner;

            DataTreeGridView grid = GetDataGridView();
            // index must name an existing entry. The new row takes that sibling's grid position,
            // appearing directly above it, and the same position in this list.
            int rIndex = this[index].Index;
            DataTreeGridViewRowCollection rowCollection = (DataTreeGridViewRowCollection)grid.Rows;
            rowCollection.InsertBaseRow(rIndex, nodeRow);

            DataTreeGridViewNodeRow tRow = (DataTreeGridViewNodeRow)grid.Rows[rIndex];
            InsertNode(index, tRow);
        }

        /// <summary>指定したDataTreeGridViewRowを移動し、追加</summary>
        /// <param name="nodeRow">移動、追加するDataTreeGridViewRow</param>
        /// <returns></returns>
        public int AddMove(DataTreeGridViewNodeRow nodeRow) {
            DataTreeGridView grid = GetDataGridView();
            DataTreeGridViewRowCollection rowCollection = (DataTreeGridViewRowCollection)grid.Rows;

            // The row is first taken out of its old parent list and out of the grid, so grid
            // indices read afterwards already reflect the removal.
            nodeRow.GetParentNodes().RemoveNode(nodeRow.NodeIndex);
            rowCollection.RemoveRowAndInvalidate(nodeRow.Index);

            int idx;

            // 親が存在して、子ノードがある場合
            DataTreeGridViewNodeRow child = null;
            // Runs the same insertion-point search as Add, after the removal so child.Index is
            // current.
            for (DataTreeGridViewNodeRow temp = owner; child == null && temp != null; child = temp.NextNode, temp = temp.Parent) {
            }
            nodeRow.parentNode = owner;
            if (child == null) {
                idx = rowCollection.AddBaseRow(nodeRow);
            } else {
                idx = child.Index;
                rowCollection.InsertBaseRow(idx, nodeRow);
            }

            DataTreeGridViewNodeRow tRow = (DataTreeGridViewNodeRow)grid.Rows[idx];
            AttachNode(tRow);

            // Moves each child to follow the moved row. If the child sits above nextIdx, removing
            // it shifts the target slot up by one, so nextIdx stays. Otherwise nextIdx advances by
            // one. Example: the moved row is at 5. A child at 2 is removed, the row drops to 4,
            // and the child goes to 5. A child at 8 goes to 6.
            int nextIdx = idx;
            // Children keep their node lists and parent; only their grid positions change.
            foreach (DataTreeGridViewNodeRow item in nodeRow.Nodes) {
                nextIdx = item.Index < nextIdx ? nextIdx : nextIdx + 1;
                nextIdx = InternalInsertMove(item, nextIdx);
            }

            return rows.Count - 1;
        }

        /// <summary>指定したDataTreeGridViewRowを移動し、指定したインデックスの場所に挿入</summary>
        /// <param name="index">インデックス(0から始まる)</param>
        /// <param name="nodeRow">移動、挿入するDataTreeGridViewRow</param>
        public void InsertMove(int index, DataTreeGridViewNodeRow nodeRow) {
            DataTreeGridView grid = GetDataGridView();
            // The target sibling is captured before removal because removing nodeRow can shift
            // both its grid index and its list position. Both values are reread from it
            // afterwards.
            DataTreeGridViewNodeRow rowTarget = this[index];
            DataTreeGridViewRowCollection rowCollection = (DataTreeGridViewRowCollection)grid.Rows;

            nodeRow.GetParentNodes().RemoveNode(nodeRow.NodeIndex);
            rowCollection.RemoveRowAndInvalidate(nodeRow.Index);

            int rIndex = rowTarget.Index;
            index = rowTarget.NodeIndex;

            nodeRow.parentNode = owner;
            rowCollection.InsertBaseRow(rIndex, nodeRow);

            DataTreeGridViewNodeRow tRow = (DataTreeGridViewNodeRow)grid.Rows[rIndex];
            InsertNode(index, tRow);

            int nextIdx = rIndex;
            foreach (DataTreeGridViewNodeRow item in nodeRow.Nodes) {
                nextIdx = item.Index < nextIdx ? nextIdx : nextIdx + 1;
                nextIdx = InternalInsertMove(item, nextIdx);
            }
        }

        /// <summary>
        /// Moves one row to grid position nextIndex, appending it when nextIndex is negative or
        /// past the end. It then recursively places the row's descendants after it using the same
        /// shift rule. It returns the grid index of the last row placed, so the caller's next
        /// sibling lands after this whole subtree.
        /// </summary>
        private int InternalInsertMove(DataTreeGridViewNodeRow nodeRow, int nextIndex) {
            DataTreeGridView grid = GetDataGridView();
            DataTreeGridViewRowCollection rowCollection = (DataTreeGridViewRowCollection)grid.Rows;

            rowCollection.RemoveRowAndInvalidate(nodeRow.Index);

            int idx;

            if (nextIndex < 0 || nextIndex >= rowCollection.Count) {
                idx = rowCollection.AddBaseRow(nodeRow);
            } else {
                idx = nextIndex;
                rowCollection.InsertBaseRow(nextIndex, nodeRow);
            }

            foreach (DataTreeGridViewNodeRow item in nodeRow.Nodes) {
                idx = item.Index < idx ? idx : idx + 1;
                idx = InternalInsertMove(item, idx);
            }

            return idx;
        }

        internal void InsertNode(int index, DataTreeGridViewNodeRow row) {
            // A row that is already listed is left in place.
            if (Contains(row)) {
                return;
            }

            row.parentNode = owner;
            // Changes only the list; the caller must position the grid row.
            rows.Insert(index, row);
        }

        /// <summary>指定したDataTreeGridViewRowを削除</summary>
        /// <param name="nodeRow">削除する指定したDataTreeGridViewRow</param>
        public void Remove(DataTreeGridViewNodeRow nodeRow) {
            int index = IndexOf(nodeRow);
            if (index < 0) {
                return;
            }

            // Removes by the row's NodeIndex, not by the position IndexOf found.
            RemoveAt(nodeRow.NodeIndex);
        }

        /// <summary>指定されたインデックスを持つDataTreeGridViewRowを削除</summary>
        /// <param name="index">削除するインデックス</param>
        public void RemoveAt(int index) {
            // Negative indices, such as a -1 from a failed lookup, are ignored.
            if (index < 0) {
                return;
            }

            DataTreeGridViewNodeRow row = this[index];
            // Descendants are removed first, from last to first, each recursively along with its
            // grid row. RemoveNode then runs before the grid removal, so RemoveRowAndInvalidate
            // sees the parent's reduced child count.
            for (int i = row.Nodes.Count - 1; i >= 0; i--) {
                row.Nodes.RemoveAt(i);
            }

            RemoveNode(index);

            DataTreeGridView grid = GetDataGridView();
            ((DataTreeGridViewRowCollection)grid.Rows).RemoveRowAndInvalidate(row.Index);
        }

        internal void RemoveNode(int index) {
            rows.RemoveAt(index);
        }

        /// <summary>コレクション全体を通じて反復処理する列挙子を返す</summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator() {
            // Enumerates the live list. As with List<T>, changing the list during a foreach throws
            // InvalidOperationException.
            return rows.GetEnumerator();
        }
    }
}
