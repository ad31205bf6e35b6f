/*
 * Replaces the grid's flat row collection so that rows added or inserted through Rows also enter
 * the tree held in node lists, and removed rows leave it. Adds append each new row to the
 * top-level Nodes list. Inserts file each new row into the list of the row it pushes down, at that
 * row's position. Removals take the row out of its parent list before removing it from the grid.
 * The internal base-row methods skip this bookkeeping and are used by
 * DataTreeGridViewNodeRowCollection, which places rows itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Valsano.Controls.Grids {
    /// <summary>Nodesプロパティを持つDataGridViewRowCollection</summary>
    public class DataTreeGridViewRowCollection : DataGridViewRowCollection, IHasDataTreeGridViewNodeRowCollection {
        private DataTreeGridView dataGridView;
        private DataTreeGridViewNodeRowCollection nodeRowCollection;

        /// <summary>初期化</summary>
        /// <param name="dataGridView">コレクションを生成するDataGridView</param>
        public DataTreeGridViewRowCollection(DataTreeGridView dataGridView) : base(dataGridView) {
            // The top-level list has no owner row. The grid is passed so GetDataGridView does not
            // need one.
            nodeRowCollection = new DataTreeGridViewNodeRowCollection(dataGridView, null);
            this.dataGridView = dataGridView;
        }

        /// <summary>ツリー構造を持つプロパティ</summary>
        public DataTreeGridViewNodeRowCollection Nodes {
            get { return nodeRowCollection; }
        }

        /// <summary>新しいDataGridViewRowを追加</summary>
        /// <returns></returns>
        public override int Add() {
            // The new row joins the top-level list. AttachNode sets visibility only when there is
            // a parent, so top-level rows keep their current Visible value.
            int index = base.Add();

            DataTreeGridViewNodeRow row = this[index] as DataTreeGridViewNodeRow;
            nodeRowCollection.AttachNode(row);

            return index;
        }

        /// <summary>指定したDataGridViewRowを追加</summary>
        /// <param name="dataGridViewRow">追加するDataGridViewRow</param>
        /// <returns></returns>
        public override int Add(DataGridViewRow dataGridViewRow) {
            // AddBaseRow is the plain base Add(DataGridViewRow); the row is then attached as in
            // Add().
            int idx = AddBaseRow(dataGridViewRow);

            DataTreeGridViewNodeRow row = this[idx] as DataTreeGridViewNodeRow;
            nodeRowCollection.AttachNode(row);

            return idx;
        }

        /// <summary>新しくDataGridViewRowを指定した数だけ作成して追加</summary>
        /// <param name="count">作成する個数</param>
        /// <returns></returns>
        public override int Add(int count) {
            int firstIndex = base.Add(count);

            // Attaches the row at the returned index and the count - 1 rows after it.
            for (int i = 0;i < count;i++) {
                DataTreeGridViewNodeRow row = this[firstIndex + i] as DataTreeGridViewNodeRow;
                nodeRowCollection.AttachNode(row);
            }

            return firstIndex;
        }

        /// <summary>列の値と新しい行で使用される適応性[?]を含む配列から行を作り一行追加</summary>
        /// <param name="values">列の値と新しい行で使用される適応性を含む配列</param>
        /// <returns></returns>
        public override int Add(params object[] values) {
            int firstIndex = base.Add(values);

            // The base Add(values) adds a single row holding the values.
            DataTreeGridViewNodeRow row = this[firstIndex] as DataTreeGridViewNodeRow;
            nodeRowCollection.AttachNode(row);

            return firstIndex;
        }

        /// <summary>既存の行と値をコピーして、指定した数だけ追加</summary>
        /// <param name="indexSource">複製するもとになる既存の行のインデックス</param>
        /// <param name="count">作成し、追加する行の数</param>
        /// <returns></returns>
        public override int AddCopies(int indexSource, int count) {
            int firstIndex = base.AddCopies(indexSource, count);

            for (int i = 0;i < count;i++) {
                DataTreeGridViewNodeRow row = this[firstIndex + i] as DataTreeGridViewNodeRow;
                nodeRowCollection.AttachNode(row);
            }

            return firstIndex;
        }

        /// <summary>指定された行と同じ値を持つ新しい行を追加</summary>
        /// <param name="indexSource">複製する指定された行</param>
        /// <returns></returns>
        public override int AddCopy(int indexSource) {
            int index = base.AddCopy(indexSource);

            DataTreeGridViewNodeRow row = this[index] as DataTreeGridViewNodeRow;
            nodeRowCollection.AttachNode(row);

            return index;
        }

        /// <summary>DataGridViewRow配列を使用して、新しい行をRowsコレクションに追加</summary>
        /// <param name="dataGridViewRows">追加対象のDataGridViewRow配列</param>
        public override void AddRange(params DataGridViewRow[] dataGridViewRows) {
            // Count is read before the base call because the range is appended at the end. With 4
            // rows, adding 2 puts them at indices 4 and 5.
            int firstIndex = Count;
            base.AddRange(dataGridViewRows);

            for (int i = 0;i < dataGridViewRows.Length;i++) {
                DataTreeGridViewNodeRow row = this[firstIndex + i] as DataTreeGridViewNodeRow;
                nodeRowCollection.AttachNode(row);
            }
        }

        internal int AddEmptyBaseRow() {
            // Adds a row to the grid without attaching it to any node list.
            return base.Add();
        }

        internal int AddBaseRow(DataGridViewRow dataTreeGridViewRow) {
            return base.Add(dataTreeGridViewRow);
        }

        /// <summary>DataGridViewRowCollectionからすべての行を削除</summary>
        public override void Clear() {
            // Only the top-level list is cleared; the child lists held by the removed rows are not
            // touched.
            base.Clear();
            nodeRowCollection.Clear();
        }

        /// <summary>指定したインデックスにDataGridViewRowオブジェクトを挿入</summary>
        /// <param name="rowIndex">指定されたインデックス(0から始まる)</param>
        /// <param name="dataGridViewRow">挿入するDataGridViewRowオブジェクト</param>
        public override void Insert(int rowIndex, DataGridViewRow dataGridViewRow) {
            // rowIndex must name an existing row. That row is about to be pushed down one place
            // and decides where the new row goes, so its NodeIndex is read before the base insert.
            DataTreeGridViewNodeRow originalRow = this[rowIndex] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.Insert(rowIndex, dataGridViewRow);
            DataTreeGridViewNodeRow currentRow = this[rowIndex] as DataTreeGridViewNodeRow;

            DataTreeGridViewNodeRowCollection collection;

            // A row inserted above a node joins that node's collection at its position; otherwise
            // it joins the collection of the row above it, or the top-level collection if that row
            // has no parent.
            if (rowIndex > 0 && (this[rowIndex - 1] as DataTreeGridViewNodeRow).Parent != null) {
                collection = (this[rowIndex - 1] as DataTreeGridViewNodeRow).Parent.Nodes;
            } else {
                collection = this.Nodes;
            }

            // When the pushed-down row is in a node list, the new row is inserted just before it
            // in that list, making them siblings. Example: if the pushed-down row is child 1 of P,
            // the new row becomes child 1 and the old one child 2.
            if (nodeIndex >= 0) {
                originalRow.GetParentNodes().InsertNode(nodeIndex, currentRow);
            } else {
                collection.AttachNode(currentRow);
            }
        }

        /// <summary>新しく作成した行をコレクションの中に指定した個数分だけ挿入</summary>
        /// <param name="rowIndex">指定されたインデックス(0から始まる)</param>
        /// <param name="count">挿入する新しい行の個数</param>
        public override void Insert(int rowIndex, int count) {
            // Bulk inserts go into the original row's list at consecutive node positions, at the
            // level of the original row.
            DataTreeGridViewNodeRow originalRow = this[rowIndex] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.Insert(rowIndex, count);
            for (int i = 0; i < count; i++) {
                DataTreeGridViewNodeRow currentRow = this[rowIndex + i] as DataTreeGridViewNodeRow;

                if (nodeIndex >= 0) {
                    originalRow.GetParentNodes().InsertNode(nodeIndex + i, currentRow);
                } else {
                    // If the original row is in no node list, the new rows are appended to the
                    // top-level list instead.
                    nodeRowCollection.AttachNode(currentRow);
                }
            }
        }

        /// <summary>行とその値を配列から作り、それをRowsコレクションのこの位置に挿入</summary>
        /// <param name="rowIndex">指定されたインデックス(0から始まる)</param>
        /// <param name="values">列の値と新しい行で使用される適応性[?]を含む配列</param>
        public override void Insert(int rowIndex, params object[] values) {
            DataTreeGridViewNodeRow originalRow = this[rowIndex] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.Insert(rowIndex, values);
            // The base Insert(rowIndex, values) inserts a single row holding the values.
            DataTreeGridViewNodeRow currentRow = this[rowIndex] as DataTreeGridViewNodeRow;

            if (nodeIndex >= 0) {
                originalRow.GetParentNodes().InsertNode(nodeIndex, currentRow);
            } else {
                nodeRowCollection.AttachNode(currentRow);
            }
        }

        /// <summary>行とその値を既存の行の値から作り、Rowsコレクションのこの位置に挿入</summary>
        /// <param name="indexSource">コピーする行のインデックス</param>
        /// <param name="indexDestination">行の挿入位置</param>
        /// <param name="count">挿入する行数</param>
        public override void InsertCopies(int indexSource, int indexDestination, int count) {
            // The row at indexDestination is the one pushed down. The copies go into its list in
            // front of it, whatever the level of the source row.
            DataTreeGridViewNodeRow originalRow = this[indexDestination] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.InsertCopies(indexSource, indexDestination, count);
            for (int i = 0; i < count; i++) {
                DataTreeGridViewNodeRow currentRow = this[indexDestination + i] as DataTreeGridViewNodeRow;

                if (nodeIndex >= 0) {
                    originalRow.GetParentNodes().InsertNode(nodeIndex + i, currentRow);
                } else {
                    nodeRowCollection.AttachNode(currentRow);
                }
            }
        }

        /// <summary>既存の行の値を使用して、行のコピーを作成し、Rowsコレクションのこの位置にこの行を挿入</summary>
        /// <param name="indexSource">コピーする行のインデックス</param>
        /// <param name="indexDestination">行の挿入位置</param>
        public override void InsertCopy(int indexSource, int indexDestination) {
            // As with InsertCopies, the copy is filed beside the row it pushes down, not beside
            // the source row.
            DataTreeGridViewNodeRow originalRow = this[indexDestination] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.InsertCopy(indexSource, indexDestination);

            DataTreeGridViewNodeRow currentRow = this[indexDestination] as DataTreeGridViewNodeRow;

            if (nodeIndex >= 0) {
                originalRow.GetParentNodes().InsertNode(nodeIndex, currentRow);
            } else {
                nodeRowCollection.AttachNode(currentRow);
            }
        }

        /// <summary>行の配列をRowsコレクションのこの位置に挿入</summary>
        /// <param name="rowIndex">行の挿入位置</param>
        /// <param name="dataGridViewRows">挿入するDataGridViewRow配列</param>
        public override void InsertRange(int rowIndex, params DataGridViewRow[] dataGridViewRows) {
            // Each inserted row takes the next position in the pushed-down row's list. If that row
            // is at node position 2 and three rows are inserted, they take positions 2, 3 and 4,
            // and the original moves to 5.
            DataTreeGridViewNodeRow originalRow = this[rowIndex] as DataTreeGridViewNodeRow;

            int nodeIndex = originalRow.NodeIndex;

            base.InsertRange(rowIndex, dataGridViewRows);
            for (int i = 0; i < dataGridViewRows.Length; i++) {
                DataTreeGridViewNodeRow currentRow = this[rowIndex + i] as DataTreeGridViewNodeRow;

                if (nodeIndex >= 0) {
                    originalRow.GetParentNodes().InsertNode(nodeIndex + i, currentRow);
                } else {
                    nodeRowCollection.AttachNode(currentRow);
                }
            }
        }

        /// <summary>
        /// Inserts into the grid only, at the grid row position passed as nodeIndex. No node list
        /// is changed.
        /// </summary>
        internal void InsertBaseRow(int nodeIndex, DataGridViewRow row) {
            base.Insert(nodeIndex, row);
        }

        /// <summary>コレクションから指定されたDataGridViewRowを削除</summary>
        /// <param name="dataGridViewRow">削除する指定されたDataGridViewRow</param>
        public override void Remove(DataGridViewRow dataGridViewRow) {
            // Removes by grid Index through RemoveAt below.
            RemoveAt(dataGridViewRow.Index);
        }

        /// <summary>指定したインデックスに格納されているDataGridViewRowを削除</summary>
        /// <param name="index">削除するDataGridViewRowのインデックス</param>
        public override void RemoveAt(int index) {
            // Detaches the row from its parent list, then removes the grid row. Unlike
            // DataTreeGridViewNodeRowCollection.RemoveAt, this does not remove the descendants in
            // row.Nodes.
            DataTreeGridViewNodeRow row = this[index] as DataTreeGridViewNodeRow;

            row.GetParentNodes().RemoveNode(row.NodeIndex);

            RemoveRowAndInvalidate(index);
        }

        internal void RemoveRowAndInvalidate(int index) {
            // The parent is read before the base removal because the row leaves the grid there.
            DataTreeGridViewNodeRow row = this[index] as DataTreeGridViewNodeRow;
            DataTreeGridViewNodeRow parent = row.Parent;

            base.RemoveAt(index);

            // Callers remove the node entry first, so a count of 0 means the parent just lost its
            // last child, and its row is repainted.
            if (parent != null && parent.Nodes.Count == 0) {
                dataGridView.InvalidateRow(parent.Index);
            }
        }
    }
}
