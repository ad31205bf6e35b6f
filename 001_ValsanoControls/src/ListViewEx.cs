/*
 * An owner-drawn ListView that paints its own cells when FullRowSelect is on. Each cell gets a
 * checkbox image, a selection mark, a background, the item image and text, and then
 * AfterDrawSubItemEx is raised with the space left for the text. Column 0 repaints the whole row,
 * so every subitem goes through ownerListViewSubItemDraw under the same rules. Check and mark
 * images are loaded lazily from embedded resources into one ImageList. The selection colour
 * depends on focus, HideSelection and IsDrawSelection, and text is skipped for a selected item
 * while the label-edit overrides report an open edit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace Valsano.Controls
{
    /// <summary>
    /// プレビュー可能 かつ 選択・未選択の色を変更できる ListView
    /// </summary>
    public class ListViewEx : ListView
    {
        #region 構築 / 消滅
        /// <summary>
        /// Created on first use by MakeReadyForCheckImages. Index 0 is drawn for unchecked items, 1
        /// for checked items and 2 as the selection mark.
        /// </summary>
        private ImageList _imageList;

        public ListViewEx()
        {
            this.OwnerDraw = true;
            this.HideSelection = false;
            _isDrawSelection = true;

            InitializeComponent();

            // Must run before the window handle exists, which holds inside the constructor; it
            // throws otherwise.
            this.MakeReadyForDisplay();
        }

        public ListViewEx(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            this.OwnerDraw = true;
            this.HideSelection = false;
            _isDrawSelection = true;
            _isDrawSelectIcon = false;

            InitializeComponent();

            this.MakeReadyForDisplay();
        }

        /// <summary>
        /// 表示時でも動作、 ただしリサイズ後はダブルバッファされない
        /// 本来のタイミングはコンストラクタ
        /// </summary>
        private void MakeReadyForDisplay()
        {
            // The call is refused once the handle exists, so double buffering is only switched on
            // before the control is first shown.
            if (this.IsHandleCreated)
            {
                throw new Exception("表示する前に設定する必要があります。");
            }

            this.DoubleBuffered = true;
        }

        #endregion

        #region / 描画用関数

        /// <summary>
        /// Loads a bitmap from a manifest resource of this assembly. With isTransparent true, the
        /// colour of the top-left pixel becomes transparent; otherwise MakeTransparent without
        /// arguments uses the system default transparent colour.
        /// </summary>
        private Bitmap RetrieveEmbeddedImage(string name, bool isTransparent)
        {
            Assembly assm = Assembly.GetExecutingAssembly();

            Bitmap imageTemp = new Bitmap(
                assm.GetManifestResourceStream(name));

            if (isTransparent)
            {
                Color transparent = imageTemp.GetPixel(0, 0);
                imageTemp.MakeTransparent(transparent);
            }
            else
            {
                imageTemp.MakeTransparent();
            }

            return imageTemp;
        }

        #endregion

        #region プロパティ
        [System.ComponentModel.DefaultValue(false)]
        public new bool HideSelection
        {
            get { return base.HideSelection; }
            set { base.HideSelection = value; }
        }

        [System.ComponentModel.DefaultValue(true)]
        public new bool OwnerDraw
        {
            get { return base.OwnerDraw; }
            set { base.OwnerDraw = value; }
        }

        private bool _isDrawSelectIcon;
        [System.ComponentModel.Description("選択したときに▲マークを表示するか。")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category("表示")]
        public bool IsDrawSelectIcon
        {
            get { return _isDrawSelectIcon; }
            set { _isDrawSelectIcon = value; }
        }


        private bool _isDrawSelection;
        [System.ComponentModel.DefaultValue(true)]
        public bool IsDrawSelection
        {
            get { return _isDrawSelection; }
            set { _isDrawSelection = value; }
        }
        #endregion


        #region イベント

        [System.ComponentModel.Category("描画")]
        [System.ComponentModel.Description("アイテムが描画された直後のイベント")]
        public event ListViewExDrawSubItemEventHandler AfterDrawSubItemEx;

        #endregion

        #region オーバーライド
        /// <summary>
        /// Keeps every column at least as wide as its header text plus 12 pixels. For example, text
        /// measuring 40 pixels in a 30-pixel column widens it to 52. Widening raises this event
        /// again, but the second pass finds every width already large enough and changes nothing.
        /// </summary>
        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);

            foreach (ColumnHeader item in this.Columns)
            {
                Size textSize = TextRenderer.MeasureText(item.Text, this.Font);

                if (item.Width < textSize.Width + 12)
                {
                    item.Width = textSize.Width + 12;
                }
            }
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            // Headers are left to default drawing; only cells are custom drawn.
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
            return;
        }


        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            base.OnDrawItem(e);
        }

        
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // 行選択オフは、自分の描画をしない
            if (!this.FullRowSelect)
            {
                // Without full-row selection the control falls back to default cell drawing, so
                // none of the custom colours, images or AfterDrawSubItemEx apply.
                base.OnDrawSubItem(e);
                e.DrawDefault = true;
                return;
            }

            // ---

            // カラム 0 は 後ろまで描画するので、後ろのSubItemも描画
            if (e.ColumnIndex == 0)
            {
                // Column 0 paints every subitem of its row that has a column, so a repaint that
                // reaches only column 0 still refreshes the whole row. Columns beyond
                // SubItems.Count are not painted here.
                for (int i = 0; i < e.Item.SubItems.Count && i < this.Columns.Count; i++)
                {
                    ownerListViewSubItemDraw(e.Item.SubItems[i], i, e);
                }

                return;
            }

            // Columns other than 0 draw only their own cell, which covers repaints that reach them
            // without column 0.
            ownerListViewSubItemDraw(e.SubItem, e.ColumnIndex, e);
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            // Marks a label edit as open, so ownerListViewSubItemDraw leaves the selected item's
            // text unpainted under the edit box.
            _isLabelEdit = true;

            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);

            // Cleared only after the base handler has run, so the text reappears on the first
            // repaint after the edit ends.
            _isLabelEdit = false;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Forces a full repaint so cells are redrawn against the new client size.
            Invalidate();
        }
        #endregion

        #region 独自処理

        private bool _isLabelEdit;
        /// <summary>
        /// Draws one cell in layout order: reserve and draw the checkbox, reserve the mark slot,
        /// fill the background, draw the item image, then draw the text. Each image shifts bounds
        /// right and narrows it, so the text and the bounds passed to AfterDrawSubItemEx get only
        /// what remains.
        /// </summary>
        private void ownerListViewSubItemDraw(ListViewItem.ListViewSubItem subItem, int _colIndex, DrawListViewSubItemEventArgs e)
        {
            Color baloonColor = e.Item.ForeColor;
            Rectangle rectTemp;
            Rectangle bounds;
            Image drawCheck;

            int width;
            // Column 0 takes its width from the column header instead of the subitem bounds. The
            // rectangle is then inset; for example, bounds (100, 20, 80, 17) in column 1 become
            // (101, 20, 79, 16).
            if (_colIndex != 0)
            {
                width = subItem.Bounds.Width;
            }
            else
            {
                width = this.Columns[0].Width;
            }

            // 文字列の左端を開けて、幅は1小さく、縦幅は行の高さ + 1(- 上端)
            bounds = new Rectangle(
                subItem.Bounds.Left + 1,
                subItem.Bounds.Top,
                width - 1,
                subItem.Bounds.Height - 1);

            // チェック描画
            if (_colIndex == 0 && this.CheckBoxes)
            {
                MakeReadyForCheckImages();

                // Index 1 is used for checked items and 0 for unchecked ones, following the order
                // in which MakeReadyForCheckImages adds the images.
                drawCheck = _imageList.Images[e.Item.Checked ? 1 : 0];

                if (drawCheck != null)
                {
                    e.Graphics.DrawImage(
                        drawCheck,
                        bounds.Left,
                        bounds.Top + bounds.Height / 2 - drawCheck.Height / 2);
                }

                // The checkbox width plus a 2-pixel gap is taken off the left of the cell.
                bounds.X += drawCheck.Width + 2;
                bounds.Width -= drawCheck.Width + 2;
            }

            // ▲描画
            if (_colIndex == 0 && this.IsDrawSelectIcon)
            {
                // 使う画像がまだあるかチェック
                MakeReadyForCheckImages();

                // 描画対象は　上方向 = 2
                Image drawUp = _imageList.Images[2];

                // The mark is drawn only for selected items, but its width plus 2 pixels is
                // reserved on every row, so text lines up whether or not a row is selected.
                if (e.Item.Selected)
                {
                    e.Graphics.DrawImage(
                        drawUp,
                        bounds.Left,
                        bounds.Top + bounds.Height / 2 - drawUp.Height / 2);
                }

                bounds.X += drawUp.Width + 2;
                bounds.Width -= drawUp.Width + 2;
            }


            // 背景描画
            bool isSelected = false;

            // Selection colours apply only when IsDrawSelection is on. A focused list uses the
            // system highlight and highlight text colours. An unfocused list uses light gray with
            // the item's own fore colour, unless HideSelection is set.
            if (e.Item.Selected
                && _isDrawSelection)
            {
                if (this.Focused)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                    baloonColor = SystemColors.HighlightText;
                    isSelected = true;
                }
                else
                {
                    if (!this.HideSelection)
                    {
                        e.Graphics.FillRectangle(Brushes.LightGray, bounds);
                        isSelected = true;
                    }
                }
            }
            // 何も選択されていなければ、の場合の残り
            if (!isSelected)
            {
                // Reached for unselected items and for selected items whose highlight was
                // suppressed; it paints the item's BackColor.
                e.Graphics.FillRectangle(new SolidBrush(e.Item.BackColor), bounds);
            }

            // ---
                        
            // 画像描画
            if (_colIndex == 0)
            {
                // The item image comes from the item's ImageList and moves the text right by the
                // image width, with no extra gap.
                if (e.Item.ImageIndex >= 0)
                {
                    Image drawEx = e.Item.ImageList.Images[e.Item.ImageIndex];

                    if (drawEx != null)
                    {
                        e.Graphics.DrawImage(
                            drawEx,
                            bounds.Left,
                            bounds.Top + bounds.Height / 2 - drawEx.Height / 2);

                        // 移動
                        bounds.X += drawEx.Width;
                        bounds.Width -= drawEx.Width;
                    }
                }
            }

            // 色を決めて描画
            if (!(e.Item.Selected && _isLabelEdit))
            {
                // Column alignment is mapped to centred or right-aligned flags. Vertical centring,
                // a single line and an end ellipsis are then added, so overlong text is cut with
                // an ellipsis inside bounds.
                TextFormatFlags flags = TextFormatFlags.Default;
                if (this.Columns[_colIndex].TextAlign == HorizontalAlignment.Center)
                {
                    flags = TextFormatFlags.HorizontalCenter;
                }
                if (this.Columns[_colIndex].TextAlign == HorizontalAlignment.Right)
                {
                    flags = TextFormatFlags.Right;
                }

                TextFormatFlags flags2 = flags | TextFormatFlags.VerticalCenter;
                flags2 = flags2 |TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
                TextRenderer.DrawText((IDeviceContext)e.Graphics, subItem.Text, e.Item.Font, bounds, baloonColor, flags2);
            }

            // ユーザイベント呼び出し
            if (this.AfterDrawSubItemEx != null)
            {
                // Subscribers get the bounds after every image shift, which is the area the text
                // was drawn in.
                this.AfterDrawSubItemEx(this, new ListViewExDrawSubItemEventArgs(subItem, _colIndex, bounds, e));
            }
        }

        // ---
        private void MakeReadyForCheckImages()
        {
            // Loads the three images once and keeps them for the life of the control. The order of
            // the Add calls fixes the indexes used in ownerListViewSubItemDraw.
            if (_imageList == null)
            {
                _imageList = new ImageList();
                _imageList.Images.Add(
                    RetrieveEmbeddedImage("Valsano.Controls.csunchec.bmp", false));

                _imageList.Images.Add(
                    RetrieveEmbeddedImage("Valsano.Controls.cscheckd.bmp", false));

                _imageList.Images.Add(
                    RetrieveEmbeddedImage("Valsano.Controls.Images.Bitmap.selgrd_sel.bmp", true));

            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネントデザイナで生成されたコード

        #region コンポーネント デザイナで必要です。
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
