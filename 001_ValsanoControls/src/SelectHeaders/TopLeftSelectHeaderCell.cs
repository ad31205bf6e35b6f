/*
 * Top-left header cell that shows the select-all toggle of a DataSelectGridView. In select-all
 * mode it draws the select-all image with the label 全選択; otherwise it draws the release image with
 * 全解除. Both images are loaded from embedded resources in the constructor and can be replaced
 * through AllSelectImage and AllNonSelectImage. The grid reads AllSelectMode to decide whether a
 * press checks or clears all rows and rewrites it after each mouse gesture; every change repaints
 * the grid.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Valsano.Utils.Drawing;

namespace SelectHeaders
{
    class TopLeftSelectHeaderCell : DataGridViewTopLeftHeaderCell
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TopLeftSelectHeaderCell()
		{
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			string BMPPath = @"Valsano.Controls.Images.Bitmap.selgrd_allsel.bmp";
            _allselectImg = BitmapUtility.CreateBitmap(thisExe, BMPPath);
			BMPPath = @"Valsano.Controls.Images.Bitmap.selgrd_allrelease.bmp";
            _allnonselectImg = BitmapUtility.CreateBitmap(thisExe, BMPPath);

            // Starts in clear mode, matching rows that start checked; the grid recalculates the
            // mode after each mouse gesture.
            AllSelectMode = false;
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

            Image img;
            string text;
            // The mode picks both the image and the label.
            if (_isAllSelect == true)
            {
                img = _allselectImg;
                text = "全選択";
            }
            else
            {
                img = _allnonselectImg;
                text = "全解除";
            }

            DrawSelectImage(graphics, cellBounds, img);
            if (!string.IsNullOrEmpty(text))
            {
                Rectangle rect = cellBounds;
                int width = rect.Width;
                // The label box is inset by a fifth of the width on each side: a 60-pixel cell
                // gives padding 12, so the text is right-aligned within a 36-pixel box starting 12
                // pixels in.
                int padding = (int)(width / 5);
                rect.X += padding;
                rect.Width -= padding * 2;
                TextRenderer.DrawText(graphics, text, cellStyle.Font, rect, cellStyle.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// 選択時の描画処理
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellBounds"></param>
        /// <param name="img"></param>
        private void DrawSelectImage(Graphics graphics, Rectangle cellBounds, Image img)
        {
            if (img == null)
            {
                return;
            }
            // Same placement as the row header mark: 2 pixels from the drawing surface's left
            // edge, centred vertically using integer halves.
            float x = 2.0f;
            float y = cellBounds.Top + (cellBounds.Height / 2) - (img.Height / 2);
            graphics.DrawImage(img, x, y);
        }
        #region プロパティ

        /// <summary>
        /// True means a press on this cell checks all rows, false that it clears them.
        /// </summary>
        bool _isAllSelect;
		Image _allselectImg;
		Image _allnonselectImg;

        /// <summary>
        /// 全選択状態であるかどうかを獲得、設定する。
        /// </summary>
        public bool AllSelectMode
        {
            get { return _isAllSelect; }
            set
            {
                _isAllSelect = value;
                // DataGridView is null before the cell is attached, as during the constructor, so
                // the repaint is skipped then.
                if (DataGridView != null)
                {
                    DataGridView.Invalidate();
                }
            }
        }

        /// <summary>
        /// 全選択時の前面に表示するマークを獲得、設定する。
        /// </summary>
        public Image AllSelectImage
        {
            get { return _allselectImg; }
            set
            {
                // Bitmaps are run through KsMakeTransparent before being kept; any other Image or
                // null is kept as given, and AllNonSelectImage follows the same rule.
                var image = value as Bitmap;
                if (image != null)
                {
                    BitmapUtility.KsMakeTransparent(image);
                    _allselectImg = image;
                    return;
                }
                _allselectImg = value;
                return; 
            }
        }

        /// <summary>
        /// 全解除時の前面に表示するマークを獲得、設定する。
        /// </summary>
        public Image AllNonSelectImage
        {
            get { return _allnonselectImg; }
            set {
                var image = value as Bitmap;
                if (image != null)
                {
                    BitmapUtility.KsMakeTransparent(image);
                    _allnonselectImg = image;
                    return;
                }
                _allnonselectImg = value;
                return; 
            }
        }
	    #endregion
    }
}
