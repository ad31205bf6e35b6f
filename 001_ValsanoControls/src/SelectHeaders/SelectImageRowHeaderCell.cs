/*
 * Row header cell that draws a selection bitmap at the left of the header while its selection flag
 * is set. The bitmap is loaded once per type from an embedded resource, made transparent and
 * shared by every new cell, and each cell can swap in its own image. The base
 * DataGridViewExRowHeaderCell paints the header first and the image goes on top. Changing
 * IsSelected goes through the owning DataSelectGridViewEX: a cancelable changing notification,
 * then the new flag and a grid repaint, then a changed notification with the same arguments.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SelectHeaders
{
    /// <summary>
    /// DataGridViewExで使用される行ヘッダセルです。
    /// </summary>
    class SelectImageRowHeaderCell : Valsano.Controls.Grids.DataGridViewExRowHeaderCell
    {
        #region  フィールド
        /// <summary>
        /// 選択イメージをリソースから読み込む
        /// </summary>
        static SelectImageRowHeaderCell()
        {
            // Runs once before first use. The null initializer of s_img1 runs before this body, so
            // the image assigned here is the one that remains.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            //リソースパス
            string path = "Valsano.Controls.Images.Bitmap.selgrd_sel.bmp";
            //リソースのビットマップを取得
            Image s_img = Valsano.Utils.Drawing.BitmapUtility.CreateBitmap(asm, path);
            s_img1 = s_img;

            // Transparency is applied to the shared bitmap after it is stored, so every cell uses
            // the same processed image.
            Valsano.Utils.Drawing.BitmapUtility.KsMakeTransparent(s_img1 as Bitmap);
        }
        /// <summary>
        /// Defaults to true, so a new cell shows the image until IsSelected is set to false.
        /// </summary>
        private bool isSelect = true;
        private Image selectImg;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectImageRowHeaderCell()
            : base()
        {
            // Every cell starts with a reference to the shared bitmap.
            this.selectImg = s_img1;
        }
        #endregion
        #region メソッド

        #region Paint風メソッド
        /// <summary>
        /// Paintで呼ばれる
        /// </summary>
        /// <param name="graphics">対象Graphics</param>
        /// <param name="clipBounds">クリッピング範囲</param>
        /// <param name="cellBounds">対象範囲</param>
        /// <param name="rowIndex">対象行Index</param>
        /// <param name="cellState">対象データグリッドビュー要素の状態</param>
        /// <param name="value">コレクション内の行セルの現在値</param>
        /// <param name="formattedValue">seセルに含まれている値の表示形式を設定された書式文字列</param>
        /// <param name="errorText">RowErrorの値、または行のエラーメッセージとのバインドを表すErrorTextの空でない値</param>
        /// <param name="cellStyle">セルの DataGridViewCellStyle</param>
        /// <param name="advancedBorderStyle">対象行セルの境界線</param>
        /// <param name="paintParts">ペイントするセル範囲を定義する DataGridViewPaintParts</param>
        protected override void Paint(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            base.Paint(
                graphics,
                clipBounds,
                cellBounds,
                rowIndex,
                cellState,
                value,
                formattedValue,
                errorText,
                cellStyle,
                advancedBorderStyle,
                paintParts);

            // The image is drawn after the base paint so it lies over the header background and
            // text.
            if (isSelect) this.PaintSelectImage(graphics, cellBounds);
        }
        /// <summary>
        /// 選択しているイメージをペイントする
        /// </summary>
        /// <param name="graphics">対象Graphics</param>
        /// <param name="cellBounds">対象範囲</param>
        private void PaintSelectImage(Graphics graphics, Rectangle cellBounds)
        {
            if (this.selectImg == null) return;
            float x = 2;
            // x is a fixed 2 and y centers the image using integer halves. For example, top 40,
            // height 22 and image height 16 give 40 + 11 - 8 = 43.
            float y = (float)(cellBounds.Top + cellBounds.Height / 2 - selectImg.Height / 2);
            graphics.DrawImage(selectImg, x, y);
        }
        #endregion

        /// <summary>
        /// クローンします。
        /// </summary>
        /// <returns>新しいクローン</returns>
        public override object Clone()
        {
            SelectImageRowHeaderCell c = (SelectImageRowHeaderCell)base.Clone();
            // The image reference is copied explicitly; the selection flag is not copied here.
            c.SelectImage = this.selectImg;
            return c;
        }
        /// <summary>
        /// 選択状態を取得、設定する。
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelect; }
            set
            {
                // The owning grid must be a DataSelectGridViewEX, since the cast throws otherwise.
                // A handler that sets Cancel leaves the flag unchanged and skips the repaint and
                // the changed notification.
                Valsano.Controls.Grids.DataSelectGridViewEXIsSelectedChangingEventArgs e =
                    new Valsano.Controls.Grids.DataSelectGridViewEXIsSelectedChangingEventArgs();
                //選択状態をセット
                e.IsSelected = value;
                e.RowIndex = this.RowIndex;
                //選択状態変更イベントハンドラを探して実行
                ((Valsano.Controls.Grids.DataSelectGridViewEX)this.DataGridView).OnIsSelectedChanging(this, e);
                if (e.Cancel) return;
                this.isSelect = value;
                //対象を再描画
                this.DataGridView.Invalidate();
                //選択状態変更イベントハンドラを探して実行
                ((Valsano.Controls.Grids.DataSelectGridViewEX)this.DataGridView).OnIsSelectedChanged(this, e);
            }
        }
        /// <summary>
        /// 選択状態で表示するイメージを取得、設定する
        /// </summary>
        public Image SelectImage
        {
            get { return this.selectImg; }
            set { this.selectImg = value; }
        }
        #endregion
        /// <summary>
        /// selgrd_sel.bmpのリソースのビットマップ
        /// </summary>
        static Image s_img1 = null;
    }
}
