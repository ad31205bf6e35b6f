/*
 * Grid cell that holds a DateTime and edits it with DataGridViewDateTimeSelectorEditingControl.
 * When editing starts, the cell passes four things to the editing control: its stored value (or
 * DefaultDate when the value is null), the selector type in 日付表示形式, and the min and max limits.
 * The displayed text comes from KsDateTimeFormatter using the cell style's Format, and a null
 * value shows nothing. Clone carries these per-cell settings, so settings made on the column's
 * template cell reach every cell made from it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Valsano.DekiSpart;
using Valsano.Utils;
using Valsano.Data;
using static Valsano.Controls.Grids.DataGridViewEx;

namespace Valsano.Controls
{
    public class DataGridViewDateTimeSelectorCell : DataGridViewTextBoxCell, IDataGridViewExCell
    {
        /// <summary>
        /// Evaluated when the cell object is constructed, so the fallback date is the moment of
        /// construction, and clones inherit that same moment through Clone rather than taking a new
        /// one.
        /// </summary>
        private DateTime defaultDate = DateTime.Now;
        
        private KsDateData maxDate = new KsDateData(KsWarekiManager.Instance.LimitMaxDate);
        /// <summary>
        /// The lower limit defaults to 1989-01-01. Both limits reach the editor only in
        /// InitializeEditingControl, so setting MaxDate or MinDate takes effect on the next edit,
        /// not on one already open.
        /// </summary>
        private KsDateData minDate = new KsDateData(1989, 1, 1);

        private DateTimeSelector.日付入力タイプ sub_selectorType;

        public override object Clone()
        {
            // base.Clone copies the standard cell state; the custom fields below must be copied by
            // hand or the clone keeps their initializer values.
            DataGridViewDateTimeSelectorCell cell = (DataGridViewDateTimeSelectorCell)base.Clone();

            cell.DefaultDate = this.DefaultDate;
            cell.maxDate = this.maxDate;
            cell.minDate = this.minDate;
            cell.日付表示形式 = this.日付表示形式;

            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);


            DataGridViewDateTimeSelectorEditingControl editingControl = this.DataGridView.EditingControl as DataGridViewDateTimeSelectorEditingControl;

            editingControl.日付モード = this.sub_selectorType;

            // A null value, which is what new rows start with, opens the editor at DefaultDate
            // instead. A non-null value must be a boxed DateTime or the cast throws.
            if (this.Value != null)
            {
                editingControl.Value = (DateTime)this.Value;
            }
            else
            {
                editingControl.Value = defaultDate;
            }
            // The editor's limits are taken from the KsDateData fields through explicit conversion
            // to DateTime.
            editingControl.MaxDate = (DateTime)maxDate;
            editingControl.MinDate = (DateTime)minDate;
        }
        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewDateTimeSelectorEditingControl);
            }
        }
        public override Type ValueType
        {
            get
            {
                return typeof(DateTime);
            }
        }
        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

        #region IDataGridViewExCell インターフェイスの実装

        /// <summary>
        /// Returns true and leaves Value untouched; OnPasteFromClipboard below likewise returns
        /// true without using the pasted string.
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
            // IME input is turned off while this cell is edited.
            get { return System.Windows.Forms.ImeMode.Disable; }
        }


        #endregion

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Null passes through so empty cells stay blank; any other value must be a DateTime
            // and is formatted with cellStyle.Format.
            if (value == null) return null;
            return KsDateTimeFormatter.GetStr((DateTime)value, cellStyle.Format);
        }
        

        /// <summary>
        /// デフォルトの日付。
        /// </summary>
        public DateTime DefaultDate
        {
            get { return this.defaultDate; }
            set { this.defaultDate = value; }
        }

        /// <summary>
        /// 入力できる最大の日付。
        /// </summary>
        public KsDateData MaxDate
        {
            set { this.maxDate = value; }
        }

        /// <summary>
        /// 入力できる最小の日付。
        /// </summary>
        public KsDateData MinDate
        {
            set { this.minDate = value; }
        }

        public DateTimeSelector.日付入力タイプ 日付表示形式
        {
            get { return this.sub_selectorType; }
            set { this.sub_selectorType = value; }
        }
    }
}
