/*
 * Defines a text box column with a drop-down button, plus a read-only drop-down list column built
 * on it. The list column owns a string list. Its private cell opens a DropDownListBoxForm filled
 * from that list whenever the cell is pressed or its button is clicked. When the form's visibility
 * changes, the chosen item is written back. The list is read from the column at each opening, so
 * changes to Items apply the next time a list opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Valsano.Controls.Grids
{
    public class DataGridViewTextBoxDropDownButtonColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewTextBoxDropDownButtonColumn()
        {
            CellTemplate = new DataGridViewTextBoxDropDownButtonCell();
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }
    }


    public class DataGridViewDropDownListColumn : DataGridViewTextBoxDropDownButtonColumn
    {
        private List<string> m_Items = new List<string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataGridViewDropDownListColumn()
        {
            m_Items = new List<string>();
            CellTemplate = new DropDownListCell();
            SortMode = DataGridViewColumnSortMode.NotSortable;
            // The column is read-only, so its cells are not typed into; values come from the list.
            this.ReadOnly = true;       //読み取り専用
        }

        /// <summary>
        /// 項目群
        /// </summary>
        public List<string> Items { get { return m_Items; } }


        private class DropDownListCell : DataGridViewTextBoxDropDownButtonCell,DataGridViewEx.IDataGridViewExCell
        {
            public DropDownListCell()
            {
                ShowAlwaysButton = true;
            }

            /// <summary>
            /// Any mouse press on the cell opens the list, and the base handler is not called.
            /// </summary>
            protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
            {
                OnCreateDropDowncontent();
            }

            protected override void OnDropDownButtonClick(DataGridViewCellMouseEventArgs e)
            {
                OnCreateDropDowncontent();
            }


            private void OnCreateDropDowncontent()
            {

                // The column is found by ColumnIndex and cast, so this cell must sit in a
                // DataGridViewDropDownListColumn; a null Value is passed as an empty selection.
                DataGridViewDropDownListColumn dgvc = (DataGridViewDropDownListColumn)this.DataGridView.Columns[this.ColumnIndex];
                string SelectVal = "";
                if (this.Value != null)
                    SelectVal = this.Value.ToString();

                // The column's width is passed to the form along with the items and the current
                // text.
                DropDownListBoxForm lbxDrop = new DropDownListBoxForm(dgvc.Items, SelectVal, dgvc.Width);             //編集リストボックス
                Rectangle cellBounds = DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, true);
                ((DataGridViewEx)DataGridView).SetDropDownControlBounds(lbxDrop, cellBounds, true);

                lbxDrop.Show();
                // TopMost is set after Show, keeping the list above other windows once it is
                // visible.
                lbxDrop.TopMost = true;

                // The handler is attached after Show, so the change to visible is not handled
                // here; a later visibility change is.
                lbxDrop.VisibleChanged += new EventHandler(DropDown_VisibleChanged);
                
            }

            private void DropDown_VisibleChanged(object sender, EventArgs e)
            {
                DropDownListBoxForm lbxDrop = sender as DropDownListBoxForm;
                // Nothing is written when no row is selected. In edit mode the item's text goes
                // into the editing control; otherwise the item object itself is stored through
                // SetValue_onDropDownClose.
                if (lbxDrop.listBox.SelectedIndex > -1)
                {
                    if (IsInEditMode)
                        this.DataGridView.EditingControl.Text = lbxDrop.listBox.SelectedItem.ToString();
                    else
                        SetValue_onDropDownClose(lbxDrop.listBox.SelectedItem);
                }
            }

            #region IDataGridViewExCell インターフェース
            /// <summary>
            /// Deletion and paste both return false, and ImeMode.Inherit takes the IME mode from
            /// the parent.
            /// </summary>
            public bool OnDeleteValue()
            {
                return false;
            }

            public bool OnPasteFromClipboard(string value, bool addRow)
            {
                return false;
            }

            public ImeMode ImeMode
            {
                get { return ImeMode.Inherit; }
            }
            #endregion
        }
    }
}
