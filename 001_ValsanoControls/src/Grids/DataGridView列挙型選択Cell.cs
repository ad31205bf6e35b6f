/*
 * Abstract grid cell that edits an enum value with DataGridViewComboBoxExEditingControl; a
 * subclass names the enum through Get列挙型タイプ, which is also the cell's ValueType. When editing
 * starts, the combo box becomes an owner-drawn drop-down list holding every value of that enum,
 * and the cell's value is preselected when it is not null.
 */
using System;
using Valsano.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// ComboBoxEx を使用した DataGridViewCell
	/// </summary>
	public abstract class DataGridView列挙型選択Cell : DataGridViewTextBoxCell, DataGridViewEx.IDataGridViewExCell
	{
        /// <summary>
		/// 列挙型のタイプが返ってきます
		/// </summary>
		/// <returns></returns>
		protected abstract System.Type Get列挙型タイプ();

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			// The cast relies on EditType; the list is cleared because the grid can reuse the same
			// editing control for other cells.
			var control = this.DataGridView.EditingControl as DataGridViewComboBoxExEditingControl;
			((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
			((ComboBox)control).DrawMode = DrawMode.OwnerDrawFixed;
			control.Items.Clear();
			foreach (var item in Enum.GetValues(Get列挙型タイプ()))
			{
				control.Items.Add(item);
			}

			if (this.Value != null)
			{
				((ComboBox)control).SelectedItem = this.Value;
			}
		}

		public override Type EditType
		{
			get { return typeof(DataGridViewComboBoxExEditingControl); }
		}

		public override Type ValueType
		{
			get { return Get列挙型タイプ(); }
		}

		public override object DefaultNewRowValue
		{
			get { return null; }
		}

		#region IDataGridViewExCell メンバ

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
	}
}
