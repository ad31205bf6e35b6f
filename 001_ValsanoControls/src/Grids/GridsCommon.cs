/*
 * Declares the event delegate types raised by the grid controls. They cover clipboard paste
 * before, during and after, cell and row changes, row height changes, row selection, and tree-grid
 * row events. It also declares an interface for objects that expose a tree-grid node-row
 * collection. There is no logic here.
 */
using System;
using System.Windows.Forms;

namespace Valsano.Controls.Grids {
    public delegate void ComboBoxCellSelectedIndexChangedDelegate(object sender, EventArgs e);
    public delegate void DataGridViewExAfterPasteCellEventHandler(object sender, DataGridViewCellEventArgs e);
    public delegate void DataGridViewExAfterPasteFromClipboardEventHandler(object sender);
    public delegate void DataGridViewExBeforePasteFromClipboardEventHandler(object sender);
    public delegate void DataGridViewExCellsChangedEventHandler(object sender, DataGridViewExCellsChangedEventArgs e);
    public delegate void DataGridViewExPasteFromClipboardEventHandler(object sender, DataGridViewExPasteFromClipboardEventArgs e);
    public delegate void DataGridViewExRowsChangedCancelEventHandler(object sender, DataGridViewExRowsChangedCancelEventArgs e);
    public delegate void DataGridViewExRowsChangedEventHandler(object sender, DataGridViewExRowsChangedEventArgs e);
    public delegate void DataGridViewExRowsHandledEventHandler(object sender, DataGridViewExRowsHandledEventArgs e);
    /// <summary>
    /// Some handlers, this one included, take only the sender, so any details must be read from the
    /// grid itself.
    /// </summary>
    public delegate void DataGridViewExRowsHeightChangedEventHandler(object sender);
    public delegate void DataSelectGridViewEXIsSelectedAllChangedEventHandler(object sender);
    public delegate void DataSelectGridViewEXIsSelectedChangedEventHandler(object sender, DataSelectGridViewEventArgs e);
    public delegate void DataSelectGridViewEXIsSelectedChangingEventHandler(object sender, DataSelectGridViewEXIsSelectedChangingEventArgs e);
    /// <summary>
    /// This has the same signature as the EX changed delegate above, but the two are distinct types
    /// and cannot be used in place of each other.
    /// </summary>
    public delegate void DataSelectGridViewIsSelectedChangedEventHandler(object sender, DataSelectGridViewEventArgs e);
    public delegate void DataTreeGridViewAddedRowExEventHandler(object sender, DataTreeGridViewAddedRowExEventArgs e);
    public delegate void DataTreeGridViewRowEventHandler(object sender, DataTreeGridViewRowEventArgs e);
    public delegate void DataTreeGridViewRowsChangedEventHandler(object sender, DataTreeGridViewRowsChangedEventArgs e);

    /// <summary>
    /// Lets code reach the Nodes collection of any implementer without knowing its concrete type.
    /// </summary>
    public interface IHasDataTreeGridViewNodeRowCollection {
        DataTreeGridViewNodeRowCollection Nodes { get; }
    }
}
