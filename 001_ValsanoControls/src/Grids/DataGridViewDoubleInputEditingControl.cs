/*
 * Adapts NumericUpDownExDouble to serve as the grid's editing control for
 * DataGridViewDoubleInputCell. Both value changes and text changes set the changed flag and tell
 * the grid the current cell is dirty. The formatted value passes between grid and control as the
 * double's text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// 数値用DataGridViewEditingControl
    /// </summary>
    public class DataGridViewDoubleInputEditingControl : NumericUpDownExDouble, IDataGridViewEditingControl
    {
        public DataGridViewDoubleInputEditingControl()
        {
            this.Increment = 0.1;
            this.TextChanged += new EventHandler(DataGridViewDoubleInputEditingControl_TextChanged);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            //以下のコードは変更された時にセルの値が新しい値に確かに更新され得る前に起こるValueChangedイベントを発生させるためのものです。
            m_TextIsChange = true;
            // The grid is told the cell is dirty before ValueChanged handlers run, so they see a
            // pending edit.
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(e);
        }

        private void DataGridViewDoubleInputEditingControl_TextChanged(object sender, EventArgs e)
        {
            m_TextIsChange = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            // Base calls are non-virtual, so this runs NumericUpDownEx.OnValueChanged without
            // re-entering the override above; typed text therefore counts as a change before Value
            // updates.
            base.OnValueChanged(e);
        }

        #region IDataGridViewEditingControl メンバ

        public object EditingControlFormattedValue
        {
            // The text is the double's ToString in the current culture, which the setter parses
            // back with the same culture.
            get { return Value.ToString(); }
            set
            {
                string s = value as string;
                // Non-string values are ignored. Text that does not parse becomes 0, which the
                // Value setter then clamps to Minimum.
                if (s != null)
                {
                    double d;
                    double.TryParse(s, out  d);
                    Value = d;
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font is taken from the cell style; colours and alignment stay the control's
            // own.
            this.Font = dataGridViewCellStyle.Font;
        }

        private int _rowIndex;
        public int EditingControlRowIndex
        {
            get
            {
                return _rowIndex;
            }
            set
            {
                _rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Returning true keeps every key, arrows included, in the spin box instead of letting
            // the grid move the current cell.
            return true;
        }

        /// <summary>
        /// selectAll is ignored; the text is left as InitializeEditingControl set it.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }
        private DataGridView m_EditingControlDataGridView;
        public DataGridView EditingControlDataGridView
        {
            get
            {
                return m_EditingControlDataGridView;
            }
            set
            {
                m_EditingControlDataGridView = value;
            }
        }

        private bool m_TextIsChange;
        /// <summary>
        /// Both change paths above set this flag to true; the grid reads it through this property
        /// and can reset it.
        /// </summary>
        public bool EditingControlValueChanged
        {
            get
            {
                return m_TextIsChange;
            }
            set
            {
                m_TextIsChange = value;
            }
        }
        public Cursor EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }
        #endregion
    }

}
