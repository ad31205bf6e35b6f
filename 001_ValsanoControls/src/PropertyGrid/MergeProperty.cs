/*
 * Lets one property grid show and edit several selected objects at once.
 * MergeTools.GetMergeProperty wraps the first object's property tree in merge wrappers: categories
 * recursively with wrapped children, everything else as data items. MargePropertys then folds each
 * further tree of the same shape into those wrappers, returning false as soon as lengths, child
 * counts, kinds or types differ. A merged data item shows the shared value when every wrapped item
 * agrees and an empty value otherwise, while name, description and editor come from the first
 * item. A merged category joins the distinct names and combines the expanded states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    public class MergePropertyDataItem : IPropertyDataItem
    {
        /// <summary>
        /// Never empty: the constructor rejects null and adds the first item, so every
        /// m_DataItems[0] access is valid.
        /// </summary>
        List<IPropertyDataItem> m_DataItems = new List<IPropertyDataItem>();
        IPropertyCategoryItem m_CategoryGrid;

        public MergePropertyDataItem(IPropertyDataItem item)
        {
            if (item == null)
            {
                throw new Exception("Nullは指定できません");
            }

            m_DataItems.Add(item);
        }

        /// <summary>
        /// Compares each item only against the first through the first item's IsSameData; a single
        /// item is trivially the same.
        /// </summary>
        public bool IsAllSameData()
        {
            IPropertyDataItem bitem = m_DataItems[0];
            for (int i = 1; i < m_DataItems.Count; i++)
            {
                if (bitem.IsSameData(m_DataItems[i]) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public IPropertyDataItem OneItem
        {
            get
            {
                return m_DataItems[0];
            }
        }

        public IEnumerable<IPropertyDataItem> Items
        {
            get
            {
                return m_DataItems;
            }
        }

        public IPropertyDataItem[] MergeItems
        {
            get
            {
                return m_DataItems.ToArray();
            }
        }



        public bool MergeableItem(IPropertyDataItem item)
        {
            // Requires the exact runtime type of the first item and the first item's approval
            // through IsSameControl, so all merged items can be edited with the first item's
            // editing control.
            return item != null && m_DataItems[0].GetType() == item.GetType() && m_DataItems[0].IsSameControl(item);
        }

        public void MergeItem(IPropertyDataItem item)
        {
            if (MergeableItem(item) == false)
            {
                throw new Exception("マージできないアイテムです");
            }

            m_DataItems.Add(item);
        }

        public string GetValue()
        {
            if (IsAllSameData() == false)
            {
                // Differing values show as empty text rather than any one object's value.
                return "";
            }

            return m_DataItems[0].GetValue();
        }

        public bool DrawValue(Graphics g, Rectangle rect)
        {
            if (IsAllSameData() == false)
            {
                // When the values differ, the first item draws its empty state instead of a value.
                return m_DataItems[0].DrawEmpty(g, rect);
            }
            return m_DataItems[0].DrawValue(g, rect);
        }

        public string Description
        {
            get { return m_DataItems[0].Description; }
        }

        public Image DescriptionImage
        {
            get { return m_DataItems[0].DescriptionImage; }
        }

        public IPropertyEditingControl CreateEditingControl()
        {
            return m_DataItems[0].CreateEditingControl();
        }

        public object GetData()
        {
            return null;
        }

        public string Name{
            get{ return m_DataItems[0].Name; }
        }

        /// <summary>
        /// False as soon as any merged item is disabled, so one read-only object locks the merged
        /// row.
        /// </summary>
        public bool Enabled
        {
            get
            {
                foreach (IPropertyDataItem item in m_DataItems)
                {
                    if(item.Enabled == false){
                        return false;
                    }
                }
                return true;
            }
        }


        public IPropertyCategoryItem Parent
        {
            get
            {
                return m_CategoryGrid;
            }
            set
            {
                m_CategoryGrid = value;
            }
        }

        public bool IsSameData(IPropertyDataItem data)
        {
            return true;
        }

        public bool IsSameControl(IPropertyDataItem data)
        {
            return true;
        }

        public Color BackColor {
            get {
                return OnBackColor();
            }
        }
        /// <summary>
        /// Falls back to white when the data differs or when any item's color differs from the
        /// first. Colors are compared by ToArgb, so a named color and an unnamed color with the
        /// same ARGB count as equal.
        /// </summary>
        private Color OnBackColor()
        {
            if (IsAllSameData() == false)
            {
                return Color.White;
            }

            IPropertyDataItem item = m_DataItems[0];

            Color ret = item.BackColor;

            for (int i = 1; i < m_DataItems.Count; i++)
            {
                if (ret.ToArgb() != m_DataItems[i].BackColor.ToArgb())
                {
                    return Color.White;
                }

            }
            return ret;
        }

        public bool DrawEmpty(Graphics g, Rectangle rect)
        {
            return false;
        }
    }




    /// <summary>
    /// Wraps one or more category items of the same type so their children can be merged position
    /// by position.
    /// </summary>
    public class MergePropertyCategoryItem : BasePropertyCategoryItem
    {
        List<IPropertyCategoryItem> m_CategoryItems = new List<IPropertyCategoryItem>();

        public MergePropertyCategoryItem(IPropertyCategoryItem item)
            :base("")
        {
            if (item == null)
            {
                throw new Exception("Nullは指定できません");
            }

            // Copies the first category's expanded state, keeping whether it was explicitly
            // defined or only a current value.
            if (item.IsDefinedExpanded)
            {
                DefineExpanded(item.Expanded);
            }
            else
            {
                this.Expanded = item.Expanded;
            }

            m_CategoryItems.Add(item);
        }

        public IPropertyCategoryItem[] MergeItems
        {
            get
            {
                return m_CategoryItems.ToArray();
            }
        }

        public bool MergeableItem(IPropertyCategoryItem item)
        {
            return m_CategoryItems[0].GetType() == item.GetType();
        }

        /// <summary>
        /// Only the runtime type is checked here; the child-count match is checked by
        /// MargePropertys before this call.
        /// </summary>
        public void MergeItem(IPropertyCategoryItem item)
        {
            if (MergeableItem(item) == false)
            {
                throw new Exception("マージできないアイテムです");
            }

            m_CategoryItems.Add(item);


            // The expanded state is combined as follows. A defined and expanded state never
            // changes. An incoming defined state overrides the current one. When neither side is
            // defined, the category is expanded if either side is expanded. For example, an
            // undefined collapsed wrapper merged with an undefined expanded item becomes expanded,
            // and a defined collapsed wrapper ignores an undefined item.
            if (IsDefinedExpanded && Expanded)
            {
                return;
            }

            if (item.IsDefinedExpanded)
            {
                DefineExpanded(item.Expanded);
                return;
            }

            if (IsDefinedExpanded == false)
            {
                this.Expanded = this.Expanded || item.Expanded;
            }
        }

        /// <summary>
        /// Lists distinct names in first-seen order, joined by commas. For example, names "A", "B",
        /// "A" give "A,B".
        /// </summary>
        public override string Name
        {
            get
            {
                //重複禁止
                List<string> used = new List<string>(); 
                used.Add(m_CategoryItems[0].Name);


                for (int i = 1; i < m_CategoryItems.Count;i++ )
                {
                    if (used.Contains(m_CategoryItems[i].Name) == false)
                    {
                        used.Add(m_CategoryItems[i].Name);
                    }
                }


                string ret = used[0];

                for (int i = 1; i < used.Count; i++)
                {
                    ret += "," + used[i];
                }

                return ret;
            }
        }
    }



    public static class MergeTools
    {
        /// <summary>
        /// Returns a new array of the same length with each top-level item wrapped, ready to
        /// receive further trees through MargePropertys.
        /// </summary>
        public static IPropertyItem[] GetMergeProperty(IPropertyItem[] items)
        {
            IPropertyItem[] ret = new IPropertyItem[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                ret[i] = GetMergeProperty(items[i]);
            }
            return ret;
        }

        private static IPropertyItem GetMergeProperty(IPropertyItem orgItem)
        {
            IPropertyItem ret;

            // Anything that is not a category is cast to IPropertyDataItem, so an item that is
            // neither kind throws InvalidCastException.
            if (orgItem is IPropertyCategoryItem)
            {
                ret = new MergePropertyCategoryItem((IPropertyCategoryItem)orgItem);

                foreach (IPropertyItem item in ((IPropertyCategoryItem)orgItem).Childs)
                {
                    ((IPropertyCategoryItem)ret).Childs.Add(GetMergeProperty(item));
                }
            }
            else
            {
                ret = new MergePropertyDataItem((IPropertyDataItem)orgItem);
            }

            return ret;
        }

        /// <summary>
        /// Walks both arrays by index and stops at the first item that cannot be merged, so the two
        /// arrays must list the same properties in the same order.
        /// </summary>
        public static bool MargePropertys(IPropertyItem[] マージ先, IPropertyItem[] マージ元)
        {
            if (マージ先.Length != マージ元.Length)
            {
                return false;
            }

            for (int i = 0; i < マージ先.Length; i++)
            {
                if (!MargePropertys(マージ先[i], マージ元[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool MargePropertys(IPropertyItem マージ先, IPropertyItem マージ元)
        {
            // The target must come from GetMergeProperty; a plain item here is an error rather
            // than a mismatch.
            if (!(マージ先 is MergePropertyCategoryItem) && !(マージ先 is MergePropertyDataItem))
            {
                throw new Exception("マージできません");
            }

            if (マージ先 is MergePropertyCategoryItem && マージ元 is IPropertyCategoryItem)
            {
                MergePropertyCategoryItem zen = (MergePropertyCategoryItem)マージ先;
                IPropertyCategoryItem go = (IPropertyCategoryItem)マージ元;

                // Child counts are compared before merging the category itself, because the loop
                // below pairs children by index.
                if (zen.Childs.Count != go.Childs.Count)
                {
                    return false;
                }
                if (((MergePropertyCategoryItem)マージ先).MergeableItem((IPropertyCategoryItem)マージ元))
                {
                    ((MergePropertyCategoryItem)マージ先).MergeItem((IPropertyCategoryItem)マージ元);
                }
                else
                {
                    return false;
                }


                for (int i = 0; i < zen.Childs.Count;i++ )
                {
                    if (!MargePropertys(zen.Childs[i], go.Childs[i]))
                    {
                        return false;
                    }
                }
            }
            else if (マージ先 is MergePropertyDataItem && マージ元 is IPropertyDataItem)
            {

                if (((MergePropertyDataItem)マージ先).MergeableItem((IPropertyDataItem)マージ元))
                {
                    ((MergePropertyDataItem)マージ先).MergeItem((IPropertyDataItem)マージ元);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A category paired with a data item, or the reverse, means the two property trees
                // have different shapes.
                return false;
            }

            return true;
        }

    }
}
