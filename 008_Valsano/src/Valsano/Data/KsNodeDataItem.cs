/*
 * Keeps items in a tree of parent, first-child, last-child and sibling links, so appending at the
 * end and unlinking an item each take a fixed number of steps. AddLast first unlinks the item
 * through InitializeLink and then splices it after Last. Because of this, an item belongs to only
 * one parent at a time, and re-adding an existing child moves it to the end. Enumerating the item
 * yields only its direct children. FindItem walks every descendant depth-first in pre-order
 * through Descendants.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valsano.Data
{
    /// <summary>
    /// 親・子・兄弟のリンクでツリーを作るデータ項目の基底クラス。
    /// 子は Child（先頭）から Next で最後（Last）までたどれる。
    /// </summary>
    [Serializable]
    public abstract class KsNodeDataItem : INodeDataItem, IEnumerable<KsNodeDataItem>
    {
        #region フィールド変数
        /// <summary>
        /// These five links are only changed by AddLast and InitializeLink, which keep Prev/Next
        /// and the parent's Child/Last consistent with each other.
        /// </summary>
        private KsNodeDataItem m_Parent;
        private KsNodeDataItem m_Child;
        private KsNodeDataItem m_Last;
        private KsNodeDataItem m_Next;
        private KsNodeDataItem m_Prev;
        #endregion

        #region プロパティ
        /// <summary>
        /// 項目名（FindItem の検索キー）
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>親項目</summary>
        public INodeDataItem Parent { get { return m_Parent; } }

        /// <summary>最初の子項目</summary>
        public KsNodeDataItem Child { get { return m_Child; } }

        /// <summary>最後の子項目</summary>
        public KsNodeDataItem Last { get { return m_Last; } }

        /// <summary>次の兄弟項目</summary>
        public KsNodeDataItem Next { get { return m_Next; } }

        /// <summary>前の兄弟項目</summary>
        public KsNodeDataItem Prev { get { return m_Prev; } }

        /// <summary>
        /// The explicit interface members let code that only sees IDataItem or INodeDataItem walk
        /// the same links.
        /// </summary>
        IDataItem IDataItem.Next { get { return m_Next; } }
        IDataItem INodeDataItem.Child { get { return m_Child; } }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 子として持てる項目の型かどうかを返す。
        /// </summary>
        public virtual bool CanChildItemType(IDataItem item)
        {
            // The base class accepts any item; derived classes narrow this check, and AddLast
            // relies on it.
            return true;
        }

        /// <summary>
        /// 子の末尾に項目を追加する。他のツリーに繋がっている項目はそこから外してから追加する。
        /// </summary>
        public void AddLast(KsNodeDataItem item)
        {
            if (!CanChildItemType(item))
                throw new ArgumentException("子として追加できない項目です。", "item");

            // Unlinking first means the item's old siblings and old parent are patched before the
            // new links are written.
            item.InitializeLink();
            item.m_Parent = this;
            // Example: the children are A,B and C is added. C.Prev becomes B, then B.Next becomes
            // C and Last becomes C. If there were no children, C becomes both Child and Last.
            item.m_Prev = m_Last;
            if (m_Last == null)
                m_Child = item;
            else
                m_Last.m_Next = item;
            m_Last = item;
        }

        /// <summary>
        /// 親・兄弟とのリンクを外す（子はそのまま残る）。
        /// </summary>
        public void InitializeLink()
        {
            // The first child has no Prev, so the parent's Child moves to Next instead. Likewise
            // the last child has no Next, so the parent's Last moves to Prev. Example: unlinking B
            // from A,B,C sets A.Next to C and C.Prev to A.
            if (m_Prev != null) m_Prev.m_Next = m_Next;
            else if (m_Parent != null) m_Parent.m_Child = m_Next;
            if (m_Next != null) m_Next.m_Prev = m_Prev;
            else if (m_Parent != null) m_Parent.m_Last = m_Prev;
            m_Parent = null;
            m_Next = null;
            m_Prev = null;
        }

        /// <summary>
        /// すべての子を外す。
        /// </summary>
        public void RemoveAllChild()
        {
            // Each pass unlinks the current first child, which advances m_Child to its sibling, so
            // the loop ends once the list is empty. Grandchildren stay attached to their own
            // parents.
            while (m_Child != null)
                m_Child.InitializeLink();
        }

        /// <summary>
        /// 子孫（深さ優先・前順）から名前の一致する最初の項目を探す。無ければ null。
        /// </summary>
        public KsNodeDataItem FindItem(string name)
        {
            return FindItem(name, null);
        }

        /// <summary>
        /// 子孫（深さ優先・前順）のうち firstItem より後から、名前の一致する最初の項目を探す。
        /// firstItem が null なら先頭から探す。無ければ null。
        /// </summary>
        public KsNodeDataItem FindItem(string name, IDataItem firstItem)
        {
            // The match test runs before firstItem is recognised, so firstItem itself is never
            // returned and the search resumes with the item that follows it in pre-order. If
            // firstItem is not a descendant, the result is null.
            bool started = firstItem == null;
            foreach (KsNodeDataItem item in Descendants(this))
            {
                if (started && item.Name == name)
                    return item;
                if (ReferenceEquals(item, firstItem))
                    started = true;
            }
            return null;
        }

        /// <summary>
        /// 子項目を順に列挙する。
        /// </summary>
        public IEnumerator<KsNodeDataItem> GetEnumerator()
        {
            for (KsNodeDataItem item = m_Child; item != null; item = item.m_Next)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// Recursion depth equals the depth of the tree. Each child is yielded before its own
        /// subtree, which gives pre-order: for A(A1),B the order is A, A1, B.
        /// </summary>
        private static IEnumerable<KsNodeDataItem> Descendants(KsNodeDataItem node)
        {
            for (KsNodeDataItem item = node.m_Child; item != null; item = item.m_Next)
            {
                yield return item;
                foreach (KsNodeDataItem sub in Descendants(item))
                    yield return sub;
            }
        }
        #endregion
    }
}
