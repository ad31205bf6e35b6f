/*
 * Grid cell whose value is a Color, painted as a filled swatch instead of text and edited with
 * DataGridViewKsColorPickerEditingControl. GetFormattedValue returns null for every value, so the
 * color leaves the cell as text only through the clipboard. Copying prefixes the ARGB integer in
 * decimal, and pasting parses that integer back. Each time editing starts or the editor is
 * repositioned, the cell hands the editor a new bordered bitmap sized from the cell, to use as its
 * image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using static Valsano.Controls.Grids.DataGridViewEx;
using System.ComponentModel;
using DevComponents.DotNetBar;

namespace Valsano.Controls 
{
    public class DataGridViewKsColorPickerCell : DataGridViewTextBoxCell, IDataGridViewExCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The editor's selected color comes from Value, or Color.Empty when Value is null. The
            // swatch image is built afterwards, at the end of this method.
            DataGridViewKsColorPickerEditingControl editingControl = DataGridView.EditingControl as DataGridViewKsColorPickerEditingControl;
            editingControl.ColorTable = eButtonColor.BlueWithBackground;
            if (this.Value != null)
            {
                editingControl.SelectedColor = (Color)this.Value;
            }
            else
            {
                editingControl.SelectedColor = Color.Empty;
            }

            InitializeEditingControl_sub(editingControl);

        }
        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewKsColorPickerEditingControl);
            }
        }
        public override Type ValueType
        {
            get
            {
                return typeof(Color);
            }
        }
        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // ContentForeground is masked out so base draws no text; the color swatch is then
            // painted over the background.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            if (value == null) return;

            SolidBrush b = new SolidBrush((Color)value);
            // The swatch is inset by 1, and its width and height are reduced by 4, so the
            // outline's right and bottom edges stay inside the cell.
            Rectangle rect = new Rectangle( cellBounds.X + 1, cellBounds.Y + 1, cellBounds.Width - 4, cellBounds.Height - 4 );
    
            graphics.FillRectangle(b, rect);
            graphics.DrawRectangle(Pens.Black, rect);
        }


        protected override object GetClipboardContent(int rowIndex, bool firstCell, bool lastCell, bool inFirstRow, bool inLastRow, string format)
        {
            object baseDString = base.GetClipboardContent(rowIndex, firstCell, lastCell, inFirstRow, inLastRow, format);

            if (string.Equals(format, DataFormats.Text, StringComparison.OrdinalIgnoreCase)
                ||
                string.Equals(format, DataFormats.UnicodeText, StringComparison.OrdinalIgnoreCase))
            {
                // Only a selected cell with a value that is not being edited adds its color. Other
                // formats and other cells return the base content unchanged.
                if (this.Selected && this.IsInEditMode == false && this.Value != null)
                {
                    string baseString = (string)baseDString;

                    // 裏で色の値を格納しいてるので
                    return ((Color)this.Value).ToArgb().ToString() + baseString;
                }
            }
            return baseDString;
        }

        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            // Rebuilding the image here keeps it matched to the cell's current size whenever the
            // grid moves or resizes the editor.
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);

            DataGridViewKsColorPickerEditingControl editingControl = DataGridView.EditingControl as DataGridViewKsColorPickerEditingControl;

            InitializeEditingControl_sub(editingControl);
        }

        private void InitializeEditingControl_sub(DataGridViewKsColorPickerEditingControl editingControl)
        {
            if (editingControl == null) return;

            // The image is 24 pixels narrower and 10 pixels shorter than the cell, and each size
            // is clamped to at least 1 because Bitmap needs positive sizes. For example, a 100x22
            // cell gives a 76x12 image with its border on the outer pixels and the color rectangle
            // at (1,1,74,10) inside it.
            int width = this.Size.Width - 24;
            int height = this.Size.Height - 10;

            if (width < 1) width = 1;
            if (height < 1) height = 1;

            editingControl.Image = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(editingControl.Image);
            g.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
            editingControl.SelectedColorImageRectangle = new Rectangle(1, 1, width - 2, height - 2);
        }

        #region IDataGridViewExCell インターフェイスの実装

        public bool OnDeleteValue()
        {

            return true;
        }



        public bool OnPasteFromClipboard(string value, bool addRow)
        {
            int colorValue;
            // A decimal ARGB string such as -65536 becomes opaque red, matching what
            // GetClipboardContent writes. Text that does not parse as an int sets Black. The
            // method returns true either way.
            if (int.TryParse(value, out colorValue))
            {
                this.Value = Color.FromArgb(colorValue);
                
            }
            else
            {
                this.Value = Color.Black;
            }
            return true;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // No value produces text; the color is shown by Paint and carried on the clipboard by
            // GetClipboardContent.
            return null;
        }


        public ImeMode ImeMode
        {
            get { return ImeMode.Disable; }
        }


        #endregion
    }
}
