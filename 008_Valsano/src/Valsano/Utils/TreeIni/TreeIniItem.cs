/*
 * The leaf of the TreeIni tree, holding a name and a string value that starts empty. Its parent
 * link is set by TreeIniNode.Add, and its path and level are computed by walking up that link.
 * Operations that deal with children either return nothing or throw, because a leaf has no
 * children.
 */
using System;
using System.Collections;

namespace Valsano.Utils.TreeIni
{
    /// <summary>
    /// TreeIni の末端項目（キー = 値）
    /// </summary>
    public class TreeIniItem : IAbstractTreeItem
    {
        #region フィールド変数
        private string m_Name;
        private string m_Data = "";
        internal IAbstractTreeItem m_Parent;
        #endregion

        public TreeIniItem(string name)
        {
            m_Name = name;
        }

        #region IAbstractTreeItem メンバ
        public string GetName() { return m_Name; }

        public void SetName(string sName) { m_Name = sName; }

        public string GetPath()
        {
            // Unlike a node, an item's path has no trailing separator, so item Key under node A\B
            // has path A\B\Key, the same form that GetChild accepts.
            return (m_Parent == null ? "" : m_Parent.GetPath()) + m_Name;
        }

        public bool IsLeaf() { return true; }

        public void Add(IAbstractTreeItem item)
        {
            // Throws so that an item can never be given children.
            throw new InvalidOperationException("末端の項目には子を付けられません。");
        }

        public IEnumerator GetSubordinates() { return new IAbstractTreeItem[0].GetEnumerator(); }

        public IAbstractTreeItem GetChild(string pathKey) { return null; }

        public IAbstractTreeItem GetChild(string pathKey, bool forceMake) { return null; }

        public IAbstractTreeItem GetParent() { return m_Parent; }

        public int GetLevel()
        {
            // Counts parent links, so an item directly under the root is at level 1.
            return m_Parent == null ? 0 : m_Parent.GetLevel() + 1;
        }

        public string GetData() { return m_Data; }

        public void SetData(string sData) { m_Data = sData; }
        #endregion
    }
}
