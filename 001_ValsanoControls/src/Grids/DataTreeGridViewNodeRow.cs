/*
 * Lays out grid rows as a tree: each row holds its owning grid, its parent row (null at the top)
 * and a collection of child rows, and sibling lookups go through GetParentNodes, which falls back
 * to the grid's top-level node collection. Expanding and collapsing set Visible on descendant
 * rows, so hidden children stay in the grid's row list. Move methods reorder rows through the
 * sibling collections' InsertMove and AddMove, then return the row the collection holds at the new
 * index, and callers carry on with that returned row. Several small event-argument classes carry
 * rows and handled or cancel flags to the grid's events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;
using Valsano.Utils.Drawing;


namespace Valsano.Controls.Grids
{
    ///// <summary>
    ///// Tree状のDataGridView用行クラス
    ///// </summary>
    public class DataTreeGridViewNodeRow : DataGridViewRow,
        IHasDataTreeGridViewNodeRowCollection
    {
        /// <summary>
        /// 自分の親
        /// </summary>
        internal DataTreeGridView ownerGrid = null;
        /// <summary>
        /// 自分の親Row( Root は null)
        /// </summary>
        internal DataTreeGridViewNodeRow parentNode = null;

        // 子ノード
        DataTreeGridViewNodeRowCollection children;

        /// <summary>
        /// Leaves both the owning grid and the parent null, so lookups depend on DataGridView once
        /// the row is in a grid.
        /// </summary>
        public DataTreeGridViewNodeRow()
            : this(null, null)
        {
        }

        /// <summary>
        /// Starts true, so a new row shows its children until Collapse is called.
        /// </summary>
        bool isExpanded = true;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataGridView"></param>
        public DataTreeGridViewNodeRow(DataTreeGridView dataGridView, DataTreeGridViewNodeRow parent)
        {
            HeaderCell = new DataTreeGridViewRowHeaderCell();
            // The child collection is created here with this row as its owner, so Nodes is never
            // null for a constructed row.
            children = new DataTreeGridViewNodeRowCollection(dataGridView, this);
            ownerGrid = dataGridView;
            parentNode = parent;
        }

        /// <summary>
        /// Only the tree fields are copied by hand; the child collection is not copied here, so the
        /// clone does not carry the original's children.
        /// </summary>
        public override object Clone()
        {
            object clone = base.Clone();
            DataTreeGridViewNodeRow treeRow = clone as DataTreeGridViewNodeRow;
            treeRow.ownerGrid = ownerGrid;
            treeRow.parentNode = parentNode;
            treeRow.isExpanded = isExpanded;
            return clone;
        }

        /// <summary>
        /// 同じ階層でのolder
        /// </summary>
        public int NodeIndex
        {
            get
            {
                // Linear search of the sibling collection on every access; gives -1 when the row
                // is not among its siblings.
                return GetParentNodes().IndexOf(this);
            }
        }

        /// <summary>
        /// ノード参照
        /// </summary>
        public DataTreeGridViewNodeRowCollection Nodes
        {
            get { return children; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
        }

        /// <summary>
        /// 親ノード
        /// </summary>
        public DataTreeGridViewNodeRow Parent
        {
            get { return parentNode; }
        }
        /// <summary>
        /// 親ノードたち
        /// </summary>
        public IEnumerable<DataTreeGridViewNodeRow> Parents
        {
            get
            {
                // Recurses up first, so ancestors come out from the top-level row down to the
                // direct parent; for a row at level 2 that is its grandparent, then its parent. A
                // top-level row yields nothing.
                if (parentNode != null)
                {
                    foreach (DataTreeGridViewNodeRow row in parentNode.Parents)
                        yield return row;
                    yield return parentNode;
                }
            }
        }

        /// <summary>
        /// 子孫ノード
        /// </summary>
        public IEnumerable<DataTreeGridViewNodeRow> Nodes_Progeny
        {
            get { 
                // Pre-order walk: each child is followed by all of its own descendants. For
                // children A (with A1, A2) and B the order is A, A1, A2, B.
                return children.Cast<DataTreeGridViewNodeRow>().SelectMany(x => (new DataTreeGridViewNodeRow[] { x }).Union(x.Nodes_Progeny));
            }
        }


        /// <summary>
        /// 自分の兄弟ノードを取得。親がいないと このTreeしか返さないコレクションになる。 (null は返さない)
        /// </summary>
        /// <returns></returns>
        public DataTreeGridViewNodeRowCollection GetParentNodes()
        {
            // Lookup order: the parent's Nodes, then the owner grid's root nodes, then the root
            // nodes of whatever grid holds the row; null only when none of these exist.
            if (parentNode != null) // 親がいればそいつのコレクション
            {
                return parentNode.Nodes;
            }
            else if (ownerGrid != null) // Ownerがいるか? 設定元だからいるはずだ
            {
                return (ownerGrid.Rows as DataTreeGridViewRowCollection).Nodes;
            }
            else if (DataGridView != null)
            {
                return (DataGridView.Rows as DataTreeGridViewRowCollection).Nodes;
            }
            else
            {

                return null;
            }
        }

        /// <summary>
        /// 前ノード
        /// </summary>
        public DataTreeGridViewNodeRow PrevNode
        {
            get
            {
                int currentIndex = NodeIndex;
                // Rules out both the first sibling (index 0) and a row not found (-1).
                if (currentIndex > 0 &&
                    currentIndex <= GetParentNodes().Count)
                {
                    return GetParentNodes()[currentIndex - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// 次ノード
        /// </summary>
        public DataTreeGridViewNodeRow NextNode
        {
            get
            {
                // The last sibling gets null because index + 1 reaches Count.
                if (NodeIndex + 1 < GetParentNodes().Count)
                {
                    return GetParentNodes()[NodeIndex + 1];
                }

                return null;
            }
        }

        /// <summary>
        /// 再帰的にvisibleを変更
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="visible"></param>
        private void SetVisibleRecursively(DataTreeGridViewNodeRowCollection nodes, bool visible)
        {
            // Hides or shows every descendant regardless of each one's own expanded state.
            foreach (DataTreeGridViewNodeRow node in nodes)
            {
                node.Visible = visible;
                SetVisibleRecursively(node.Nodes, visible);
            }
        }

        /// <summary>
        /// 折りたたみ
        /// </summary>
        private void collapse()
        {
            // Used by Toggle; unlike the public Collapse it also raises the grid's
            // OnUserRowCollapsed when a grid can be found.
            Collapse();
            DataTreeGridView dgv = GetDataTreeGridView();
            if (dgv != null)
            {
                dgv.OnUserRowCollapsed(new DataTreeGridViewRowEventArgs(this));
            }
        }
        public void Collapse()
        {
            // Descendants keep their own isExpanded flags, so a later Expand can restore exactly
            // the branches that were open.
            if (!isExpanded) return;
            SetVisibleRecursively(Nodes, false);
            isExpanded = false;
        }

        /// <summary>
        /// 再帰的にvisibleを変更
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="visible"></param>
        private void SetVisibleRecursivelyProgeny(DataTreeGridViewNodeRowCollection nodes, bool visible)
        {
            // A child takes the requested visibility, but its own children are only shown when
            // that child is expanded. Expanding A with child B (collapsed) and grandchild C shows
            // B and keeps C hidden.
            foreach (DataTreeGridViewNodeRow node in nodes)
            {
                node.Visible = visible;
                //子供にもvisibilityを伝える
                SetVisibleRecursivelyProgeny(node.Nodes, node.IsExpanded ? visible : false);
            }
        }

        /// <summary>
        /// 展開
        /// </summary>
        internal void ExpandAndNotify()
        {
            // Used by Toggle; raises the grid's OnUserRowExpanded after expanding.
            Expand();
            DataTreeGridView dgv = GetDataTreeGridView();
            if (dgv != null)
            {
                dgv.OnUserRowExpanded(new DataTreeGridViewRowEventArgs(this));
            }
        }
        public void Expand()
        {
            if (isExpanded) return;

            //すでに親がCollapseされていても描画されてしまうので. ちょっと重いが
            if (Visible)
            {
                // Skipped when this row is hidden under a collapsed ancestor; only the flag
                // changes, and the children appear later when that ancestor expands and the
                // progeny walk reaches this row.
                SetVisibleRecursivelyProgeny(Nodes, true);
            }

            isExpanded = true;
        }
        /// <summary>
        /// No early return and it walks up to the top, so this row and every ancestor end up
        /// expanded. The ancestors' progeny walks then also make this row and its own children
        /// visible.
        /// </summary>
        public void ForceExpand()
        {
            if (Visible)
            {
                SetVisibleRecursivelyProgeny(Nodes, true);
            }
            isExpanded = true;

            if (parentNode != null)
                parentNode.ForceExpand();
        }

        public void ExpandAll()
        {
            // A hidden row does nothing; a visible one expands first, which makes its children
            // visible, so the recursion goes on down through them.
            if (Visible)
            {
                Expand();
                for (int i = 0; i < children.Count; i++)
                {
                    children[i].ExpandAll();
                }
            }
        }
      
        /// <summary>
        /// toggle
        /// </summary>
        public void Toggle()
        {
            // Routes through the notifying helpers, so a toggle always raises the expanded or
            // collapsed event, while Expand and Collapse called directly raise none.
            if (isExpanded)
            {
                collapse();
            }
            else
            {
                ExpandAndNotify();
            }
        }

        /// <summary>
        /// Level取得
        /// </summary>
        public int Level
        {
            get
            {
                // Walks the parent chain on every access: a top-level row is 0 and each parent
                // adds 1.
                return parentNode == null ? 0 : parentNode.Level + 1;
            }
        }


        /// <summary>
        /// 削除
        /// </summary>
        public void Delete()
        {
            // Removes the row from its sibling collection.
            GetParentNodes().Remove(this);
        }

        /// <summary>
        /// Owner取得
        /// </summary>
        /// <returns></returns>
        private DataTreeGridView GetDataTreeGridView()
        {
            if (ownerGrid != null)
            {
                return ownerGrid;
            }
            else if (DataGridView != null)
            {
                // Gives null when the hosting grid is not a DataTreeGridView.
                return DataGridView as DataTreeGridView;
            }

            return null;
        }
        #region 行の移動・階層変更      /// <summary>(処理的に)上で指定した位置に入れる</summary>
        public DataTreeGridViewNodeRow MovePrev()
        {
            int currentIndex = NodeIndex;
            if (currentIndex <= 0) return null; // 移動先がない
            DataTreeGridViewNodeRowCollection parentNodes =
                GetParentNodes();
            // Re-inserts the row one place earlier. With siblings A, B, C and B at index 1, the
            // target index is 0 and the row found there afterwards is returned.
            parentNodes.InsertMove(currentIndex - 1, this);
            return parentNodes[currentIndex - 1];
        }

        /// <summary>(処理的に)下で指定した位置に入れる</summary>
        public DataTreeGridViewNodeRow MoveNext()
        {
            int currentIndex = NodeIndex;
            DataTreeGridViewNodeRowCollection parentNodes =
                    GetParentNodes();
            if (currentIndex >= parentNodes.Count - 1) return null; // 移動先がない
            // Inserting at index + 2 puts the row after its next sibling. With four siblings and
            // the row at index 1 it is inserted at 3; when the row is second to last there is no
            // index + 2, so AddMove appends it. The moved row is then read back at index + 1.
            if (parentNodes.Count > currentIndex + 2)
            {
                parentNodes.InsertMove(currentIndex + 2, this);
            }
            else
            {
                parentNodes.AddMove(this);
            }
            return parentNodes[currentIndex + 1];
        }

        /// <summary>親の前へ</summary>
        public DataTreeGridViewNodeRow MoveLevelUp()
        {
            // Top-level rows cannot move up and give null.
            if (Level <= 0) return null;

            DataTreeGridViewNodeRow currentparent = Parent;
            DataTreeGridViewNodeRowCollection currentparentnodes = GetParentNodes();

            DataTreeGridViewNodeRowCollection parentparentnodes =
                    currentparent.GetParentNodes();

            // The row is placed directly after its former parent among the parent's siblings:
            // before the parent's next sibling, or appended when the parent is last.
            DataTreeGridViewNodeRow nextnode = currentparent.NextNode;

            int newindex;
            // 次がいなければOrderを知って入れる
            if (nextnode == null)
            {
                newindex = parentparentnodes.AddMove(this);
            }
            else
            {
                newindex = nextnode.NodeIndex;
                parentparentnodes.InsertMove(newindex, this);
            }

            DataTreeGridViewNodeRow newrow = parentparentnodes[newindex];
            // The grid is told about the row held at the new index, not about this instance.
            ownerGrid.OnRowLevelUp(new DataTreeGridViewRowEventArgs(newrow));

            return newrow;
        }
        /// <summary>親の前へ複数回移動させ変更</summary>
        public DataTreeGridViewNodeRow MoveLevelUp(int count)
        {
            DataTreeGridViewNodeRow row = this;
            for (int i = 0; i < count; i++)
            {
                // Each step calls MoveLevelUp on the row returned by the previous step; the step
                // returns null once at the root and the result becomes null.
                row = row.MoveLevelUp();
                if (row == null) break;
            }
            return row;
        }

        /// <summary>一個前の子になる</summary>
        public DataTreeGridViewNodeRow MoveLevelDown()
        {
            int currentIndex = NodeIndex;
            if (currentIndex <= 0) return null; // 1個前がない場合は移動できない

            DataTreeGridViewNodeRow previousRow = PrevNode;

            // The row becomes the last child of the sibling just above it; AddMove's returned
            // index locates it.
            int newindex = previousRow.Nodes.AddMove(this);
            DataTreeGridViewNodeRow newrow = previousRow.Nodes[newindex];
            ownerGrid.OnRowLevelDown(new DataTreeGridViewRowEventArgs(newrow));

            return newrow;
        }

        /// <summary>親の前へ複数回移動させ変更</summary>
        public DataTreeGridViewNodeRow MoveLevelDown(int count)
        {
            // After each step the row is the last child of its new parent, so a further step needs
            // an earlier sibling there. If any step fails, null is returned even though earlier
            // steps have already moved the row.
            DataTreeGridViewNodeRow row = this;
            for (int i = 0; i < count; i++)
            {
                row = row.MoveLevelDown();
                if (row == null) break;
            }
            return row;
        }
        #endregion 行の移動・階層変更

        /// <summary>
        /// 指定ノードが子か 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="sub">再帰的に見る</param>
        /// <returns></returns>
        public bool IsChildNode(DataTreeGridViewNodeRow row, bool sub)
        {
            // True for a direct child; the row itself never counts as its own child.
            if (row.parentNode == this)
            {
                return true;
            }
            // With sub set, any ancestor of row counts, so descendants at any depth match.
            if (sub)
            {
                for (DataTreeGridViewNodeRow x = row.Parent; x != null; x = x.Parent)
                {
                    if (this == x) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 子孫ノードに選択セット
        /// </summary>
        public void SelectAllChild()
        {
            // Marks every descendant as selected, hidden ones included, but not this row itself.
            foreach (DataTreeGridViewNodeRow row in children)
            {
                row.Selected = true;
                row.SelectAllChild();
            }
        }
    }

    /// <summary>
    /// Carries a Handled flag that handlers set to report that they dealt with a paste.
    /// </summary>
    public class DataGridViewExPasteFromClipboardEventArgs : EventArgs
    {

        private bool handled;

        public DataGridViewExPasteFromClipboardEventArgs()
        {
        }

        public bool Handled
        {
            set
            {
                handled = value;
            }
            get
            {
                return handled;
            }
        }

    }
    public class DataGridViewExRowsChangedEventArgs : EventArgs
    {
        private DataGridViewRow[] dataGridViewRows;

        public DataGridViewExRowsChangedEventArgs(DataGridViewRow[] dataGridViewRows)
        {
            // Keeps the array as passed, so the handler sees the caller's array.
            this.dataGridViewRows = dataGridViewRows;
        }

        public DataGridViewRow[] Rows
        {
            get
            {
                return dataGridViewRows;
            }
        }

    }
    /// <summary>
    /// Adds a target row to the changed rows, and inherits Cancel so handlers can stop the change.
    /// </summary>
    public class DataGridViewExRowsChangedCancelEventArgs : CancelEventArgs
    {
        private DataGridViewRow targetRow;
        private DataGridViewRow[] dataGridViewRows;

        public DataGridViewExRowsChangedCancelEventArgs(DataGridViewRow targetRow, DataGridViewRow[] dataGridViewRows)
        {
            this.targetRow = targetRow;
            this.dataGridViewRows = dataGridViewRows;
        }
        public DataGridViewRow TargetRow
        {
            get
            {
                return targetRow;
            }
        }

        public DataGridViewRow[] Rows
        {
            get
            {
                return dataGridViewRows;
            }
        }

    }
    /// <summary>
    /// Pairs the grid's selected rows with a Handled flag for the handler to set.
    /// </summary>
    public class DataGridViewExRowsHandledEventArgs : EventArgs
    {
        private bool handled;
        private DataGridViewSelectedRowCollection dataGridViewRows;

        public DataGridViewExRowsHandledEventArgs(DataGridViewSelectedRowCollection dataGridViewRows)
        {
            this.dataGridViewRows = dataGridViewRows;
        }

        public DataGridViewSelectedRowCollection Rows
        {
            get
            {
                return dataGridViewRows;
            }
        }

        public bool Handled
        {
            set
            {
                handled = value;
            }
            get
            {
                return handled;
            }
        }
    }
}
