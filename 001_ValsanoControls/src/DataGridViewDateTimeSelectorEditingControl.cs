/*
 * Lets a DataGridView edit a date cell through a DateTimeSelector hosted as its editing control.
 * The grid writes the cell's text into EditingControlFormattedValue and the selector turns it into
 * a date. Reading the property gives the date back as current-culture text, which the grid parses
 * into the cell value. Every change of Value runs OnValueChanged, which sets the changed flag and
 * marks the current cell dirty, so the grid knows to commit when editing ends.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Valsano.Controls
{
    /// <summary>
    /// DataGridViewDateTimeSelectorCell の編集に使う DateTimeSelector。フォーマット済み値は日付の文字列です
    /// </summary>
    public class DataGridViewDateTimeSelectorEditingControl : DateTimeSelector, IDataGridViewEditingControl
    {
        private DataGridView EditingControlDataGridViewRec;
        private bool EditingControlValueChangedRec;
        private int EditingControlRowIndexRec;

        public DataGridViewDateTimeSelectorEditingControl()
            : base(null)
        {
        }

        #region イベント処理

        /// <summary>
        /// 値の変更をグリッドへ通知します (これが無いと値の更新通知がない)。
        /// </summary>
        protected override void OnValueChanged(EventArgs e)
        {
            // The flag is set before the grid is notified, so it already reads true when the grid
            // reacts; the null check covers changes made while no grid is attached.
            this.EditingControlValueChanged = true;
            if (this.EditingControlDataGridView != null)
            {
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(e);
        }

        #endregion

        #region IDataGridViewEditingControl インターフェイスの実装

        /// <summary>
        /// このコントロールのフォーマット済み値 (日付の文字列)。
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                // Uses the current culture's default DateTime format, so the text carries the time
                // part as well as the date.
                return this.Value.ToString(CultureInfo.CurrentCulture);
            }
            set
            {
                DateTime d;
                string newValue = value as string;
                // A non-string value, or text that does not parse, leaves Value as it was; parsing
                // with the same culture as the getter lets the getter's own text round-trip.
                if (newValue != null && DateTime.TryParse(newValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                {
                    this.Value = d;
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font follows the cell style.
            this.Font = dataGridViewCellStyle.Font;
        }

        public int EditingControlRowIndex
        {
            get { return this.EditingControlRowIndexRec; }
            set { this.EditingControlRowIndexRec = value; }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // 年・月・日の欄の間の移動や数値の増減はコントロールが受け取る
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
            get { return this.EditingControlDataGridViewRec; }
            set { this.EditingControlDataGridViewRec = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return this.EditingControlValueChangedRec; }
            set { this.EditingControlValueChangedRec = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        #endregion
    }
}
