/*
 * Holds any object in a text box cell that is edited through a drop-down-list combo box. The
 * combo's entries are copied from this cell's Items each time editing starts. While the editor is
 * attached, its SelectedIndexChanged is wired to OnSelectedIndexChanged, which records the chosen
 * object in m_cllSelectedItem. ParseFormattedValue returns that object on commit, so the cell
 * stores the item itself rather than its text. DetachEditingControl unhooks the handler, so a
 * reused editing control stops reporting to this cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Valsano.Controls.Grids
{
    public class DataGridViewComboBoxExCell : DataGridViewTextBoxCell, DataGridViewEx.IDataGridViewExCell
    {
        #region データ定義

        /// <summary>
        /// 選択値
        /// </summary>
        private object m_cllSelectedItem;

        #endregion

        /// <summary>
        /// Entries belong to each cell and reach the combo only when InitializeEditingControl
        /// copies them, so later changes show at the next edit.
        /// </summary>
        public List<object> Items { get; private set; }

        public DataGridViewComboBoxExCell()
        {
            Items = new List<object>();
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewComboBoxExEditingControl dgvec = this.DataGridView.EditingControl as DataGridViewComboBoxExEditingControl;

            //選択時イベント付加
            dgvec.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);

            //ドロップダウンリスト形式
            dgvec.DropDownStyle = ComboBoxStyle.DropDownList;
            // Owner drawing means items are painted through the control's DrawItem handling rather
            // than by the system.
            dgvec.DrawMode = DrawMode.OwnerDrawFixed;

            dgvec.Items.Clear();
            foreach (object item in Items)
            {
                dgvec.Items.Add(item);
            }

            // A null Value leaves the list with no selection; a non-null one is selected only if
            // an equal object is among the copied Items.
            if( this.Value != null )
                dgvec.SelectedItem = this.Value;
        }

        public override void DetachEditingControl()
        {
            // The grid may already be gone when detaching, so the editing control is looked up
            // only when DataGridView is non-null.
            DataGridViewComboBoxExEditingControl dgvec = this.DataGridView == null ? null : this.DataGridView.EditingControl as DataGridViewComboBoxExEditingControl;

            //選択時イベント解除
            if (dgvec != null)
                dgvec.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);

            base.DetachEditingControl();
        }

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewComboBoxExEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(object);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

        #region IDataGridViewExCell インターフェース

        /// <summary>
        /// Deletion and paste both return true in every case, and the paste text is not used.
        /// </summary>
        public bool OnDeleteValue()
        {
            return true;
        }

        public bool OnPasteFromClipboard(string value, bool addRow)
        {
            return true;
        }

        public ImeMode ImeMode
        {
            get { return ImeMode.Disable; }
        }

        #endregion

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The formatted text is ignored; the new value is whatever OnSelectedIndexChanged last
            // recorded, which is the selected object and can be null.
            return m_cllSelectedItem;
        }

        public void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxExEditingControl dgvec = sender as DataGridViewComboBoxExEditingControl;

            //Editモード-終了時に値を取る
            m_cllSelectedItem = dgvec.SelectedItem;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Read-only cells hide the error icon and get a light gray diagonal from top-left to
            // bottom-right: bounds at (10, 20) sized 50 by 30 give a line from (10, 20) to (59,
            // 49).
            if (this.ReadOnly)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
                graphics.DrawLine(System.Drawing.Pens.LightGray, cellBounds.X, cellBounds.Y, cellBounds.X + cellBounds.Width - 1, cellBounds.Y + cellBounds.Height - 1);
                return;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }

    }
}
