/*
 * Holds a double in a grid cell that is edited in a DataGridViewDoubleInputEditingControl spin
 * box. The cell keeps its own minimum, maximum, increment and key mask. It copies them onto the
 * editing control each time editing starts, and Clone carries them into copies, which is how
 * settings on a column's template reach new cells. Read-only cells can be marked with a diagonal
 * line.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Valsano.Utils;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// 数値用CellTemplate
    /// </summary>
    public class DataGridViewDoubleInputCell : DataGridViewTextBoxCell, DataGridViewEx.IDataGridViewExCell
    {
        #region データ定義

        /// <summary>
        /// 最小値の指定
        /// </summary>
        private const double DEFAULT_MINVALUE = 0.1;

        /// <summary>
        /// インクリメントの既定値
        /// </summary>
        private const double DEFAULT_INCREMENT = 0.1;

        #endregion

        /// <summary>
        /// Limits are copied before Value is set, because the editing control's Value setter clamps
        /// to its current Minimum and Maximum.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewDoubleInputEditingControl dgvec = this.DataGridView.EditingControl as DataGridViewDoubleInputEditingControl;

            dgvec.MinValue = m_MinValue;
            // double.MaxValue lies beyond decimal's range; the editing control's conversion caps
            // it at decimal.MaxValue.
            dgvec.MaxValue = m_MaxValue;
            dgvec.Increment = m_Increment;
            dgvec.InputKeyMask = m_InputKeyMask;

            // A null value becomes 0 and is then clamped, so with the default MinValue of 0.1 the
            // editor opens showing 0.1. A value whose text does not parse also becomes 0.
            if (this.Value != null)
            {
                double d;
                double.TryParse(this.Value.ToString(), out d);
                dgvec.Value = d;
            }
            else
            {
                dgvec.Value = 0;
            }
        }

        #region プロパティ

        /// <summary>
        /// 入力最小値
        /// </summary>
        public double MinValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; }
        }


        /// <summary>
        /// 入力最大値
        /// </summary>
        public double MaxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; }
        }


        /// <summary>
        /// インクリメント単位
        /// </summary>
        public double Increment
        {
            get { return m_Increment; }
            set { m_Increment = value; }
        }


        /// <summary>
        /// Defaults to true, so read-only cells get the diagonal unless this is turned off.
        /// </summary>
        private bool m_ReadOnlyDiagonalPaint = true;
        /// <summary>
        /// 読取専用の場合の斜め線表示
        /// </summary>
        public bool ReadOnlyDiagonalPaint
        {
            get { return m_ReadOnlyDiagonalPaint; }
            set { m_ReadOnlyDiagonalPaint = value; }
        }


        /// <summary>
        /// キーマスク設定
        /// </summary>
        public KeyMaskType InputKeyMask
        {
            get { return m_InputKeyMask; }
            set { m_InputKeyMask = value; }
        }

        #endregion

        #region style

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewDoubleInputEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(double);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

        #endregion

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // With ReadOnlyDiagonalPaint false, a read-only cell paints like an editable one,
            // error icon included.
            if (this.ReadOnly && m_ReadOnlyDiagonalPaint)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
                graphics.DrawLine(System.Drawing.Pens.LightGray, cellBounds.X, cellBounds.Y, cellBounds.X + cellBounds.Width - 1, cellBounds.Y + cellBounds.Height - 1);
                return;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }

        public override object Clone()
        {
            // base.Clone creates an instance of this same type, so the casts succeed. The limits,
            // increment, key mask and diagonal setting are then set explicitly on the copy.
            object baseClone = base.Clone();
            (baseClone as DataGridViewDoubleInputCell).MinValue = m_MinValue;
            (baseClone as DataGridViewDoubleInputCell).MaxValue = m_MaxValue;
            (baseClone as DataGridViewDoubleInputCell).m_Increment = m_Increment;
            (baseClone as DataGridViewDoubleInputCell).InputKeyMask = m_InputKeyMask;
            (baseClone as DataGridViewDoubleInputCell).m_ReadOnlyDiagonalPaint = m_ReadOnlyDiagonalPaint;

            return baseClone;
        }

        #region IDataGridViewExCell インターフェース

        /// <summary>
        /// OnDeleteValue and OnPasteFromClipboard return true in every case, and the paste text is
        /// not used here.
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

        #region データ定義

        /// <summary>
        /// Defaults are a 0.1 minimum, a double.MaxValue maximum, a 0.1 step and the mkRealPlus key
        /// mask, the same as the column's defaults.
        /// </summary>
        private double m_MinValue = DEFAULT_MINVALUE;
        private double m_MaxValue = double.MaxValue;
        private double m_Increment = DEFAULT_INCREMENT;

        private KeyMaskType m_InputKeyMask = KeyMaskType.mkRealPlus;

        #endregion
    }
}
