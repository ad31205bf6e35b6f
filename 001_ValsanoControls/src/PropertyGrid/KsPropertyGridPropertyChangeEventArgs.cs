/*
 * Carries the data item whose property changed, an optional undo/redo block and a Handled flag. A
 * handler can set Handled to mark the event as processed, or replace Block so the change is
 * recorded in a different undo/redo block.
 */
using System;
using Valsano.Data.UndoRedo;
using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    public class KsPropertyGridPropertyChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves Block null; a handler can assign one later through the setter.
        /// </summary>
        public KsPropertyGridPropertyChangeEventArgs(IPropertyDataItem dataItem)
            : this(dataItem,null)
        {
        }

        public KsPropertyGridPropertyChangeEventArgs(IPropertyDataItem dataItem,IUndoRedoBlock block)
        {
            m_DataItem = dataItem;
            m_Block = block;
        }

        public bool Handled
        {
            get{
                return m_Handled;
            }
            set{
                m_Handled = value;
            }
        }

        public IPropertyDataItem DataItem
        {
            get{
                return m_DataItem;
            }
        }

        public IUndoRedoBlock Block
        {
            get
            {
                return m_Block;
            }
            set
            {
                m_Block = value;
            }
        }

        private IPropertyDataItem m_DataItem;
        private IUndoRedoBlock m_Block;
        private bool m_Handled = false;
    }
}
