/*
 * Holds a double in a grid cell, shows a calculator button, and rounds the displayed text by a
 * digit rule kept in the cell style's Tag. The value can arrive in three ways: typed through
 * DataGridViewDoubleCharsEditingControl, pasted through OnPasteFromClipboard, or set from the
 * calculator. Typed and pasted text is turned into a double by ParseDouble. GetFormattedValue
 * reads a DataGridView桁設定CellStyle from cellStyle.Tag and rounds only the value being formatted,
 * not the stored double. OnButtonClick opens a CalculatorForm over the cell, and
 * DropDown_VisibleChanged writes the calculator's result back when the form's visibility changes
 * after OK was clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Valsano.Controls.Grids
{
    public class DataGridViewCalculatorCell : DataGridViewTextBoxButtonCell,DataGridViewEx.IDataGridViewExCell
    {
        //電卓ボタンのイメージを作成
        public DataGridViewCalculatorCell()
        {
            // The button image comes from a resource embedded in this assembly, looked up by its
            // full manifest name.
            System.Reflection.Assembly assm = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "Valsano.Controls.Grids.calculator.bmp";
            ButtonImage = Utils.Drawing.BitmapUtility.CreateBitmap(assm, resourceName);

            ButtonSize = new Size(22, 22);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            IDataGridViewEditingControl dgvec = this.DataGridView.EditingControl as IDataGridViewEditingControl;

            // The editing control gets the raw double's text, not the rounded text from
            // GetFormattedValue, so editing starts from the full stored value; a null or
            // non-double Value keeps the text set by the base call.
            if (dgvec != null && Value != null && Value is double)
                dgvec.EditingControlFormattedValue = Value.ToString();
        }

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewDoubleCharsEditingControl);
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

        public override object ParseFormattedValue(object formattedValue, System.Windows.Forms.DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            // Empty text becomes null, so a cleared cell holds no value rather than 0. Any other
            // text goes through ParseDouble, where text that does not convert becomes 0.
            if (!string.IsNullOrEmpty(formattedValue.ToString()))
                return ParseDouble(formattedValue.ToString());
            else
                return null;
        }

        #region IDataGridViewExCell インターフェース

        /// <summary>
        /// Pasted text follows the same rule as ParseFormattedValue: empty gives null, other text
        /// gives ParseDouble's result. The method returns true in every case.
        /// </summary>
        public bool OnPasteFromClipboard(string value, bool addRow)
        {
            if (!string.IsNullOrEmpty(value))
                this.Value = ParseDouble(value);
            else
                this.Value = null;
            return true;
        }

        public ImeMode ImeMode
        {
            get { return ImeMode.Disable; }
        }

        #endregion

        /// <summary>
        /// 桁設定を反映
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Rounding happens only when the style's Tag carries a DataGridView桁設定CellStyle;
            // otherwise the value goes to the base formatter unchanged.
            if (value != null &&
                cellStyle.Tag is DataGridView桁設定CellStyle)
            {
                double dValue;
                // The value is reparsed from its text; when that text does not parse, dValue stays
                // 0 and the rounded 0 is what gets formatted.
                double.TryParse(value.ToString(), out dValue);

                DataGridView桁設定CellStyle.丸め方Type enpType = ((DataGridView桁設定CellStyle)cellStyle.Tag).丸め方;
                int wEffectiveDigits = ((DataGridView桁設定CellStyle)cellStyle.Tag).有効桁;

                // A P format shows the value times 100, so two more digits are passed to the
                // rounding call. With 有効桁 = 1 and a P format, the rounding routine receives 3.
                if (cellStyle.Format.Contains("P"))
                    wEffectiveDigits += 2;

                // Each enum member maps to one MathEx routine: 四捨五入 to RoundHalfAway, 五捨五入 to
                // RoundHalfEven, 切り捨て to TruncateDecimals and 切り上げ to RoundUpDecimals.
                switch (enpType)
                {
                    case DataGridView桁設定CellStyle.丸め方Type.四捨五入:
                        value = Utils.MathEx.RoundHalfAway(dValue, wEffectiveDigits);
                        break;
                    case DataGridView桁設定CellStyle.丸め方Type.五捨五入:
                        value = Utils.MathEx.RoundHalfEven(dValue, wEffectiveDigits);
                        break;
                    case DataGridView桁設定CellStyle.丸め方Type.切り捨て:
                        value = Utils.MathEx.TruncateDecimals(dValue, wEffectiveDigits);
                        break;
                    case DataGridView桁設定CellStyle.丸め方Type.切り上げ:
                        value = Utils.MathEx.RoundUpDecimals(dValue, wEffectiveDigits);
                        break;
                }
            }

            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        /// <summary>
        /// ボタンがクリックされた時に電卓を表示
        /// </summary>
        protected override void OnButtonClick(DataGridViewCellMouseEventArgs e)
        {
            #region 電卓を作成
            // A new CalculatorForm is created on each click and is placed over the cell's display
            // rectangle by the grid's SetDropDownControlBounds before it is shown.
            CalculatorForm f = new CalculatorForm();
            f.IsHideOnDeactivate = true;

            Rectangle cellBounds = DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, true);
            ((DataGridViewEx)DataGridView).SetDropDownControlBounds(f, cellBounds, false);

            f.Show();
            f.BringToFront();

            // The handler is attached after Show, so the change to visible during Show does not
            // reach it; the next visibility change does.
            f.VisibleChanged += new EventHandler(DropDown_VisibleChanged);
            #endregion
        }


        protected override Rectangle GetErrorIconBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            // The base error icon rectangle is moved left by the width of this cell's content
            // bounds for the row.
            Rectangle errorIconBounds = base.GetErrorIconBounds(graphics, cellStyle, rowIndex);
            errorIconBounds.Offset(-GetContentBounds(graphics, cellStyle, rowIndex).Width, 0);
            return errorIconBounds;
        }


        /// <summary>
        /// 文字列からdouble型へ変換
        /// </summary>
        private double ParseDouble(string value)
        {
            double dValue;
            // When StringToDouble reports failure the result is 0, not null, so unparsable paste
            // or edit text stores 0.
            bool bFlag = Utils.StringUtility.StringToDouble(value, out dValue);
            if (bFlag)
                return dValue;
            else
                return 0;
        }

        private void DropDown_VisibleChanged(object sender, EventArgs e)
        {
            CalculatorForm f = sender as CalculatorForm;
            // Only an OK close writes back. In edit mode the display text goes into the editing
            // control and is parsed on commit; outside edit mode it is parsed here and stored
            // through SetValue_onButtonEventEnd.
            if (f.IsClickButtonOK)
            {
                if (IsInEditMode)
                    DataGridView.EditingControl.Text = f.GetDisplayValue();
                else
                {
                    string sValue = f.GetDisplayValue();
                    // Outside edit mode, display text containing E, as in 1.5E+20, is not stored.
                    // Any other text is parsed, and text that fails to parse stores 0.
                    if (sValue.IndexOf("E") == -1)
                    {
                        //科学記号形式以外のとき
                        double dValue;
                        double.TryParse(sValue, out dValue);
                        SetValue_onButtonEventEnd(dValue);
                    }
                }
            }
        }

        #region IDataGridViewExCell インターフェース

        /// <summary>
        /// Returns false in every case to the IDataGridViewExCell caller.
        /// </summary>
        public bool OnDeleteValue()
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// 桁をDisplayFormatしないCellStyle
    /// </summary>
    public class DataGridView桁設定CellStyle
    {
        /// <summary>
        /// 丸め方の種類
        /// </summary>
        public enum 丸め方Type
        {
            /// <summary>
            /// 四捨五入
            /// </summary>
            四捨五入,
            /// <summary>
            /// 五捨五入
            /// </summary>
            五捨五入,
            /// <summary>
            /// 切り捨て
            /// </summary>
            切り捨て,
            /// <summary>
            /// 切り上げ
            /// </summary>
            切り上げ
        }

        /// <summary>
        /// Zero is the first member, 四捨五入, so a new style rounds with RoundHalfAway unless 丸め方 is
        /// set.
        /// </summary>
        private 丸め方Type m_cmnp = 0;
        /// <summary>
        /// 丸め方
        /// </summary>
        public 丸め方Type 丸め方 { get { return m_cmnp; } set { m_cmnp = value; } }

        /// <summary>
        /// One digit is the default passed to the rounding call, raised by 2 for a P format.
        /// </summary>
        private int m_wEffectiveDigits = 1;
        /// <summary>
        /// 有効桁
        /// </summary>
        public int 有効桁 { get { return m_wEffectiveDigits; } set { m_wEffectiveDigits = value; } }
    }
}
