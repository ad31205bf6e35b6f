/*
 * Hosts a ComboBoxEx as the in-cell editor of a DataGridView and passes the cell value as the
 * selected item's text. The grid assigns EditingControlDataGridView and the row index before
 * editing. A selection change marks the control changed, reports the current cell dirty so the
 * grid will commit it, and then raises SelectedIndexChangedEvent. Values go back to the grid
 * through GetEditingControlFormattedValue and come in through the EditingControlFormattedValue
 * setter.
 */
using System;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// DataGridView用のComboBoxEx編集コントロール
    /// </summary>
    public class DataGridViewComboBoxExEditingControl : ComboBoxEx, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
		private bool valueChanged = false;
		private int rowIndex;
        public event ComboBoxCellSelectedIndexChangedDelegate SelectedIndexChangedEvent;

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			valueChanged = true;
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnSelectedIndexChanged(e);
            if (SelectedIndexChangedEvent != null)
            {
                SelectedIndexChangedEvent(this, e);
            }
		}


		#region IDataGridViewEditingControl メンバ
		
		public object EditingControlFormattedValue
		{
			get
			{
				// With nothing selected the grid receives an empty string.
				return this.SelectedItem != null ? this.SelectedItem.ToString() : "";
			}
			set
			{
				// Non-string values and text that matches no item leave the selection as it is;
				// when several items have the same text, the first match is selected.
				string v = value as string;
				if (v != null)
				{
					List<string> list = new List<string>();
					foreach (object item in this.Items)
					{
						list.Add(item.ToString());
					}
					int findIndex = list.FindIndex(item => item == v);
					if (findIndex > -1)
					{
						this.SelectedIndex = findIndex;
					}
				}
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return this.EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
		}

		public int EditingControlRowIndex
		{
			get
			{
				return this.rowIndex;
			}
			set
			{
				this.rowIndex = value;
			}
		}

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			// Every key the grid asks about stays with the combo box, so arrow keys move through
			// the list rather than between cells.
			return true;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public DataGridView EditingControlDataGridView
		{
			get
			{
				return this.dataGridView;
			}
			set
			{
				this.dataGridView = value;
			}
		}

		public bool EditingControlValueChanged
		{
			get
			{
				return this.valueChanged;
			}
			set
			{
				this.valueChanged = value;
			}
		}

		public Cursor EditingPanelCursor
		{
			get { return this.Cursor; }
        }
        #endregion
    }
}
