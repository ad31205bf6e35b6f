/*
 * Draws a tree of categories and data items as fixed-height rows on one picture box, and scrolls
 * by moving that box's Top. An editing control sits over the selected item's value cell, and a
 * description pane sits below. Rows are counted in display order by walking the ordered top-level
 * list and descending only into expanded categories. The same walk maps a click position to an
 * item, maps an item to its row, and places the editing control. Selection goes through
 * SelectProperty, which expands ancestors, scrolls the row into view, swaps in a cached editing
 * control and refreshes the description. A pending edit is committed before any selection change,
 * in the order PropertyChanging, the control's commit, then PropertyChanged.
 */
namespace Valsano.Controls.PropertyGrid {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Valsano.Controls;
    using Valsano.Controls.PropertyGrid.Interface;
    using Valsano.Data;
    using Valsano.Drawing;
    using DevComponents.DotNetBar;

    public class KsPropertyGrid:UserControl {
        #region データ
        /// <summary>ボタン柄の ItemStyle</summary>
        private ItemStyle itemStyle = new ItemStyle();
        /// <summary>
        /// Raw position of the name/value divider in pixels. It may hold whatever a drag produced,
        /// so readers go through Valid中線位置, which clamps it.
        /// </summary>
        private int mid中線位置 = 130;
        /// <summary>
        /// Shared gray pen for every row border, category outline and divider line.
        /// </summary>
        private Pen pen = new Pen(Brushes.Gray);
        private Font fontDefault = new Font("MS UI Gothic", 9f);
        /// <summary>
        /// Shared by all category, name and value text. The constructor makes it centre text
        /// vertically, keep it on one line and end overflow with an ellipsis.
        /// </summary>
        private StringFormat formatDefault = new StringFormat();

        /// <summary>偶数行の背景色。LevelのIndexがキー。背景色は上から下に濃くなる。</summary>
        private Color[] darkColors = new Color[] { Color.FromArgb(119, 175, 239),Color.FromArgb(153, 200, 255),
						Color.FromArgb(167, 201, 239), Color.FromArgb(204, 227, 255),Color.FromArgb(229, 241, 239)};
        /// <summary>奇数行の背景色。LevelのIndexがキー。背景色は上から下に濃くなる。</summary>
        private Color[] lightColors = new Color[] {Color.FromArgb(189,189,189),Color.FromArgb(200,200,200),
						Color.FromArgb(211,211,211),Color.FromArgb(222,222,222),Color.FromArgb(234,234,234)};
        /// <summary>Disable等を表示する際に上から被せる半透明ブラシ。</summary>
                                                                                    private Brush brushDisable = new SolidBrush(Color.FromArgb(50, Color.Gray));
        /// <summary>現在選択されているプロパティを示す背景色。</summary>
                                                                                                                private Color colorSelectedProperty = Color.White;
        /// <summary>現在選択されているカテゴリーを示す背景色。</summary>
                                                                                                                private Color colorSelectedCategory = Color.FromArgb(255, 200, 100);
        /// <summary>プロパティ名を表示するブラシ。</summary>
                                                                                                                private Brush brushForeColorProperty = new SolidBrush(Color.FromArgb(90, 90, 90));

        /// <summary>プロパティの一覧。第一要素から遡っていくべきもので順序が保証されている必要がある。</summary>
                                                                                                                private List<IPropertyItem> propertys = new List<IPropertyItem>();
        /// <summary>選択されているプロパティ。</summary>
                                                                                                                private IPropertyDataItem selectedProperty;
        /// <summary>現在のプロパティのEditingControl</summary>
                                                                                                                private IPropertyEditingControl editingControl;

        /// <summary>プロパティが変更された時に発生するイベント</summary>
                                             private KsPropertyGridPropertyChangeEventHandler eventPropertyChanged;
        /// <summary>プロパティが変更される前に発生するイベント</summary>
                                             private KsPropertyGridPropertyChangeEventHandler eventPropertyChanging;
        /// <summary>プロパティ値の表示内容が変更された時に発生するイベント。</summary>
                                             private EventHandler eventUserItemTextChanged;

        /// <summary>中線位置を掴んで動かしているか</summary>
                                             private Boolean mid線位置をドラッグ中 = false;

        /// <summary>開く画像</summary>
                                                private Image imgExpand;
        /// <summary>畳む画像</summary>
                                                private Image imgContract;

        /// <summary>再利用するEditControlの売却所。</summary>
                                                private EditingControlCache store;
        #endregion

        #region 画面設定
        /// <summary>
        /// Builds the layout, loads the expand and collapse images from embedded resources, and
        /// hooks the application-wide key handler and the description pane events. It ends with
        /// SetDescription, which replaces the designer placeholder texts with empty text and starts
        /// with the image pane collapsed.
        /// </summary>
        public KsPropertyGrid() {
            InitializeComponents();
            InitializeMembers();

            // Created after InitializeComponents because editing controls are added as children of
            // pictureBoxProperty, so they scroll together with the rows.
            store = new EditingControlCache(pictureBoxProperty.Controls);
            formatDefault.LineAlignment = StringAlignment.Center;
            formatDefault.FormatFlags |= StringFormatFlags.NoWrap;
            formatDefault.Trimming |= StringTrimming.EllipsisCharacter;

            pictureBoxProperty.MouseWheel += this.OnMouseWheel;
            // Paired with the removal in Dispose.
            ApplicationMessageHandler.AppKeyDown += new AppKeyEventHandler(onApplicationKeyDown);

            //変更に備えこれらの画像はリソースにしない
            Assembly asm = Assembly.GetExecutingAssembly();
            // Loaded by full manifest name. A misspelt name yields a null stream, and construction
            // then fails.
            imgExpand = Image.FromStream(asm.
                    GetManifestResourceStream("Valsano.Controls.PropertyGrid.Image.Open.bmp"));
            imgContract = Image.FromStream(asm.
                    GetManifestResourceStream("Valsano.Controls.PropertyGrid.Image.Close.bmp"));

            splitContainerDescription.SizeChanged += this.onDescriptionSizeChanged;
            pboxDescriptionImage.Paint += this.onDescriptionImagePaint;
            pboxDescriptionImage.Resize += this.onDescriptionImageResize;
            pboxDescriptionImage.Click += this.onDescriptionPictureClick;
            SetDescription();
        }

        /// <summary>
        /// Handles keys from the application-wide hook, so it fires whichever child holds focus. It
        /// acts only while focus is inside this grid and a data item is selected.
        /// </summary>
        private void onApplicationKeyDown(KeyEventArgs e) {
            if (!this.ContainsFocus || selectedProperty == null) {
                return;
            }
            if (e.KeyData != Keys.Return && e.KeyData != Keys.Down && e.KeyData != Keys.Up) {
                return;
            }
            // Enter and Down move to the next data item and Up moves to the previous one. The
            // pending edit is committed first because the commit writes to selectedProperty, which
            // the move replaces.
            Commit();
            SelectProperty(e.KeyData != Keys.Up);
            pictureBoxProperty.Invalidate();
            e.Handled = true;
        }

        /// <summary>
        /// Sets the fixed parts of the shared ItemStyle: scheme-part colours, a single-line border
        /// and a vertical gradient. setRectStyle later assigns both back colours explicitly before
        /// each paint.
        /// </summary>
        private void InitializeMembers() {
            itemStyle.Alignment = StringAlignment.Near;
            itemStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            itemStyle.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            itemStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            itemStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            itemStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            itemStyle.GradientAngle = 90;
        }

        /// <summary>
        /// Leaving the whole grid commits the open edit and then drops the selection, which hides
        /// the editing control and clears the description.
        /// </summary>
        private void onLeave(object sender,EventArgs e) {
            Commit();
            SelectProperty((IPropertyDataItem)null);
            pictureBoxProperty.Invalidate();
        }
        #endregion

        #region 公開メソッド・プロパティ
        /// <summary>プロパティが変更された時に発生するイベント</summary>
        public event KsPropertyGridPropertyChangeEventHandler PropertyChanged {
            // Lock-free add. The delegate is combined with a snapshot and swapped in only if the
            // field still holds that snapshot. If another thread changed it in the meantime,
            // CompareExchange returns the newer value and the loop retries with it.
            add {
                KsPropertyGridPropertyChangeEventHandler preValue;
                KsPropertyGridPropertyChangeEventHandler assumedValue = eventPropertyChanged;
                KsPropertyGridPropertyChangeEventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (KsPropertyGridPropertyChangeEventHandler)Delegate.Combine(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventPropertyChanged, newValue, preValue);
                } while (assumedValue != preValue);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove. Removing a handler that
            // is not subscribed leaves the list as it was.
            remove {
                KsPropertyGridPropertyChangeEventHandler preValue;
                KsPropertyGridPropertyChangeEventHandler assumedValue = eventPropertyChanged;
                KsPropertyGridPropertyChangeEventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (KsPropertyGridPropertyChangeEventHandler)Delegate.Remove(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventPropertyChanged, newValue, preValue);
                } while (assumedValue != preValue);
            }
        }

        /// <summary>プロパティが変更される前に発生するイベント</summary>
        public event KsPropertyGridPropertyChangeEventHandler PropertyChanging {
            // Same compare-and-swap pattern as PropertyChanged. These handlers run before the
            // value is written and may set Block on the event args, which is then handed to the
            // editing control's commit.
            add {
                KsPropertyGridPropertyChangeEventHandler preValue;
                KsPropertyGridPropertyChangeEventHandler assumedValue = eventPropertyChanging;
                KsPropertyGridPropertyChangeEventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (KsPropertyGridPropertyChangeEventHandler)Delegate.Combine(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventPropertyChanging, newValue, preValue);
                } while (assumedValue != preValue);
            }
            remove {
                KsPropertyGridPropertyChangeEventHandler preValue;
                KsPropertyGridPropertyChangeEventHandler assumedValue = eventPropertyChanging;
                KsPropertyGridPropertyChangeEventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (KsPropertyGridPropertyChangeEventHandler)Delegate.Remove(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventPropertyChanging, newValue, preValue);
                } while (assumedValue != preValue);
            }
        }

        /// <summary>プロパティ値の表示内容が変更された時に発生するイベント。</summary>
        public event EventHandler UserItemTextChanged {
            // Same compare-and-swap pattern. Handlers receive the selected data item as sender,
            // not the grid.
            add {
                EventHandler preValue;
                EventHandler assumedValue = eventUserItemTextChanged;
                EventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (EventHandler)Delegate.Combine(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventUserItemTextChanged, newValue, preValue);
                } while (assumedValue != preValue);
            }
            remove {
                EventHandler preValue;
                EventHandler assumedValue = eventUserItemTextChanged;
                EventHandler newValue;
                do {
                    preValue = assumedValue;
                    newValue = (EventHandler)Delegate.Remove(preValue, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref eventUserItemTextChanged, newValue, preValue);
                } while (assumedValue != preValue);
            }
        }

        /// <summary>プロパティを読み込む。指定したプロパティのみがこのコントロールに表示される。</summary>
        /// <param name="propertys">プロパティの配列。第一要素から遡っていくべきもので順序が保証されている必要がある。</param>
        public void LoadProperty(IPropertyItem[] propertys) {
            // Clear commits and deselects first, so a pending edit is written to the old item
            // before the list is replaced. The array's order becomes the display order, and the
            // items are held by reference.
            Clear();
            this.propertys.AddRange(propertys);

            // Recomputes the picture box height and the scroll range for the new row count.
            ResizeContent();
            pictureBoxProperty.Invalidate();
        }

        /// <summary>
        /// ペイントをやり直す。
        /// </summary>
        public void Redraw() {
            // Re-runs SetControl, which calls SetUpControl on the current item, and refreshes the
            // description. This picks up value, enabled-state or description changes made outside
            // the grid.
            SetControl();
            SetDescription();
            pictureBoxProperty.Invalidate();
        }

        /// <summary>表示している値を確定させる。</summary>
        public void Commit() {
            // Does nothing unless an editing control is shown and reports NeedCommit.
            outputEditControlValue();
        }

        /// <summary>プロパティのクリア。</summary>
        public void Clear() {
            // A pending edit is committed before the selection is dropped. With no selection there
            // is nothing to commit.
            if (selectedProperty != null) {
                Commit();
                SelectProperty((IPropertyDataItem)null);
            }
            propertys.Clear();

            ResizeContent();
            pictureBoxProperty.Invalidate();
        }

        /// <summary>値が変更中でコミットが必要な状態か</summary>
        public bool IsEditing {
            get {
                // False whenever no editing control is shown, for example with no selection or
                // with a disabled item selected.
                return editingControl != null && editingControl.NeedCommit;
            }
        }
        #endregion

        #region 選択
        /// <summary>
        /// Accepts null, which hides the editing control and empties the description. The field is
        /// set first because selectParent, SetControl and SetDescription all read it.
        /// </summary>
        private void SelectProperty(IPropertyDataItem item) {
            selectedProperty = item;
            selectParent(selectedProperty);

            SetControl();
            SetDescription();
        }

        /// <summary>選択項目を含むすべての親カテゴリを開く。</summary>
        /// <param name="item"></param>
        private void selectParent(IPropertyItem item) {
            // Null means nothing is selected, so there is nothing to expand or scroll to.
            if(item == null) {
                return;
            }
            // Every ancestor is expanded; otherwise getPropertyRow would not find the item,
            // because it skips collapsed categories.
            for(IPropertyCategoryItem parent = item.Parent;parent != null;parent = parent.Parent) {
                parent.Expanded = true;
            }

            // The row count may have grown through the expansion, so the scroll range is
            // recomputed before the item's row is measured.
            ResizeContent();

            if(vScrollBarProperty.Enabled) {

                int showRowNum = splitContainer.Panel1.Height / PropertyGridConsts.ItemHeight;
                int viewRow = vScrollBarProperty.Value;

                int itemTopRowIndex = getPropertyRow(item);
                // If the item sits above the view, it becomes the top row; if below, the last row.
                // Example: with 10 visible rows and Value 5, rows 5 to 14 show. An item at row 3
                // sets Value to 3, and one at row 20 sets Value to 20 - 10 + 1 = 11.
                if(viewRow > itemTopRowIndex) {
                    vScrollBarProperty.Value = itemTopRowIndex;
                } else if(viewRow + showRowNum - 1 < itemTopRowIndex) {
                    vScrollBarProperty.Value = itemTopRowIndex - showRowNum + 1;
                }
            }
        }
        #endregion

        #region 仮想矩形の算出

        /// <summary>コントロール全体で使われる行数を計算する</summary>
        /// <returns></returns>
        private int getUsedRowNum() {
            // Sum of getRowNum over the top-level items, which is the number of rows currently
            // visible when fully scrolled through.
            int res = 0;
            foreach(IPropertyItem ip in propertys) {
                res += getRowNum(ip);
            }
            return res;
        }

        /// <summary>指定したプロパティアイテムで使われている行数を一覧する。</summary>
        /// <param name="topItem">ネストとして展開するトップレベルのプロパティアイテム。</param>
        /// <returns>ネストされている子アイテムも含む行数</returns>
        private int getRowNum(IPropertyItem topItem) {

            // One row for the item itself, plus its children's rows only when it is an expanded
            // category. Example: an expanded category holding two data items and one collapsed
            // category gives 1 + 1 + 1 + 1 = 4.
            int res = 1;
            if(topItem is IPropertyCategoryItem) {
                IPropertyCategoryItem cate = (IPropertyCategoryItem)topItem;
                if(cate.Expanded) {
                    foreach(IPropertyItem ip in cate.Childs) {
                        res += getRowNum(ip);
                    }
                }
            }

            return res;
        }

        /// <summary>指定した位置にある項目を検索する。</summary>
        /// <param name="point">検索する位置</param>
        /// <returns></returns>
        private IPropertyItem getPropertyItem(Point point) {
            // searchRow = 0は最上位階層最初の要素の一行目の位置にあるアイテム。
            int searchRow = point.Y / PropertyGridConsts.ItemHeight;
            // Row index from the y position in picture box coordinates, which already include
            // scrolling because the box itself is moved. Positions below the last row give null.
            return getPropertyItem(propertys, ref searchRow);
        }

        /// <summary>
        /// Consumes one row per item visited in display order through searchRow, and returns the
        /// item where the counter reaches zero. Null means the row lies outside this subtree, with
        /// the counter already reduced by the subtree's rows so the caller can continue. Example:
        /// for [expanded A holding d1, d2], d3, row 2 gives d2 and row 3 gives d3.
        /// </summary>
        private IPropertyItem getPropertyItem(IPropertyItem startFrom, ref int searchRow) {
            if(searchRow == 0) {
                return startFrom;
            }
            searchRow--;

            if(startFrom is IPropertyCategoryItem) {

                IPropertyCategoryItem cate = (IPropertyCategoryItem)startFrom;
                if(cate.Expanded) {

                    IPropertyItem ret = getPropertyItem(cate.Childs.AsEnumerable(), ref searchRow);
                    if(ret != null) {
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks siblings in order, carrying the shared counter through each subtree until one of
        /// them returns a hit.
        /// </summary>
        private IPropertyItem getPropertyItem(IEnumerable<IPropertyItem> list, ref int searchRow) {
            foreach(IPropertyItem ii in list) {               
                IPropertyItem resp = getPropertyItem(ii, ref searchRow);
                if(resp != null) {
                    return resp;
                }
            }

            return null;
        }

        /// <summary>
        /// プロパティグリッドの上端から何行目にそのプロパティがあるかを検索する。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int getPropertyRow(IPropertyItem item) {
            // Counts rows in the same order as getPropertyItem. It throws when the item is absent
            // or hidden inside a collapsed category, so callers expand its ancestors first.
            int i = 0;
            foreach(IPropertyItem ip in propertys) {
                if(hitPropertyRow(ip, item, ref i)) {
                    return i;
                }
            }
            throw new Exception("存在しないアイテムです。");
        }

        /// <summary>
        /// On a hit, row holds the item's index. Otherwise row is advanced past cur and all of its
        /// visible descendants.
        /// </summary>
        private bool hitPropertyRow(IPropertyItem cur, IPropertyItem serchItem, ref int row) {
            if(cur == serchItem) {
                return true;
            }
            row++;
            if(cur is IPropertyCategoryItem && ((IPropertyCategoryItem)cur).Expanded) {
                foreach(IPropertyItem ip in ((IPropertyCategoryItem)cur).Childs) {
                    if(hitPropertyRow(ip, serchItem, ref row)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the value unclamped, then re-fits the editing control and repaints. An unchanged
        /// value does nothing.
        /// </summary>
        private void setMid中線位置(int mid線位置) {
            if(mid線位置 != mid中線位置) {
                mid中線位置 = mid線位置;
                resetEditControlBounds();
                pictureBoxProperty.Invalidate();
            }
        }

        /// <summary>プロパティ値の左端</summary>
        private int Valid中線位置 {
            get {

                // Clamps the stored divider between the deepest indentation and the control width
                // less one CategoryWidth and the scroll bar. Example: with CategoryWidth 16, nest
                // level 2, Width 216 and a 17-pixel bar, a stored 300 gives 183 and a stored 10
                // gives 32.
                int right = Width - PropertyGridConsts.CategoryWidth;
                if(vScrollBarProperty.Visible) {
                    right -= vScrollBarProperty.Width;
                }

                int left = getChildNestLevel() * PropertyGridConsts.CategoryWidth;

                return Math.Max(left, Math.Min(mid中線位置, right));
            }
        }

        /// <summary>一番深いネスト深さを取得する。最も浅いのが0。</summary>
        /// <returns></returns>
        private int getChildNestLevel() {
            // Deepest level over all top-level items as computed by getDeepestNest. It is
            // recomputed on every read of Valid中線位置, including once per data row painted.
            int deepestNest = 0;
            foreach(IPropertyItem ip in propertys) {
                foreach(IPropertyItem item in propertys) {
                    deepestNest = Math.Max(deepestNest, getDeepestNest(item,0));
                }
            }
            return deepestNest;
        }

        /// <summary>
        /// A data item counts one more than the depth it sits at. A category passes depth + 1 to
        /// its children, and an empty category keeps its own depth. Example: a top-level data item
        /// gives 1, and a data item inside a top-level category gives 2.
        /// </summary>
        private int getDeepestNest(IPropertyItem startFrom,int currentDeepestNest) {
            int i = currentDeepestNest;
            if(startFrom is IPropertyDataItem) { 
                i++;
            } else if(startFrom is IPropertyCategoryItem) {
                foreach(IPropertyItem ip in ((IPropertyCategoryItem)startFrom).Childs) {
                    i = Math.Max(i,getDeepestNest(ip, currentDeepestNest + 1));
                }
            }
            return i;
        }
        #endregion

        #region 編集内容関連メソッド
        /// <summary>
        /// Toggles the category and recomputes the row count and scroll range; the callers repaint.
        /// </summary>
        private void setExpanded(IPropertyCategoryItem item) {
            item.Expanded = !item.Expanded;
            ResizeContent();
        }

        /// <summary>
        /// Keeps the control's top and height and recomputes only its left edge and width from the
        /// divider, so it stays on its row after a drag or a resize.
        /// </summary>
        private void resetEditControlBounds() {

            if(editingControl != null) {
                var ec = editingControl.GetControl();
                int len = pictureBoxProperty.Width - Valid中線位置;
                editingControl.SetDisplayRect(new Rectangle(pictureBoxProperty.Right - len, ec.Top, len, ec.Height));
            }
        }

        private void ResizeContent() {
            
            //パネルを行の高さに合わせる
            int surplus = splitContainer.Panel1.Height % PropertyGridConsts.ItemHeight;
            // The box is made tall enough for every row plus the panel's leftover pixels below its
            // last whole row, and never shorter than the panel.
            int pictureBoxHeight = getUsedRowNum() * PropertyGridConsts.ItemHeight + surplus;
            pictureBoxProperty.Height = Math.Max(splitContainer.Panel1.Height, pictureBoxHeight);

            // This difference is in pixels and is turned into rows below. Example: ItemHeight 20,
            // a 250-pixel panel and 15 rows give surplus 10, a 310-pixel box and 60 hidden pixels.
            // With LargeChange 5, Maximum = 60 / 20 + 5 - 1 = 7.
            int unshowRowNum = pictureBoxHeight - splitContainer.Panel1.Height;
            if(unshowRowNum > 0) {
                // スクロールバーが必要
                vScrollBarProperty.Minimum = 0;
                vScrollBarProperty.Maximum = (unshowRowNum / PropertyGridConsts.ItemHeight) + vScrollBarProperty.LargeChange - 1;
                // Value is pulled back into the reachable range, which for a scroll bar is Maximum
                // - LargeChange + 1 (3 in the example). This keeps the view from scrolling past
                // the end after categories collapse.
                vScrollBarProperty.Value = Math.Min(vScrollBarProperty.Maximum - vScrollBarProperty.LargeChange + 1, vScrollBarProperty.Value);
                vScrollBarProperty.Visible = true;
            } else {
                // Everything fits, so scrolling returns to the top and the bar is hidden.
                vScrollBarProperty.Value = 0;
                vScrollBarProperty.Visible = false;
            }

            //pictureBoxPropertyの幅指定
            int pictureBoxWidth = splitContainer.Panel1.Width;
            // Depends on the scroll bar visibility decided just above, so it has to follow the
            // scroll range update.
            if(vScrollBarProperty.Visible) {
                pictureBoxWidth -= vScrollBarProperty.Width;
            }
            pictureBoxProperty.Width = pictureBoxWidth;

            //エディットコントロールの再配置
            resetEditControlBounds();
            pictureBoxProperty.Invalidate();
        }

        private Rectangle getCategoryExpandSwitcherBounds(IPropertyCategoryItem item) {
            // A square of half a cell's size, centred in the first CategoryWidth-wide cell of the
            // header row at the category's indentation. Painting and click hit tests both use it,
            // so they always agree. getPropertyRow makes this throw for a category that is not
            // visible.
            int topV = getPropertyRow(item) * PropertyGridConsts.ItemHeight;
            int left = getCategoryLevel(item) * PropertyGridConsts.CategoryWidth;
            return new Rectangle(
                left + PropertyGridConsts.CategoryWidth / 4,
                topV + PropertyGridConsts.ItemHeight / 4,
                PropertyGridConsts.CategoryWidth / 2,
                PropertyGridConsts.ItemHeight / 2);
        }

        /// <summary>
        /// Number of ancestor categories; a top-level category is 0.
        /// </summary>
        private int getCategoryLevel(IPropertyCategoryItem item) {
            int lv = 0;
            for(IPropertyCategoryItem cate = item.Parent; cate != null; cate = cate.Parent) { lv++; }
            return lv;
        }

        #endregion

        #region プロパティの選択移動
        /// <summary>現在選択してあるプロパティ項目を（編集できるのは選択のみ）、一つ上か一つ下の同階層のものに移動する。</summary>
        /// <param name="nextIsDown">一つ下に移動する場合true。一つ上に移動する場合false。</param>
        private void SelectProperty(bool nextIsDown) {

            // Moves only between data items, because the helpers descend into categories. At the
            // first or last data item, the selection stays as it is.
            if(selectedProperty == null) {
                return;
            }

            IPropertyDataItem next;

            if(nextIsDown) {
                next = getDownPropertyItem(selectedProperty);
            } else {
                next = getUpPropertyItem(selectedProperty);
            }

            if(next != null) {
                SelectProperty(next);
            }
        }

        #region PropertyDataItemの上下
        /// <summary>
        /// Climbs while current is the last child of its parent. It then takes the next sibling at
        /// the level where one exists and descends to that sibling's first data item. Collapsed
        /// categories are entered too, and SelectProperty then expands them.
        /// </summary>
        private IPropertyDataItem getDownPropertyItem(IPropertyDataItem item) {
            IPropertyCategoryItem parent = item.Parent;
            IPropertyItem current = item;
            while(parent != null && parent.Childs.IndexOf(current) == parent.Childs.Count - 1) {
                //親カテゴリと現在のデータアイテムが示す階層はそろっている。
                current = parent;
                parent = parent.Parent;
            }
            if(parent == null) {
                //トップ階層
                if(propertys.IndexOf(current) < propertys.Count - 1) {
                    return firstProperty(propertys[propertys.IndexOf(current) + 1]);
                } else {
                    return null;
                }
            } else {
                //トップ階層以外
                return firstProperty(parent.Childs[parent.Childs.IndexOf(current) + 1]);
            }
        }

        /// <summary>
        /// Descends through each category's first child until a data item is reached. An item that
        /// is neither kind throws.
        /// </summary>
        private IPropertyDataItem firstProperty(IPropertyItem firstItem) {
            if(firstItem is IPropertyDataItem) {
                return (IPropertyDataItem)firstItem;
            } else if(firstItem is IPropertyCategoryItem) {
                return firstProperty(((IPropertyCategoryItem)firstItem).Childs[0]);
            } else {
                throw new Exception("itemが無効です");
            }
        }

        /// <summary>
        /// Mirror of getDownPropertyItem. It climbs while current is the first child, then takes
        /// the previous sibling and descends to that sibling's last data item.
        /// </summary>
        private IPropertyDataItem getUpPropertyItem(IPropertyDataItem item) {
            IPropertyCategoryItem parent = item.Parent;
            IPropertyItem current = item;
            while(parent != null && parent.Childs.IndexOf(current) == 0) {
                //親カテゴリと現在のデータアイテムが示す階層はそろっている。
                current = parent;
                parent = parent.Parent;
            }
            if(parent == null) {
                //トップ階層
                if(propertys.IndexOf(current) > 0) {
                    return lastProperty(propertys[propertys.IndexOf(current) - 1]);
                } else {
                    return null;
                }
            } else {
                //トップ階層以外
                return lastProperty(parent.Childs[parent.Childs.IndexOf(current) - 1]);
            }
        }

        /// <summary>
        /// Descends through each category's last child until a data item is reached.
        /// </summary>
        private IPropertyDataItem lastProperty(IPropertyItem firstItem) {
            if(firstItem is IPropertyDataItem) {
                return (IPropertyDataItem)firstItem;
            } else if(firstItem is IPropertyCategoryItem) {
                return lastProperty(((IPropertyCategoryItem)firstItem).Childs[((IPropertyCategoryItem)firstItem).Childs.Count - 1]);
            } else {
                throw new Exception("itemが無効です");
            }
        }
        #endregion
        #endregion

        #region コントロールのイベント
        /// <summary>マウスホイールを回した時に、一行ずつスクロールする。</summary>
        private void OnMouseWheel(object sender, MouseEventArgs e) {
            // Nothing to scroll when every row fits.
            if(!vScrollBarProperty.Visible) {
                return;
            }

            int next = vScrollBarProperty.Value;

            // One row per wheel event, whatever the size of Delta. A negative Delta, from the
            // wheel turned towards the user, moves down; otherwise the view moves up.
            next += (e.Delta < 0) ? 1 : -1;

            // Clamped to the range the scroll bar can reach. Top is also set here because
            // onValueChanged does not run when the clamped value equals the old one.
            vScrollBarProperty.Value = Math.Max(vScrollBarProperty.Minimum, Math.Min(vScrollBarProperty.Maximum - vScrollBarProperty.LargeChange + 1, next));
            pictureBoxProperty.Top = -vScrollBarProperty.Value * PropertyGridConsts.ItemHeight;
        }

        /// <summary>ボタンを押す</summary>
        private void mouseDown(object sender, MouseEventArgs e) {
            // Focus is taken first so the grid already contains focus when SetControl decides
            // whether to focus the editing control.
            Focus();
            if(propertys.Count == 0) {
                return;
            }

            // Near the divider, the press starts a drag instead of changing the selection.
            if(hitList線位置(e.X)) {
                mid線位置をドラッグ中 = true;
            } else {
                // Commit runs while the old item is still selected, since it writes to
                // selectedProperty. Clicking a category or empty space leaves no data item
                // selected, because the cast yields null.
                Commit();
                IPropertyItem item = getPropertyItem(e.Location);
                SelectProperty(item as IPropertyDataItem);
                // Only a press inside the switcher square toggles the category. Double-clicks
                // elsewhere on a category row are handled in mouseDoubleClick.
                if(item is IPropertyCategoryItem
                        && getCategoryExpandSwitcherBounds((IPropertyCategoryItem)item).Contains(e.Location)) {
                    setExpanded((IPropertyCategoryItem)item);
                }
                pictureBoxProperty.Invalidate();
            }
        }

        /// <summary>カーソルが中線位置かどうかを判定。</summary>
        private bool hitList線位置(int x) {
            // An exclusive 5-pixel band on each side. Example: with the divider at 130, x from 126
            // to 134 counts as a hit.
            return x > Valid中線位置 - 5 && x < Valid中線位置 + 5;
        }

        private void mouseMove(object sender, MouseEventArgs e) {

            if(propertys.Count == 0) {
                return;
            }

            // While dragging, the divider follows the pointer on every move. Otherwise the cursor
            // only signals whether a drag can start here.
            if(mid線位置をドラッグ中) {
                setMid中線位置(e.X);
            } else if(hitList線位置(e.X)) {
                Cursor = Cursors.VSplit;
            } else {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Restores the cursor if the pointer leaves while over the divider.
        /// </summary>
        private void mouseLeave(object sender, EventArgs e) {
            Cursor = Cursors.Default;
        }

        private void mouseUp(object sender, MouseEventArgs e) {
            if(propertys.Count == 0) {
                return;
            }

            // Ends the drag and applies the release position. Releases after an ordinary click
            // change nothing.
            if(mid線位置をドラッグ中) {
                mid線位置をドラッグ中 = false;
                setMid中線位置(e.X);
            }
        }

        private void mouseDoubleClick(object sender, EventArgs e) {
            // EventArgs carries no position, so the current pointer position is converted into the
            // picture box's coordinates.
            Point pt = pictureBoxProperty.PointToClient(new Point(MousePosition.X,MousePosition.Y));
            if(hitList線位置(pt.X)) {
                return;
            }

            IPropertyCategoryItem item = getPropertyItem(pt) as IPropertyCategoryItem;
            // The switcher square is excluded because each press there already toggles in
            // mouseDown. Elsewhere on a category row, a double-click toggles it once.
            if(item != null && getCategoryExpandSwitcherBounds(item).Contains(pt) == false) {
                setExpanded(item);
            }
            pictureBoxProperty.Invalidate();
        }

        private void onPaint(object sender, PaintEventArgs e) {

            // Width is reduced by one so the right border drawn by DrawRectangle, which covers x +
            // width, stays inside the box.
            Rectangle rectPosAll = new Rectangle(0, 0, pictureBoxProperty.Width - 1, pictureBoxProperty.Height);

            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            drawPropertys(e.Graphics, propertys, rectPosAll);
        }

        /// <summary>
        /// Runs both when the splitter moves and when the control is resized.
        /// </summary>
        private void onUpperPanelSizeChanged(object sender, EventArgs e) {
            //常にpictureBoxPropertyは上パネルの横幅にぴったり（ただしスクロールバー分除く）である。
            ResizeContent();
        }

        private void onValueChanged(object sender, EventArgs e) {
            // Scrolling moves the whole picture box up by whole rows. Painting always covers every
            // row, and the editing control moves with it as a child.
            pictureBoxProperty.Top = -vScrollBarProperty.Value * PropertyGridConsts.ItemHeight;
        }
        #endregion

        #region 描画メソッド
        private void drawPropertys(Graphics g, IEnumerable<IPropertyItem> items, Rectangle posAll) {
            // v counts the rows already used, so each item's rectangle starts below the previous
            // item's full block, including its expanded children.
            int v = 0;
            foreach(IPropertyItem item in items) {
                int h = getRowNum(item);
                Rectangle rectPos = new Rectangle(posAll.Left, posAll.Top + (v * PropertyGridConsts.ItemHeight),
                    posAll.Width, h * PropertyGridConsts.ItemHeight);

                if(item is IPropertyCategoryItem) {
                    drawCategory(g, item as IPropertyCategoryItem, rectPos);
                } else if(item is IPropertyDataItem) {
                    drawDataItem(g, item as IPropertyDataItem, rectPos);
                }
                v += h;
            }
        }

        /// <summary>
        /// The background is painted over the whole block, header and children alike, so the
        /// children's rows sit on the category colour.
        /// </summary>
        private void drawCategory(Graphics g, IPropertyCategoryItem item, Rectangle posAll) {

            //カテゴリー全体の背景を描く。
            drawRectStyle(g, posAll, getColorOfCategory(item));

            //全体を書く
            g.DrawRectangle(pen, posAll);

            // Children are indented by one CategoryWidth and start one row below the header.
            int left = posAll.Left + PropertyGridConsts.CategoryWidth;
            int top = posAll.Top + PropertyGridConsts.ItemHeight;
            int width = posAll.Width - PropertyGridConsts.CategoryWidth;
            int height = posAll.Height - PropertyGridConsts.ItemHeight;

            //展開縮小ボタン
            drawExpand(g, getCategoryExpandSwitcherBounds(item), item.Expanded);

            //カテゴリー名
            g.DrawString(item.Name, fontDefault, brushForeColorProperty,
                new Rectangle(left, posAll.Top, width, PropertyGridConsts.ItemHeight), formatDefault);

            if(item.Expanded) {
                drawPropertys(g, item.Childs.AsEnumerable(), new Rectangle(left, top, width, height));
            }
        }

        /// <summary>
        /// Level is capped at 4 because both colour arrays have five entries, so deeper categories
        /// reuse the last colour. isDarkest true selects lightColors; false selects darkColors.
        /// </summary>
        private Color getColorOfCategory(IPropertyCategoryItem item) {
            int level = getCategoryLevel(item);
            if(level > 4) {
                level = 4;
            }
            bool dark = isDarkest(item);
            if(dark) {
                return lightColors[level];
            }
            return darkColors[level];
        }

        /// <summary>カテゴリーの深さ位置で色分けするが、
        /// 同じ親の中に入っているカテゴリは、親に比べて色を一つ分暗く（あるいは明るく)する。</summary>
        private bool isDarkest(IPropertyCategoryItem item) {
            // Root categories alternate by their index in the top-level list, and that index
            // counts data items as well.
            if(item.Parent == null) {
                //ルートカテゴリは序列によって明暗を決める
                return (propertys.IndexOf(item) % 2 == 1);
            }
            //親が明るいものは自分が暗くなるので反転する。
            bool parentIsDark = !isDarkest(item.Parent);

            //親カテゴリの中で、自分より前にあるカテゴリの数を数える。
            int prevCategories = 0;
            // A child category starts from the opposite of its parent's result and flips again for
            // an odd count of earlier sibling categories. Example: under a root at index 0
            // (false), the first child category gives true and the second gives false.
            foreach(IPropertyItem parentChild in item.Parent.Childs) {
                if(parentChild == item) {
                    break;
                } else if(parentChild is IPropertyCategoryItem) {
                    //カテゴリーなら数える。
                    prevCategories++;
                }
            }

            if(prevCategories % 2 == 1) {
                //子カテゴリであり、親カテゴリの中で奇数番目なら色を反転する。
                parentIsDark = !parentIsDark;
            }
            return parentIsDark;
        }

        /// <summary>カテゴリーと、プロパティ値のセルの背景色を指定する。両方の色は同じになる。</summary>
        private void drawRectStyle(Graphics g, Rectangle rect, Color color) {

            // The shared itemStyle is recoloured before every paint, so each call must pass its
            // own colour; nothing carries over between calls.
            setRectStyle(color);
            itemStyle.Paint(g, rect);
        }

        private void setRectStyle(Color color) {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            int alpha = color.A;
            int smallValue = 15;
            // A two-colour gradient from 15 lighter to 15 darker than the given colour, with each
            // channel clamped to 0..255 by addNum and alpha kept. Example: (119, 175, 239) gives
            // (134, 190, 254) and (104, 160, 224).
            itemStyle.BackColor1.Color = Color.FromArgb(alpha, addNum(r + smallValue),addNum( g + smallValue),addNum( b + smallValue));
            itemStyle.BackColor2.Color = Color.FromArgb(alpha, addNum(r - smallValue),addNum( g - smallValue),addNum( b - smallValue));
        }

        private int addNum(int a) {
            return Math.Min(255, Math.Max(0, a));
        }

        /// <summary>カテゴリーを開いているかどうかを示すアイコンを描画する。</summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="opened"></param>
        private void drawExpand(Graphics g, Rectangle rect, bool opened) {
            if(opened) {
                g.DrawImage(imgContract, rect);
            } else {
                g.DrawImage(imgExpand, rect);
            }
        }

        /// <summary>プロパティ項目を描画する</summary>
        private void drawDataItem(Graphics g, IPropertyDataItem item, Rectangle pRect) {
            //プロパティ名のためのスペースと値のためのスペースを定義。
            Rectangle rectName = new Rectangle(pRect.Left, pRect.Top, Valid中線位置 - pRect.Left, pRect.Height);
            // Both cells meet at the divider. rectName starts at the row's indented left edge, so
            // deeper items get narrower name cells.
            Rectangle rectValue = new Rectangle(Valid中線位置, pRect.Top, pRect.Right - Valid中線位置, pRect.Height);

            //プロパティ名の背景を描画。
            if(item == selectedProperty) {
                // The selected item's name cell gets the gradient of colorSelectedCategory. Other
                // name cells are filled flat with colorSelectedProperty, which is white.
                drawRectStyle(g, rectName, colorSelectedCategory);
            } else {
                g.FillRectangle(new SolidBrush(colorSelectedProperty), rectName);
            }

            //値を描画。
            g.FillRectangle(new SolidBrush(item.BackColor), rectValue);

            g.DrawString(item.Name, fontDefault, Brushes.Black, rectName, formatDefault);
            // DrawValue returning false means the item drew nothing itself, so only the first line
            // of GetValue is drawn as text. A value with a line break, either CR LF or LF, shows
            // just the text before it.
            if(item.DrawValue(g, rectValue) == false) {
                String text = item.GetValue();
                String[] firstLine = text.Split(new String[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
                if(firstLine.Length > 0) {
                    g.DrawString(firstLine[0], fontDefault, Brushes.Black, rectValue, formatDefault);
                }
            }

            // Disabled items get a translucent gray over the value cell only; SetControl also
            // gives them no editing control.
            if(!item.Enabled) {
                g.FillRectangle(brushDisable, rectValue);
            }

            //四角く囲う。
            g.DrawRectangle(pen, pRect);

            //名前と値の間を線で区切る
            g.DrawLine(pen, Valid中線位置, pRect.Top, Valid中線位置, pRect.Bottom);
        }
        #endregion

        #region エディットコントロール操作
        private void outputEditControlValue() {
            if(editingControl != null) {

                //値を確定させるロジックを呼び出す。
                if(editingControl.NeedCommit) {
                    // The same args object goes to both events, so Block set by a PropertyChanging
                    // handler reaches CommitControl, and PropertyChanged handlers see it. After
                    // the commit, the description and the grid are refreshed.
                    KsPropertyGridPropertyChangeEventArgs we = new KsPropertyGridPropertyChangeEventArgs(selectedProperty);
                    if(eventPropertyChanging != null) {
                        eventPropertyChanging(this, we);
                    }
                    editingControl.CommitControl(selectedProperty, we.Block);
                    if(eventPropertyChanged != null) {
                        eventPropertyChanged(this, we);
                    }
                    SetDescription();
                    pictureBoxProperty.Invalidate();
                }
            }
        }

        private void SetControl() {

            // 前の物を外す。
            if(editingControl != null) {
                // Handlers are detached and the old control is hidden. If it had focus, focus goes
                // back to the grid so the hidden control does not keep it.
                editingControl.OnEndEdit -= onEndEdit;
                editingControl.OnUserTextChanged -= onUserTextChanged;
                editingControl.GetControl().Visible = false;

                if(editingControl.GetControl().Focused) {
                    Focus();
                }
            }

            // No control for no selection or a disabled item. editingControl becomes null, which
            // IsEditing and Commit rely on.
            if(selectedProperty == null || !selectedProperty.Enabled) {
                editingControl = null;
                return;
            }

            //必要なコントロールを表示
            editingControl = store.GetControl(selectedProperty);
            //既存のイベント削除
            editingControl.OnEndEdit -= onEndEdit;
            // Cached controls are reused across items, so each handler is removed before it is
            // added to avoid subscribing twice.
            editingControl.OnEndEdit += this.onEndEdit;
            //既存のイベント削除
            editingControl.OnUserTextChanged -= onUserTextChanged;
            editingControl.OnUserTextChanged += this.onUserTextChanged;
            // Placed in picture box coordinates at the item's row, so it scrolls with the rows.
            // The row lookup succeeds because SelectProperty expanded the ancestors.
            int rowNum = getPropertyRow(selectedProperty);
            int top = rowNum * PropertyGridConsts.ItemHeight;
            editingControl.SetDisplayRect(new Rectangle(Valid中線位置, top, pictureBoxProperty.ClientRectangle.Width - Valid中線位置, PropertyGridConsts.ItemHeight+1));
            // SetUpControl loads the item into the control. Focus moves into it only if the grid
            // already has focus, so selecting from code does not take focus.
            editingControl.SetUpControl(selectedProperty);
            editingControl.GetControl().Visible = true;
            if(ContainsFocus) {
                editingControl.GetControl().Focus();
            }
        }

        private void onEndEdit(object sender, EventArgs e) {
            // Events from a control that has since been swapped out are ignored.
            if(editingControl == sender) {
                Commit();
            }
        }

        private void onUserTextChanged(object sender, EventArgs e) {
            // Raised with the selected item as sender, not the grid.
            if(editingControl == sender && eventUserItemTextChanged != null) {
                eventUserItemTextChanged(selectedProperty, e);
            }
        }

        #endregion

        #region 説明画面。
        /// <summary>上下ペインの画面設定</summary>
        private void onDescriptionSizeChanged(object sender,EventArgs e) {

            // Splits the description area evenly between text and image whenever both panes show.
            // A zero height is skipped.
            SplitContainer container = (SplitContainer)sender;
            if(container.Panel1Collapsed || container.Panel2Collapsed) {
                return;
            }
            if(container.Size.Height == 0) {
                return;
            }
            container.SplitterDistance = container.Size.Height/2;
        }

        /// <summary>説明画面に値をセットする。</summary>
        private void SetDescription() {
            // With nothing selected, the title and text are emptied and the image pane is
            // collapsed.
            labelPropertyName.Text = (selectedProperty == null ? "" : getAccessPreffix(selectedProperty));
            labelPropertyExplanation.Text = (selectedProperty == null ? "" : selectedProperty.Description);

            splitContainerDescription.Panel2Collapsed = (selectedProperty == null || (selectedProperty.DescriptionImage == null));
        }

        /// <summary>項目名を取得するときに、プロパティグループ名をまとめた文字列を取得する</summary>
        private string getAccessPreffix(IPropertyDataItem item) {
            // Builds the path from the outermost category down. Example: item Size in category
            // Font inside category Display gives "Display - Font - Size".
            string res = item.Name;

            for(var v = item.Parent; v != null; v=v.Parent) {
                res = v.Name + " - " + res;
            }
            return res;
        }

        /// <summary>説明の画像を描画する。</summary>
        private void onDescriptionImagePaint(object sender, PaintEventArgs e) {

            if(selectedProperty == null) {
                return;
            }
            Image img = selectedProperty.DescriptionImage;
            if(img != null) {
                PictureBox pic = (PictureBox)sender;
                // Fits the image inside the box while keeping its aspect ratio, using the smaller
                // ratio and offsetting by the box's Location. Example: a 200×100 box and a 400×100
                // image give ratios 1 and 0.5, so the image is drawn 200×50, centred 25 pixels
                // down.
                float y = (float)pic.Size.Height / (float)img.Size.Height;
                float x = (float)pic.Size.Width / (float)img.Size.Width;
                //pictureBoxのサイズに合わせて表示するために比率を求める。
                float rateRes = Math.Min(y, x);

                float height = img.Size.Height * rateRes;
                float width = img.Size.Width * rateRes;

                //実際に描画する位置
                float left = pic.Location.X + pic.Size.Width / 2f - width / 2f;
                float top = pic.Location.Y + pic.Size.Height / 2f - height / 2f;

                e.Graphics.DrawImage(selectedProperty.DescriptionImage, new RectangleF(left, top, width, height));
            }
        }

        /// <summary>説明画像の大きさが変わった場合も再描画する。</summary>
        private void onDescriptionImageResize(object sender, EventArgs e) {
            // A repaint is needed because the scale depends on the box size.
            if(selectedProperty != null && selectedProperty.DescriptionImage != null) {
                pboxDescriptionImage.Invalidate();
            }
        }

        private void onDescriptionPictureClick(object sender,EventArgs e) {
            if(selectedProperty != null && selectedProperty.DescriptionImage != null) {
                // Each click opens another preview window.
                new ImagePreviewForm(selectedProperty.DescriptionImage).Show();
            }
        }

        #endregion

        #region IPropertyEditingControlの売却所

        /// <summary>
        /// ユーザーが入力する値に関するコントロールの管理者。使用しない値は非表示となり
        /// 再度使うときはリサイクルされる。
        /// </summary>
        private class EditingControlCache {

            /// <summary>
            /// The host's control collection; created controls become its children.
            /// </summary>
            private Control.ControlCollection container;
            private List<IPropertyEditingControl> controls = new List<IPropertyEditingControl>();

            /// <summary>containerはコントロールを追加し配置していくためのパネル等。</summary>
            /// <param name="container">表示用コントロールの入れ場所となるコントロール。</param>
            public EditingControlCache(Control.ControlCollection container) {
                this.container = container;
            }

            /// <summary>
            /// Returns the first cached control whose UseableItem accepts the item. Otherwise the
            /// item creates one, which is added to the host and cached. Nothing is ever removed, so
            /// the cache grows by one each time no cached control accepts an item.
            /// </summary>
            public IPropertyEditingControl GetControl(IPropertyDataItem item) {
                foreach(IPropertyEditingControl ec in controls) {
                    if(ec.UseableItem(item)) {
                        return ec;
                    }
                }

                //use new control
                IPropertyEditingControl res = item.CreateEditingControl();
                container.Add(res.GetControl());
                controls.Add(res);
                return res;
            }
        }
        #endregion

        #region デザイナ
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer;
        private Panel panelDescription;
        private LabelX labelPropertyName;
        private PictureBox pictureBoxProperty;
        private VScrollBar vScrollBarProperty;
        private MouseWheelProvider mouseWheelProvider;
        private SplitContainer splitContainerDescription;
        private LabelX labelPropertyExplanation;
        private PictureBox pboxDescriptionImage;

        /// <summary>
        /// Unsubscribes the application-wide key handler added in the constructor, and only on
        /// explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                ApplicationMessageHandler.AppKeyDown -= new AppKeyEventHandler(onApplicationKeyDown);
            }
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The upper panel holds the row picture box and a right-docked scroll
        /// bar. The lower panel holds the title label and a split containing the description text
        /// and the image.
        /// </summary>
        private void InitializeComponents() {
            this.components = new System.ComponentModel.Container();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.pictureBoxProperty = new System.Windows.Forms.PictureBox();
            this.vScrollBarProperty = new System.Windows.Forms.VScrollBar();
            this.panelDescription = new System.Windows.Forms.Panel();
            this.splitContainerDescription = new System.Windows.Forms.SplitContainer();
            this.labelPropertyExplanation = new DevComponents.DotNetBar.LabelX();
            this.pboxDescriptionImage = new System.Windows.Forms.PictureBox();
            this.labelPropertyName = new DevComponents.DotNetBar.LabelX();
            this.mouseWheelProvider = new MouseWheelProvider(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProperty)).BeginInit();
            this.panelDescription.SuspendLayout();
            this.splitContainerDescription.Panel1.SuspendLayout();
            this.splitContainerDescription.Panel2.SuspendLayout();
            this.splitContainerDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxDescriptionImage)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.pictureBoxProperty);
            this.splitContainer.Panel1.Controls.Add(this.vScrollBarProperty);
            this.splitContainer.Panel1.SizeChanged += new System.EventHandler(this.onUpperPanelSizeChanged);
            this.splitContainer.Panel1MinSize = 20;
            this.splitContainer.Panel2.Controls.Add(this.panelDescription);
            this.splitContainer.Panel2MinSize = 20;
            this.splitContainer.Size = new System.Drawing.Size(216, 367);
            this.splitContainer.SplitterDistance = 272;
            this.splitContainer.TabIndex = 0;
            // 
            // pictureBoxProperty
            // 
            this.pictureBoxProperty.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxProperty.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBoxProperty.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBoxProperty.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxProperty.Name = "pictureBoxプロパティ";
            this.mouseWheelProvider.SetNoFocusMouseWheel(this.pictureBoxProperty, true);
            this.pictureBoxProperty.Size = new System.Drawing.Size(122, 119);
            this.pictureBoxProperty.TabIndex = 0;
            this.pictureBoxProperty.TabStop = false;
            this.pictureBoxProperty.Paint += new System.Windows.Forms.PaintEventHandler(this.onPaint);
            this.pictureBoxProperty.DoubleClick += new System.EventHandler(this.mouseDoubleClick);
            this.pictureBoxProperty.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            this.pictureBoxProperty.MouseLeave += new System.EventHandler(this.mouseLeave);
            this.pictureBoxProperty.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mouseMove);
            this.pictureBoxProperty.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mouseUp);
            // 
            // vScrollBarProperty
            // 
            this.vScrollBarProperty.Dock = System.Windows.Forms.DockStyle.Right;
            // LargeChange is the page size behind ResizeContent's Maximum and the reachable-value
            // limits; ResizeContent overwrites the Maximum set here.
            this.vScrollBarProperty.LargeChange = 5;
            this.vScrollBarProperty.Location = new System.Drawing.Point(199, 0);
            this.vScrollBarProperty.Maximum = 20;
            this.vScrollBarProperty.Name = "vScrollBar";
            this.vScrollBarProperty.Size = new System.Drawing.Size(17, 272);
            this.vScrollBarProperty.TabIndex = 2;
            this.vScrollBarProperty.ValueChanged += new System.EventHandler(this.onValueChanged);
            // 
            // panelDescription
            // 
            this.panelDescription.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.panelDescription.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelDescription.Controls.Add(this.splitContainerDescription);
            this.panelDescription.Controls.Add(this.labelPropertyName);
            this.panelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDescription.Location = new System.Drawing.Point(0, 0);
            this.panelDescription.Name = "pnlDescription";
            this.panelDescription.Size = new System.Drawing.Size(216, 91);
            this.panelDescription.TabIndex = 0;
            // 
            // splitContainerDescription
            // 
            this.splitContainerDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerDescription.IsSplitterFixed = true;
            this.splitContainerDescription.Location = new System.Drawing.Point(3, 25);
            this.splitContainerDescription.MinimumSize = new System.Drawing.Size(0, 10);
            this.splitContainerDescription.Name = "spContDescription";
            this.splitContainerDescription.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerDescription.Panel1.Controls.Add(this.labelPropertyExplanation);
            this.splitContainerDescription.Panel1MinSize = 0;
            this.splitContainerDescription.Panel2.Controls.Add(this.pboxDescriptionImage);
            // Starts collapsed; SetDescription opens it only when the selected item has an image.
            this.splitContainerDescription.Panel2Collapsed = true;
            this.splitContainerDescription.Panel2MinSize = 0;
            this.splitContainerDescription.Size = new System.Drawing.Size(206, 59);
            this.splitContainerDescription.SplitterDistance = 25;
            this.splitContainerDescription.TabIndex = 2;
            // 
            // labelPropertyExplanation
            // 
            this.labelPropertyExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPropertyExplanation.ForeColor = System.Drawing.Color.White;
            this.labelPropertyExplanation.Location = new System.Drawing.Point(0, 2);
            this.labelPropertyExplanation.Name = "lblDescriptionText";
            this.labelPropertyExplanation.Size = new System.Drawing.Size(206, 54);
            this.labelPropertyExplanation.TabIndex = 2;
            this.labelPropertyExplanation.Text = "ここには選択されているプロパティの説明を表示します。";
            this.labelPropertyExplanation.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelPropertyExplanation.WordWrap = true;
            // 
            // pboxDescriptionImage
            // 
            this.pboxDescriptionImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pboxDescriptionImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pboxDescriptionImage.Location = new System.Drawing.Point(0, 0);
            this.pboxDescriptionImage.Name = "pboxDescriptionImage";
            this.pboxDescriptionImage.Size = new System.Drawing.Size(150, 46);
            this.pboxDescriptionImage.TabIndex = 0;
            this.pboxDescriptionImage.TabStop = false;
            // 
            // labelPropertyName
            // 
            this.labelPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPropertyName.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelPropertyName.ForeColor = System.Drawing.Color.White;
            this.labelPropertyName.Location = new System.Drawing.Point(3, 3);
            this.labelPropertyName.Name = "lblDescriptionTitle";
            this.labelPropertyName.Size = new System.Drawing.Size(206, 16);
            this.labelPropertyName.TabIndex = 0;
            this.labelPropertyName.Text = "タイトルです";
            // 
            // KsPropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "KsPropertyGrid";
            this.Size = new System.Drawing.Size(216, 367);
            // Leaving the grid commits and clears the selection through onLeave.
            this.Leave += new System.EventHandler(this.onLeave);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProperty)).EndInit();
            this.panelDescription.ResumeLayout(false);
            this.splitContainerDescription.Panel1.ResumeLayout(false);
            this.splitContainerDescription.Panel2.ResumeLayout(false);
            this.splitContainerDescription.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxDescriptionImage)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
