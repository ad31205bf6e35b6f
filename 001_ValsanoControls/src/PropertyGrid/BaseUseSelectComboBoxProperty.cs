/*
 * Defines the shared behavior of grid items that are edited through a drop-down list whose
 * selection is an integer index. Subclasses supply the item texts, read the current index, and
 * write a new index into an undo/redo block. The nested editing control loads the items and the
 * selection from an item, then commits the chosen index back through SetIndex.
 */
using System.Collections.Generic;
using C = Valsano.Controls.PropertyGrid;

namespace Valsano.Controls.PropertyGrid
{
    public abstract class BaseUseSelectComboBoxProperty : BasePropertyDataItem
    {
        public abstract int GetIndex();

        public abstract void SetIndex(int index, Valsano.Data.UndoRedo.IUndoRedoBlock block);

        public abstract string[] GetItems();

        protected override bool IsSameDataProtected(Interface.IPropertyDataItem item)
        {
            // The cast assumes both items derive from this class, and any other item type throws
            // InvalidCastException. Only the current index is compared, not the item texts.
            BaseUseSelectComboBoxProperty p = (BaseUseSelectComboBoxProperty)item;
            return p.GetIndex() == this.GetIndex();
        }

        protected override bool IsSameControlProtected(Interface.IPropertyDataItem item)
        {
            BaseUseSelectComboBoxProperty p = (BaseUseSelectComboBoxProperty)item;
            string[] p1 = this.GetItems();
            string[] p2 = p.GetItems();
            // Two items share a control only when their lists match in length and in the text at
            // each position. For example, [Yes, No] against [Yes, No] matches, but [No, Yes] does
            // not.
            if (p1.Length != p2.Length)
            {
                return false;
            }
            for (int i = 0; i < p1.Length; ++i)
            {
                if (p1[i] != p2[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override string GetValue()
        {
            int i = this.GetIndex();
            // A negative index, such as -1 for no selection, yields an empty string, while an
            // index past the end of the item list throws.
            if (i >= 0)
            {
                return this.GetItems()[i];
            }
            else
            {
                return "";
            }
        }

        public override Interface.IPropertyEditingControl CreateEditingControl()
        {
            return new ComboEditingControl();
        }

        private class ComboEditingControl : BaseComboBoxEditingControl
        {
            public ComboEditingControl()
            {

            }
            protected override bool UseableItemProtected(Interface.IPropertyDataItem dataItem)
            {
                return dataItem is BaseUseSelectComboBoxProperty;
            }

            protected override void SetUpControlProtected(Interface.IPropertyDataItem dataItem)
            {
                // Items are replaced before SelectedIndex is set, so the index refers to this
                // item's list; -1 leaves nothing selected.
                m_ComboBox.Items.Clear();
                m_ComboBox.Items.AddRange(((BaseUseSelectComboBoxProperty)dataItem).GetItems());
                m_ComboBox.SelectedIndex = ((BaseUseSelectComboBoxProperty)dataItem).GetIndex();
            }

            protected override void CommitControlProtected(Interface.IPropertyDataItem dataItem, Data.UndoRedo.IUndoRedoBlock block)
            {
                ((BaseUseSelectComboBoxProperty)dataItem).SetIndex(m_ComboBox.SelectedIndex, block);
            }

            protected override DevComponents.DotNetBar.Controls.ComboBoxEx CreateComboBox()
            {
                // DropDownList style rules out free text, so the committed value is a list
                // position rather than typed text.
                return new DevComponents.DotNetBar.Controls.ComboBoxEx() { DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed, FormattingEnabled = true, DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList };
            }
        }
    }
}
