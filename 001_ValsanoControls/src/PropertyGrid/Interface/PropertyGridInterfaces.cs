/*
 * Contracts for a property grid. Every item has a name, an enabled flag and a parent category.
 * Categories hold children and expansion state. Data items provide value text, drawing and a
 * description, and they create editing controls. An editing control is set up from a data item,
 * signals the end of editing and user typing, and commits into an undo/redo block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Data.UndoRedo;

namespace Valsano.Controls.PropertyGrid.Interface {
    /// <summary>
    /// Extends IPropertyItem, so a category also has a Parent category of its own.
    /// </summary>
    public interface IPropertyCategoryItem : IPropertyItem {
        PropertyItemCollection Childs { get; }
        bool Expanded { get; set; }
        bool IsDefinedExpanded { get; }
        void DefineExpanded(bool expanded, bool includeChild);
    }

    public interface IPropertyDataItem : IPropertyItem {
        string Description { get; }
        Image DescriptionImage { get; }
        string GetValue();
        bool DrawValue(Graphics g, Rectangle rect);
        bool DrawEmpty(Graphics g, Rectangle rect);
        IPropertyEditingControl CreateEditingControl();
        bool IsSameData(IPropertyDataItem data);
        bool IsSameControl(IPropertyDataItem item);
        Color BackColor { get; }
    }

    public interface IPropertyEditingControl {
        Control GetControl();
        event EventHandler OnEndEdit;
        event EventHandler OnUserTextChanged;
        bool UseableItem(IPropertyDataItem dataItem);
        void SetDisplayRect(Rectangle rect);
        void SetUpControl(IPropertyDataItem dataItem);
        bool NeedCommit { get; }
        void CommitControl(IPropertyDataItem dataItem, IUndoRedoBlock block);
    }

    public interface IPropertyItem {
        string Name { get; }
        bool Enabled { get; }
        IPropertyCategoryItem Parent { get; set; }
    }

    public interface IPropertyMergeable {
        bool Marge(IPropertyMergeable property);
    }
}
