/*
 * A section of the TreeIni tree that keeps an ordered list of child sections and items and
 * resolves backslash-separated paths through them. GetChild consumes one path segment at a time. A
 * segment ending in the separator matches a section, and a final segment without one matches an
 * item. It recurses into each match and, with forceMake, creates missing entries along the way.
 * Add sets the parent link that GetPath and GetLevel walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valsano.Utils.TreeIni
{
    /// <summary>
    /// TreeIni の節（セクション）。子に節（パスが '\' で終わる）と項目を持つ。
    /// </summary>
    public class TreeIniNode : IAbstractTreeItem
    {
        /// <summary>パスの区切り文字</summary>
        public const char PathSeparator = '\\';

        #region フィールド変数
        private string m_Name;
        private string m_Data = "";
        private IAbstractTreeItem m_Parent;
        private readonly List<IAbstractTreeItem> m_Children = new List<IAbstractTreeItem>();
        #endregion

        public TreeIniNode(string name)
        {
            m_Name = name;
        }

        #region IAbstractTreeItem メンバ
        public string GetName() { return m_Name; }

        public void SetName(string sName) { m_Name = sName; }

        /// <summary>
        /// ルートからのパス（"A\B\"）。ルートは空文字。
        /// </summary>
        public string GetPath()
        {
            // The root has no parent and contributes nothing, so its own name is never part of a
            // path; node B under node A has path A\B\.
            if (m_Parent == null) return "";
            return m_Parent.GetPath() + m_Name + PathSeparator;
        }

        public bool IsLeaf() { return false; }

        public void Add(IAbstractTreeItem item)
        {
            // Setting the parent here ties the child into GetPath and GetLevel. Other
            // IAbstractTreeItem types are added without a parent link.
            if (item is TreeIniNode) ((TreeIniNode)item).m_Parent = this;
            else if (item is TreeIniItem) ((TreeIniItem)item).m_Parent = this;
            m_Children.Add(item);
        }

        public IEnumerator GetSubordinates() { return m_Children.GetEnumerator(); }

        /// <summary>
        /// パス（"A\B\" は節、"A\B\Key" は項目）で子孫を得る。無ければ null。
        /// </summary>
        public IAbstractTreeItem GetChild(string pathKey)
        {
            return GetChild(pathKey, false);
        }

        /// <summary>
        /// パスで子孫を得る。forceMake が true なら無い節・項目を作る。
        /// </summary>
        public IAbstractTreeItem GetChild(string pathKey, bool forceMake)
        {
            int sep = pathKey.IndexOf(PathSeparator);
            string name = sep < 0 ? pathKey : pathKey.Substring(0, sep);
            bool isNode = sep >= 0;
            // A leading separator is skipped, so \A\Key resolves the same way as A\Key.
            if (isNode && name.Length == 0)
                return GetChild(pathKey.Substring(1), forceMake);

            IAbstractTreeItem child = null;
            foreach (IAbstractTreeItem item in m_Children)
            {
                // Only entries of the wanted kind are compared, so a section and an item may share
                // a name. Names match without regard to case, and the first match wins.
                if (item.IsLeaf() != isNode && string.Equals(item.GetName(), name, StringComparison.OrdinalIgnoreCase))
                {
                    child = item;
                    break;
                }
            }
            if (child == null)
            {
                if (!forceMake) return null;
                // New entries are appended after the existing children.
                child = isNode ? (IAbstractTreeItem)new TreeIniNode(name) : new TreeIniItem(name);
                Add(child);
            }
            string rest = isNode ? pathKey.Substring(sep + 1) : "";
            // For example, A\B\Key finds or makes node A, recurses with B\Key into node B, and
            // then finds item Key. A\B\ stops at node B because nothing follows the last
            // separator.
            return rest.Length == 0 ? child : child.GetChild(rest, forceMake);
        }

        public IAbstractTreeItem GetParent() { return m_Parent; }

        public int GetLevel()
        {
            return m_Parent == null ? 0 : m_Parent.GetLevel() + 1;
        }

        public string GetData() { return m_Data; }

        public void SetData(string sData) { m_Data = sData; }
        #endregion
    }
}
