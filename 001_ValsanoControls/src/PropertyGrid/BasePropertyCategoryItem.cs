/*
 * Grouping node of the property grid that holds a child collection and tracks an expanded state,
 * plus whether that state has been set explicitly. Its enabled state combines its own SelfEnabled
 * with every ancestor's, read through the Parent chain each time it is asked.
 */
using System;
using System.Windows.Forms;

using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    public class BasePropertyCategoryItem : IPropertyCategoryItem
    {
        private String m_Name;
        private PropertyItemCollection m_Childs;
        private IPropertyCategoryItem m_Parent;

        public BasePropertyCategoryItem(String name)
        {
            Initialize(name);
        }

        /// <summary>
        /// Unlike the single-argument constructor, this one marks the expanded state as defined;
        /// the other leaves both Expanded and IsDefinedExpanded false.
        /// </summary>
        public BasePropertyCategoryItem(String name,bool defaultExpanded)
        {
            Initialize(name);
            m_Expanded = defaultExpanded;
            m_IsDefinedExpanded = true;
        }

        private void Initialize(String name)
        {
            m_Name = name;

            // The collection is constructed with this category passed to it.
            m_Childs = new PropertyItemCollection(this);
        }

        public void DefineExpanded(bool expanded,bool includeChild)
        {
            m_Expanded = expanded;
            m_IsDefinedExpanded = true;

            // With includeChild set, the call recurses into child categories only, each again with
            // includeChild true, so the whole category subtree gets the same state; plain data
            // items are skipped.
            if (includeChild == false)
            {
                return;
            }

            foreach (IPropertyItem item in m_Childs)
            {
                if (item is IPropertyCategoryItem)
                {
                    ((IPropertyCategoryItem)item).DefineExpanded(expanded, true);
                }
            }
        }

        public void DefineExpanded(bool expanded)
        {
            DefineExpanded(expanded, false);
        }

        private bool m_Expanded;

        public bool Expanded
        {
            get { return m_Expanded; }
            // Setting Expanded directly does not mark the state as defined; only the two-argument
            // constructor and DefineExpanded do.
            set { m_Expanded = value; }
        }

        private bool m_IsDefinedExpanded;

        public bool IsDefinedExpanded
        {
            get { return m_IsDefinedExpanded; }
        }

        /// <summary>
        /// このアイテムの子供
        /// </summary>
        public PropertyItemCollection Childs
        {
            get { return m_Childs; }
        }

        /// <summary>
        /// このアイテムの名前
        /// </summary>
        public virtual String Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// このアイテムは有効か
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (SelfEnabled == false)
                {
                    return false;
                }

                // The parent's Enabled applies the same rule, so one disabled ancestor disables
                // the whole branch below it.
                if (m_Parent != null && m_Parent.Enabled == false)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// このアイテム自体の有効な状態
        /// </summary>
        protected virtual bool SelfEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// このアイテムの親アイテム
        /// </summary>
        public IPropertyCategoryItem Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }
    }
}
