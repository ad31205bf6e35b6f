/*
 * Extends the text box grid cell with a push button drawn in the cell's bottom-right corner while
 * the cell is selected, not being edited and not read-only. Paint sets the right padding so the
 * text stops short of the button, then draws the button on top. Mouse events test the pointer, in
 * cell coordinates, against the rectangle GetButtonR computes, and switch the draw state between
 * Normal, Hot and Pressed. Each state change invalidates the cell so it repaints. A left press on
 * the button calls the overridable OnButtonClick in place of the base handling, and the click that
 * follows is not passed on.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using Valsano.Utils.Drawing;

namespace Valsano.Controls.Grids
{
    public class DataGridViewTextBoxButtonCell : DataGridViewTextBoxCell
    {
        /// <summary> ボタンの余白 </summary>
        const int mButtonMargin = 2;
        /// <summary> セルのパディング </summary>
        const int mCellPadding = 2;

        /// <summary> ボタンのサイズ。 </summary>
        private Size mButtonSize = new Size(20, 20);
        /// <summary> ボタンのサイズ。 </summary>
        public Size ButtonSize
        {
            get { return this.mButtonSize; }
            set { this.mButtonSize = value; }
        }


        /// <summary> ボタンに描画する画像。 </summary>
        private Image mButtonImage;
        /// <summary> ボタンに描画する画像。 </summary>
        public Image ButtonImage
        {
            get { return mButtonImage; }
            set
            {
                // When IsMakeTransparentMode is true, a Bitmap goes through
                // BitmapUtility.KsMakeTransparent before it is stored. Any other Image is stored
                // as is, and null clears the image.
                var bmp = value as Bitmap;
                if (bmp != null)
                {
                    if (this.IsMakeTransparentMode)
                    {
                        BitmapUtility.KsMakeTransparent(bmp);
                    }
                    mButtonImage = bmp;
                }
                else
                {
                    mButtonImage = value;
                }
            }
        }

        /// <summary> 内部的にコントロールの背景を透過に変更するか。 GDI+ 非対応環境の為に透過を有効にしたが、システム的には無効にしたい時もある。 </summary>
        protected virtual bool IsMakeTransparentMode
        {
            // True here. A subclass that returns false stores bitmaps without the transparency
            // step.
            get { return true; }
        }

        /// <summary> ボタンの状態に応じて描画方法を変更する。 </summary>
        private PushButtonState mButtonDrawState = PushButtonState.Normal;
        /// <summary> ボタンの状態に応じて描画方法を変更する。 </summary>
        private PushButtonState ButtonDrawState
        {
            get
            {
                // A read-only cell reports Disabled whatever state was last stored, so mouse
                // tracking never shows it as Hot or Pressed.
                if (this.ReadOnly)
                    return PushButtonState.Disabled;  //処理の高速化。
                return this.mButtonDrawState;
            }
            set
            {
                // Undefined enum values are ignored. An unchanged value returns early, so repeated
                // mouse moves do not invalidate the cell each time. A real change repaints the
                // cell, which needs the cell to belong to a DataGridView.
                if (Enum.IsDefined(typeof(PushButtonState), value))
                {
                    if (mButtonDrawState.Equals(value))
                        return;     //処理の高速化。
                    this.mButtonDrawState = value;
                    this.DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary> ボタンがクリックされた場合の処理。 </summary>
        protected virtual void OnButtonClick(DataGridViewCellMouseEventArgs e)
        {
            // The base version only shows the button as pressed. An override acts on the click and
            // can store a result through SetValue_onButtonEventEnd.
            this.ButtonDrawState = PushButtonState.Pressed;
        }

        public override object Clone()
        {
            // ボタンのイメージをコピー

            DataGridViewTextBoxButtonCell copy = (DataGridViewTextBoxButtonCell)base.Clone();
            // Image and size are copied through the properties. A Bitmap image therefore runs
            // through the transparency step again in the copy's setter.
            copy.ButtonImage = this.ButtonImage;
            copy.ButtonSize = this.ButtonSize;
            return copy;
        }

        protected override void Paint(
            Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState, object value,
            Object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Padding changes only when the button will be drawn. Otherwise the text keeps the
            // full cell width.
            if (!this.ReadOnly && this.GetButtonVisible(cellState))
            {
                Padding p = new Padding();
                p = new Padding(cellStyle.Padding.Left, cellStyle.Padding.Top,
                    cellStyle.Padding.Right, cellStyle.Padding.Bottom);

                //イメージが表示されるように少し空ける
                p.Right = this.mButtonSize.Width + mButtonMargin;

                // The right padding is replaced, not added to. With the default 20-pixel button
                // and 2-pixel margin it becomes 22, whatever the style had. The style object
                // passed in is changed before base.Paint lays out the text.
                cellStyle.Padding = p;

                base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                    cellState, value, formattedValue, errorText, cellStyle,
                    advancedBorderStyle, paintParts);

                // The button is drawn after base.Paint so it sits on top of the painted background
                // and text.
                this.DrawButton(graphics, cellBounds);
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                    cellState, value, formattedValue, errorText, cellStyle,
                    advancedBorderStyle, paintParts);
            }
        }
        /// <summary> ボタンを描画する。 </summary>
        /// <param name="graphics"></param>
        /// <param name="cellBounds"></param>
        private void DrawButton(Graphics graphics, Rectangle cellBounds)
        {
            // GetButtonR works relative to the cell, so the result is shifted to the cell's
            // position. For a 100×30 cell at (10,40), the button starts at (78,8) and moves to
            // (88,48), with size 20×20.
            Rectangle r = this.GetButtonR(new Size(cellBounds.Width, cellBounds.Height));
            r.X += cellBounds.X;
            r.Y += cellBounds.Y;

            //セルからはみだす場合は prev
            Region prevRegion = graphics.Clip;
            // Clipping to the cell keeps a button larger than the cell from painting over
            // neighbouring cells. The previous clip is restored afterwards so later painting is
            // not cut off.
            graphics.SetClip(cellBounds, System.Drawing.Drawing2D.CombineMode.Intersect);

            //ボタンを描く
            ButtonRenderer.DrawButton(graphics, r, this.ButtonDrawState);
            this.DrawButtonImage(graphics, r);

            //本来の状態に戻す
            graphics.Clip = prevRegion;
        }
        /// <summary> ボタンに画像を描画する。 </summary>
        private void DrawButtonImage(Graphics graphics, Rectangle drawButtonR)
        {
            if (this.mButtonImage == null)
                return;

            var imageW = mButtonImage.Width;
            var imageH = mButtonImage.Height;
            // The image is centred with integer halves. A 16-pixel image in a 20-wide button at
            // left 88 is drawn at 88 + 10 - 8 = 90.
            float imageX = drawButtonR.Left + (drawButtonR.Width / 2) - (imageW / 2);
            float imageY = drawButtonR.Top + (drawButtonR.Height / 2) - (imageH / 2);

            //画像を描く
            graphics.DrawImage(this.mButtonImage, imageX, imageY);
        }

        //クリックされたかどうかを捕捉する。
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // A left press on a visible button goes to OnButtonClick and skips base.OnMouseDown,
            // so the grid's own mouse-down handling does not run for it.
            if (!this.ReadOnly && this.IsClickedButton(e))
                this.OnButtonClick(e);
            else
                base.OnMouseDown(e);
        }
        //クリックされたかどうかを捕捉する。
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // A left click on the button area stops here and never reaches the base click
            // handling.
            if (this.IsClickedButton(e))
                return;
            base.OnMouseClick(e);
        }

        //マウスが移動したかどうかを捕捉する
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A held left button over the button shows Pressed, and hovering without it shows Hot.
            // Anywhere else in the cell resets the state to Normal.
            if (this.IsMouseOnButton(e.X, e.Y))
            {
                if (e.Button == MouseButtons.Left)
                {
                    this.ButtonDrawState = PushButtonState.Pressed;
                }
                else
                {
                    this.ButtonDrawState = PushButtonState.Hot;
                }
            }
            else
            {
                this.ButtonDrawState = PushButtonState.Normal;
            }
        }
        protected override void OnMouseLeave(int rowIndex)
        {
            base.OnMouseLeave(rowIndex);
            // Leaving the cell resets the state, so the button does not stay Hot or Pressed.
            this.ButtonDrawState = PushButtonState.Normal;
        }

        #region helper func
        /// <summary> 
        /// ボタンを表示するかどうか。表示しない場合がある。
        /// </summary>
        protected bool GetButtonVisible(DataGridViewElementStates cellState)
        {
            // This checks selection and edit mode only. Callers test ReadOnly themselves.
            return !this.IsInEditMode &&
                ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected);
        }
        protected void SetValue_onButtonEventEnd(object value)
        {
            // The grid is told the current cell is dirty while Value is assigned, then that it is
            // no longer dirty. The cell must be attached to a DataGridView.
            this.DataGridView.NotifyCurrentCellDirty(true);
            this.Value = value;
            this.DataGridView.NotifyCurrentCellDirty(false);
        }
        /// <summary> ボタンが描画されている領域を取得する。 </summary>
        private Rectangle GetButtonR(Size cellSize)
        {
            // Both offsets are relative to the cell origin. A cell smaller than the button plus
            // padding gives negative values, and drawing relies on the clip.
            int x = cellSize.Width - mButtonSize.Width - mCellPadding;
            int y = cellSize.Height - mButtonSize.Height - mCellPadding;

            var drawButtonR = new System.Drawing.Rectangle(
                x, y, this.mButtonSize.Width, this.mButtonSize.Height);
            return drawButtonR;
        }
        private bool IsClickedButton(DataGridViewCellMouseEventArgs e)
        {
            return this.IsMouseOnButton(e.X, e.Y) && e.Button == MouseButtons.Left;
        }
        private bool IsMouseOnButton(int x, int y)
        {
            // this.State and this.Size are used because mouse coordinates are relative to the
            // cell. The point counts as over the button only while Cursor.Current is the default
            // cursor, so any other current cursor makes this return false.
            if (this.GetButtonVisible(this.State))
            {
                if (this.GetButtonR(this.Size).Contains(x, y))
                {
                    return Cursor.Current == Cursors.Default;
                }
            }
            return false;
        }
        #endregion

    }

}
