/*
 * Row header cell that stores whether its row is checked and, when checked, draws a mark image
 * over the normal header. The mark bitmap is loaded from an embedded resource in the constructor,
 * and Clone hands it to the copy through SelectImage. Setting IsSelected repaints the whole grid
 * and notifies the owning DataSelectGridView, which raises its IsSelectedChanged event.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Valsano.Controls.Grids;
using Valsano.Utils.Drawing;

namespace SelectHeaders
{
    class RowSelectHeaderCell : DataGridViewExRowHeaderCell
    {
        /// <summary>
        /// Rows start out checked.
        /// </summary>
        bool _isSelected = true;
        Image _selectImage;

        public RowSelectHeaderCell()
		{
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string BMPPath = @"Valsano.Controls.Images.Bitmap.selgrd_sel.bmp";
            _selectImage = BitmapUtility.CreateBitmap(thisExe, BMPPath);
        }

        /// <summary>
        /// セル描画
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="clipBounds"></param>
        /// <param name="cellBounds"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellState"></param>
        /// <param name="value"></param>
        /// <param name="formattedValue"></param>
        /// <param name="errorText"></param>
        /// <param name="cellStyle"></param>
        /// <param name="advancedBorderStyle"></param>
        /// <param name="paintParts"></param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);

            // The mark is painted over the finished base header.
            if (_isSelected == true)
            {
                // 選択時の画像描画
                DrawSelectImage(graphics, cellBounds);
            }
        }

        /// <summary>
        /// 複写時処理
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            var header = (RowSelectHeaderCell)base.Clone();
            // Passing the image through SelectImage rather than the field also applies the
            // transparency step for the copy, which shares this cell's image object.
            header.SelectImage = _selectImage;

            return header;
        }

        /// <summary>
        /// 選択時の描画処理
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellBounds"></param>
        private void DrawSelectImage(Graphics graphics, Rectangle cellBounds)
        {
            if (_selectImage == null)
            {
                return;
            }
            // x is 2 pixels from the left of the drawing surface, not of the cell. y centres the
            // image using integer halves, so a 20-pixel cell at Top 40 with a 9-pixel image gives
            // 40 + 10 - 4 = 46.
            float x = 2.0f;
            float y = cellBounds.Top + (cellBounds.Height / 2) - (_selectImage.Height / 2);
            graphics.DrawImage(_selectImage, x, y);
        }

        /// <summary>
        /// 選択されているかどうか
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Requires the cell to belong to a DataSelectGridView; the whole grid is
                // repainted, and the event is raised on every assignment even when the value is
                // unchanged.
                _isSelected = value;
                // テーブルもRepaint　させる
                DataGridView.Invalidate();

                // Eventも送出
                DataSelectGridViewEventArgs e = new DataSelectGridViewEventArgs();
                e.IsSelected = _isSelected;
                e.RowIndex = this.RowIndex;
                ((DataSelectGridView)DataGridView).OnIsSelectedChanged(this, e);
            }
        }

        /// <summary>
        /// 行の前面に表示するマーク
        /// </summary>
        public Image SelectImage
        {
            get { return _selectImage; }
            set {
                // Bitmaps pass through KsMakeTransparent before being stored; other Image types
                // and null are stored unchanged.
                var image = value as Bitmap;
                if (image != null)
                {
                    BitmapUtility.KsMakeTransparent(image);
                    _selectImage = image;
                    return;
                }
                _selectImage = value;
            }
        }
    }
}
