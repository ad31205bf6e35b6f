/*
 * Displays a scrollable grid of thumbnails for IThumbNailData items and supports click,
 * Ctrl-click, rubber-band and keyboard selection. Items live in the nested ThumbNailStore, which
 * caches one decoded image per file name and calls back into the control after each change so the
 * layout is recomputed and repainted. AdjustScrollbarValue turns the item count, thumbnail size
 * and client size into a row-major grid of square cells, with scrollbar ranges counted in 10-pixel
 * units. Painting, hit testing and frame drawing all map indexes to rectangles through that grid
 * and the current scroll offsets. Mouse selection is drawn directly with CreateGraphics, while
 * keyboard, wheel and scrollbar changes repaint the whole control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Utils;
using System.Drawing.Drawing2D;
using Valsano.Drawing;
using Valsano.Drawing.GDI;
using Valsano.Data;
using Valsano.Win32;



namespace Valsano.Controls {
    public class ThumbNailListView : UserControl {

        private const int ArrowMoveUnitPix = 2;
        /// <summary>
        /// Pixels per scrollbar step: scroll positions are stored in these units and multiplied by
        /// 10 wherever they meet pixel coordinates.
        /// </summary>
        private const int ScrollUnitSize = 10;

        #region ■□ クラス □■

        /// <summary>
        /// Holds the item list plus an image cache keyed by FileName, so duplicate file names share
        /// one decoded image; every mutation fires OnChanged afterwards.
        /// </summary>
        private class ThumbNailStore {

            #region ■□ デリゲート □■

            internal delegate void ChangedHandler();

            #endregion

            #region ■□ フィールド □■

            /// <summary>
            /// Invoked after Clear, Add and RemoveAt; the control hooks it to recompute layout and
            /// repaint.
            /// </summary>
            internal ChangedHandler OnChanged;

            private List<IThumbNailData> files = new List<IThumbNailData>();
            /// <summary>
            /// A null value marks a file name that is known but not yet loaded; GetImage fills it
            /// on first use.
            /// </summary>
            private Dictionary<string, Image> thumbnails = new Dictionary<string, Image>();
            private Image errorImage = Properties.Resources.ErrorImage;

            #endregion

            #region ■□ コンストラクタ □■

            internal ThumbNailStore() {
            }

            #endregion

            #region ■□ メソッド □■

            /// <summary>
            /// Disposes every cached image before dropping the cache, then notifies the listener.
            /// </summary>
            internal void Clear() {
                files.Clear();
                foreach (Image image in thumbnails.Values) {
                    if (image != null) {
                        image.Dispose();
                    }
                }
                thumbnails.Clear();
                if (OnChanged != null) {
                    OnChanged();
                }
            }

            /// <summary>
            /// The file is always appended, even if its name is already present; only the first
            /// occurrence of a name creates a cache slot.
            /// </summary>
            internal void Add(IThumbNailData file) {
                files.Add(file);
                if (!thumbnails.ContainsKey(file.FileName)) {
                    thumbnails.Add(file.FileName, null);
                }
                if (OnChanged != null) {
                    OnChanged();
                }
            }

            /// <summary>
            /// Indexes outside 0..Count-1 are ignored without raising OnChanged.
            /// </summary>
            internal void RemoveAt(int index) {
                if (index < 0 || index > this.files.Count - 1) {
                    return;
                }
                string filename = files[index].FileName;
                files.RemoveAt(index);
                // The cache entry is kept while another item still uses the same file name,
                // because that item shares the cached image.
                if (!files.Exists(delegate(IThumbNailData data) { return data.FileName == filename; })) {
                    thumbnails.Remove(filename);
                }
                if (OnChanged != null) {
                    OnChanged();
                }
            }

            /// <summary>
            /// Loads lazily: the first request for a name either decodes the item's stream or
            /// clones ErrorImage, and later calls return the cached object. The existence check
            /// uses FileName on disk, while the pixels come from GetImageStream.
            /// </summary>
            internal Image GetImage(int index) {
                string filename = files[index].FileName;
                if (thumbnails[filename] == null) {
                    if (System.IO.File.Exists(filename)) {
                        thumbnails[filename] = Image.FromStream(files[index].GetImageStream());
                    } else {
                        // A clone is cached rather than ErrorImage itself, because Clear disposes
                        // every cached image and would otherwise dispose the shared error image.
                        thumbnails[filename] = (Image)ErrorImage.Clone();
                    }
                }
                return thumbnails[filename];
            }

            internal Image ErrorImage {
                get { return this.errorImage; }
                set { this.errorImage = value; }
            }

            internal IThumbNailData this[int index] {
                get { return files[index]; }
            }

            internal int Count {
                get { return files.Count; }
            }

            #endregion 
        }

        #endregion // クラス

        #region ■□ フィールド □■

        public enum 並び方向 {
            Horizonal,
            Vertical,
        }

        /// <summary>
        /// -1 until AdjustScrollbarValue first runs with a positive client width; IsFiniteArea
        /// tests for this.
        /// </summary>
        private int columns = -1;
        private int rows = -1;

        private ThumbNailStore thumbnailController;
        private int thumbnailSize;
        /// <summary>
        /// Width and height of one square grid cell in pixels, thumbnailSize plus a 2-pixel margin
        /// on each side.
        /// </summary>
        private int cellSize;
        /// <summary>
        /// -1 means no focused item, which is the state set whenever the store is empty.
        /// </summary>
        private int focusedIndex;
        /// <summary>
        /// Kept as a plain array; IsSelectionChanged compares it element by element, so order
        /// matters.
        /// </summary>
        private int[] selectedIndices = new int[] { };

        /// <summary>
        /// Index under the mouse when the tooltip text was last set, so the tooltip is only reset
        /// when the hovered item changes.
        /// </summary>
        private int tooltipIndex;

        //選択表示
        private int[] mouseDownSelectedIndices = new int[] { };

        //選択ペン
        private Pen selectPen;
        /// <summary>
        /// Pens in the background colour, used to paint over selection and focus frames when they
        /// are removed.
        /// </summary>
        private Pen frameShadowSelectedPen;
        private Pen frameShadowDotSelectedPen;
        private Pen frameShadowDotPen;

        //範囲選択
        private Color rubberColor = SystemColors.Highlight;
        /// <summary>
        /// Created lazily by CreateDrawRubber and then reused for every rubber rectangle.
        /// </summary>
        private DrawRubber drawRubber = null;
        /// <summary>
        /// Drag start in content coordinates (client point plus scroll offset); Point.Empty means
        /// no rubber-band drag is in progress.
        /// </summary>
        private Point mouseRubberStart = Point.Empty;
        /// <summary>
        /// Current rubber rectangle in content coordinates, normalised so that width and height are
        /// non-negative.
        /// </summary>
        private Rectangle rubberRectangle = Rectangle.Empty;
        /// <summary>
        /// True after a rubber rectangle has been drawn; scroll handlers reset it because their
        /// full Refresh already paints over the old rectangle.
        /// </summary>
        private bool isInRubbing;

        //スクロール
        private Timer horizontalWheelTimer;
        /// <summary>
        /// Both timers run only between a mouse-down on empty space and mouse-up, and auto-scroll
        /// while the cursor is near an edge.
        /// </summary>
        private Timer verticalWheelTimer;
        /// <summary>
        /// Base step, in scroll units, for each auto-scroll tick.
        /// </summary>
        private readonly double AccelerationPower = 2.5;
        /// <summary>
        /// Multiplier applied to the base step when the cursor is within 15 pixels of the edge.
        /// </summary>
        private readonly double HighZonePower = 4.0;
        /// <summary>
        /// Scroll offsets in ScrollUnitSize units, mirrored into the scrollbar Value properties.
        /// </summary>
        private int currentScrollPositionX;
        private int currentScrollPositionY;

        //部品
        private ThumbNailListView.並び方向 direction;

        //イベント
        [Category("動作")]
        [Description("選択アイテムが変更した直後のイベント")]
        public event EventHandler SelectedIndexChanged;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.VScrollBar vScrollBar;
        private System.Windows.Forms.HScrollBar hScrollBar;

        #endregion

        #region ■□ プロパティ □■

        /// <summary>
        /// Forwards to the store; changing it affects only images loaded afterwards, because images
        /// already cached are kept.
        /// </summary>
        [Category("表示")]
        [Description("サムネイル画像が見つからない場合のImageを設定します。")]
        public Image ErrorImage {
            get {
                return thumbnailController.ErrorImage;
            }
            set {
                thumbnailController.ErrorImage = value;
            }
        }

        public int ThumbNailCount {
            get {
                return thumbnailController.Count;
            }
        }

        /// <summary>
        /// コレクションをサポートするインデクサプロパティ。
        /// </summary>
        /// <param name="index"></param>
        /// <returns>ThumbNail</returns>
        public IThumbNailData this[int index] {
            get {
                return thumbnailController[index];
            }
        }

        /// <summary>
        /// Rebuilds the background-coloured pens on every change so that erasing strokes match the
        /// new background.
        /// </summary>
        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
                frameShadowSelectedPen = new Pen(BackColor, 2.0f);
                frameShadowDotPen = new Pen(BackColor, 0.06f);
                frameShadowDotPen.DashStyle = DashStyle.Dot;
            }
        }

        /// <summary>
        /// Setting focus also makes the new index the only selected item; nothing is scrolled or
        /// repainted when the value is unchanged.
        /// </summary>
        [Browsable(false)]
        public int FocusedIndex {
            get {
                return focusedIndex;
            }
            set {
                if (SetFocusAndSelected(value)) {
                    AdjustNotVisibledFocus();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns the internal array itself, so callers see later changes only if they read the
        /// property again.
        /// </summary>
        [Browsable(false)]
        public int[] SelectedIndexes {
            get {
                return this.selectedIndices;
            }
        }

        /// <summary>
        /// とりあえずサムネイルは正方形
        /// </summary>
        public int ThumbnailSize {
            // Stored even when the list is empty; the layout picks it up on the next resize or
            // store change.
            get {
                return thumbnailSize;
            }
            set {
                thumbnailSize = value;
                if (thumbnailController.Count == 0) {
                    return;
                }
                ResizeInternal();
                this.Refresh();
            }
        }

        /// <summary>
        /// Switches the scroll axis: horizontal layout shows only the horizontal scrollbar,
        /// vertical layout only the vertical one. The grid is not recomputed here.
        /// </summary>
        public 並び方向 並び {
            get {
                return this.direction;
            }
            set {
                this.direction = value;
                hScrollBar.Visible = ( this.direction == 並び方向.Horizonal );
                vScrollBar.Visible = !( hScrollBar.Visible );
            }
        }

        #endregion

        #region ■□ コンストラクタ □■

        /// <summary>
        /// Order matters: InitializeComponent creates the scrollbars before the 並び setter touches
        /// them, and the store exists before ResizeInternal reads its count.
        /// </summary>
        public ThumbNailListView() {
            InitializeComponent();
            thumbnailController = new ThumbNailStore();
            // Every store change therefore triggers a full layout pass and repaint.
            thumbnailController.OnChanged += new ThumbNailStore.ChangedHandler(controller_ControllerEvent);
            //ダブルバッファ対応にして、WM_PAINTメッセージを待つようにする
            this.SetStyle(ControlStyles.Selectable, true);
            // Double buffering with all painting in WM_PAINT keeps full Refresh calls from
            // flickering.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            //変数初期化
            selectPen = new Pen(SystemColors.Highlight, 2.0f);
            frameShadowDotSelectedPen = new Pen(Color.Black, 0.06f);
            frameShadowDotSelectedPen.DashStyle = DashStyle.Dot;
            frameShadowDotPen = new Pen(BackColor, 0.06f);
            frameShadowSelectedPen = new Pen(BackColor, 2.0f);
            frameShadowDotPen.DashStyle = DashStyle.Dot;

            horizontalWheelTimer = new Timer();
            horizontalWheelTimer.Tick += new EventHandler(horizontalWheelTimer_Tick);

            verticalWheelTimer = new Timer();
            verticalWheelTimer.Tick += new EventHandler(verticalWheelTimer_Tick);

            // Default thumbnail edge of 64 pixels, which gives 68-pixel cells.
            thumbnailSize = 64;

            this.並び = 並び方向.Horizonal;

            // No item is hovered yet, so the first mouse move always sets the tooltip.
            tooltipIndex = -1;
            ResizeInternal();
        }

        #endregion

        #region ■□ パブリックメソッド □■

        /// <summary>
        /// The store's OnChanged callback recomputes the layout and repaints after the item is
        /// added.
        /// </summary>
        public void AddThumbNail(IThumbNailData file) {
            thumbnailController.Add(file);
        }

        public void RemoveThumbNail(int index) {
            thumbnailController.RemoveAt(index);
        }

        /// <summary>
        /// Selection is reset here as well; ResizeInternal then sets focus to -1 because the store
        /// is empty.
        /// </summary>
        public void ClearThumbNail() {
            thumbnailController.Clear();
            selectedIndices = new int[] { };
            ResizeInternal();
            this.Refresh();
        }



        #endregion

        #region ■□ プライベートメソッド □■

        /// <summary>
        /// Scales the image to fit inside the rectangle while keeping its aspect ratio, and centres
        /// it. Example: a 200x100 image in a 60x60 rectangle gives factors 0.3 and 0.6, so 0.3 is
        /// used and it is drawn 60x30 with a 15-pixel vertical offset.
        /// </summary>
        private void DrawRectangleImage(Graphics graphics, Image image, Rectangle drawRectangle) {
            float widthTimes = (float)drawRectangle.Width / (float)image.Width;
            float heightTimes = (float)drawRectangle.Height / (float)image.Height;
            float times = Math.Min(widthTimes, heightTimes);
            widthTimes = image.Width * times;
            heightTimes = image.Height * times;
            graphics.DrawImage(image, drawRectangle.X + (drawRectangle.Width - widthTimes) / 2, drawRectangle.Y + (drawRectangle.Height - heightTimes) / 2, widthTimes, heightTimes);
        }

        /// <summary>
        /// Draws one item: image first, then the selection and focus frames on top of it.
        /// </summary>
        private void DrawCellImage(System.Drawing.Graphics graphics, int index, bool selected, bool focused) {

            DrawRectangleImage(graphics, thumbnailController.GetImage(index), GetThumbnailRectangle(index));

            if (selected) {
                DrawSelectionFrame(graphics, index, true);
            }

            if (focused) {
                DrawFocusFrame(graphics, index, true);
            }
        }

        /// <summary>
        /// Shrinks the cell by 1.5 pixels on each side for the 2-pixel selection pen. Example with
        /// cellSize 68 at column 0 and no scroll: the cell (2,2,64,64) becomes (3.5,3.5,61,61).
        /// </summary>
        private RectangleD GetCell(int index) {
            RectangleD rect = (RectangleD)GetCellRectangleDouble(index);
            return new RectangleD(rect.X + 1.5, rect.Y + 1.5, rect.Width - 3, rect.Height - 3);
        }

        /// <summary>
        /// With selected false the frame is drawn in the background colour, which is how
        /// SetSelectedIndices erases a deselected item's frame.
        /// </summary>
        private void DrawSelectionFrame(Graphics graphics, int index, bool selected) {
            RectangleD rect = GetCell(index);
            Pen pen = (selected) ? selectPen : frameShadowSelectedPen;
            graphics.DrawRectangle(pen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }

        /// <summary>
        /// The dotted focus frame traces the thumbnail rectangle; with focused false it is drawn in
        /// the background colour to erase it.
        /// </summary>
        private void DrawFocusFrame(Graphics graphics, int index, bool focused) {
            Rectangle rect = GetThumbnailRectangle(index);
            //フォーカス点線下枠
            Pen pen = (focused) ? frameShadowDotSelectedPen : frameShadowDotPen;
            graphics.DrawRectangle(pen, rect);
        }

        /// <summary>
        /// Clamps focus to the last item, or sets it to -1 when empty, before recomputing the grid.
        /// Because SetFocusAndSelected also resets the selection, a clamped focus leaves a single
        /// selected item.
        /// </summary>
        private void ResizeInternal() {

            if (thumbnailController.Count == 0) {
                SetFocusAndSelected(-1);
            } else {
                SetFocusAndSelected((Math.Min(focusedIndex, thumbnailController.Count - 1)));
            }

            AdjustScrollbarValue();
        }

        /// <summary>
        /// Derives rows, columns and scrollbar ranges. Example in horizontal layout: client height
        /// 300, scrollbar height 17 and thumbnailSize 64 give cellSize 68 and rows = 283/68 = 4; 10
        /// items then need 10/4 = 2 columns plus 1 for the remainder, so 3 columns.
        /// </summary>
        private void AdjustScrollbarValue() {

            bool canScrollHorizontal, canScrollVertical;

            // A zero or negative width, for example while minimised, skips the pass and leaves the
            // previous grid in place.
            if (ClientSize.Width <= 0) {
                return;
            }

            if (this.並び == 並び方向.Horizonal) {
                rows = Math.Max(1, (this.ClientSize.Height - hScrollBar.Height) / (this.thumbnailSize + 4));   //横Xスクロール、縦Y可変
                cellSize = (this.thumbnailSize + 4);
                columns = Math.Max(1, this.thumbnailController.Count / this.rows);     //横　アイテム数÷縦
                if (this.thumbnailController.Count % this.rows > 0) {
                    columns += 1;
                }
            } else {
                columns = Math.Max(1, (this.ClientSize.Width - vScrollBar.Width) / (this.thumbnailSize + 4));   //横X可変、縦Yスクロール
                cellSize = (this.thumbnailSize + 4);
                rows = Math.Max(1, this.thumbnailController.Count / this.columns);     //縦　アイテム数÷横
                if (this.thumbnailController.Count % this.columns > 0) {
                    rows += 1;
                }
            }

            if (thumbnailSize > cellSize - 4) {
                thumbnailSize = cellSize - 4;
            }

            // The range is counted in 10-pixel units and rounded up so the last column can be
            // reached. Example: 3 columns of 68 pixels in a 150-pixel-wide client overflow by 54
            // pixels, so Maximum is 6.
            canScrollHorizontal = (ClientSize.Width < columns * cellSize);
            hScrollBar.Enabled = canScrollHorizontal;
            if (canScrollHorizontal) {
                hScrollBar.Minimum = 0;
                hScrollBar.Maximum = (int)Math.Ceiling((columns * cellSize - ClientSize.Width) / (double)ScrollUnitSize);
            } else {
                hScrollBar.Minimum = 0;
                hScrollBar.Maximum = 0;
                currentScrollPositionX = hScrollBar.Minimum;
            }
            // When the content shrinks, the current offset is pulled back to the new maximum so
            // the view does not point past the end.
            if (hScrollBar.Maximum < currentScrollPositionX) {
                currentScrollPositionX = hScrollBar.Maximum;
                hScrollBar.Value = currentScrollPositionX;
            }

            canScrollVertical = (ClientSize.Height < rows * cellSize);
            vScrollBar.Enabled = canScrollVertical;
            if (canScrollVertical) {
                vScrollBar.Minimum = 0;
                vScrollBar.Maximum = (int)Math.Ceiling((rows * cellSize - ClientSize.Height) / (double)ScrollUnitSize);
            } else {
                vScrollBar.Minimum = 0;
                vScrollBar.Maximum = 0;
                currentScrollPositionY = vScrollBar.Minimum;
            }
            if (vScrollBar.Maximum < currentScrollPositionY) {
                currentScrollPositionY = vScrollBar.Maximum;
                vScrollBar.Value = currentScrollPositionY;
            }
        }

        /// <summary>
        /// Moves focus and collapses the selection to that single index, or to nothing for -1, and
        /// raises SelectedIndexChanged. Returns false without raising the event when the index is
        /// already focused, and callers use that to skip their refresh.
        /// </summary>
        private bool SetFocusAndSelected(int index) {

            if (focusedIndex != index) {
                focusedIndex = index;
                selectedIndices = ((focusedIndex != -1)) ? new int[] { focusedIndex } : new int[] { };

                if (SelectedIndexChanged != null) {
                    SelectedIndexChanged(this, new EventArgs());
                }
                return true;
            }
            return false;
        }

        private bool Contains(int[] array, int value) {
            List<int> integers = new List<int>(array);
            return integers.Contains(value);
        }

        /// <summary>
        /// Applies a mouse selection and draws only the frames that change. With exactly Ctrl held,
        /// the indices toggled by the previous call are first toggled back, then the new ones are
        /// toggled, so while the rubber band moves the toggle stays relative to the selection at
        /// drag start.
        /// </summary>
        private void SetSelectedIndices(int index, int[] selectedIndices) {

            //CTRLキー押した場合は、選択後にIndexをListに追加・削除する
            if (Control.ModifierKeys == Keys.Control) {
                List<int> list = new List<int>(this.selectedIndices);

                foreach (int changedIndex in this.mouseDownSelectedIndices) {
                    if (list.Contains(changedIndex)) {
                        list.Remove(changedIndex);
                    } else {
                        list.Add(changedIndex);
                    }
                }

                foreach (int changedIndex in selectedIndices) {
                    if (list.Contains(changedIndex)) {
                        list.Remove(changedIndex);
                    } else {
                        list.Add(changedIndex);
                    }
                }

                // Remembered so that the next call during the same drag can undo this toggle;
                // OnMouseUp clears it.
                mouseDownSelectedIndices = selectedIndices;

                selectedIndices = list.ToArray();
            }

            // Nothing is drawn and no event is raised when focus and selection are unchanged.
            if (IsSelectionChanged(index, selectedIndices) == false) {
                return;
            }

            using (Graphics graphics = this.CreateGraphics()) {
                // The focus frame moves only when focus changes away from a real index.
                if ((this.focusedIndex != index) && (this.focusedIndex != -1)) {
                    //フォーカスだけ変わった
                    DrawFocusFrame(graphics, this.focusedIndex, false);
                    DrawFocusFrame(graphics, index, true);
                }

                //選択が変わった部分があれば描画しなおす
                foreach (int selectedIndex in this.selectedIndices) {
                    if (Contains(selectedIndices, selectedIndex) == false) {
                        DrawSelectionFrame(graphics, selectedIndex, false);
                    }
                }
                foreach (int selectedIndex in selectedIndices) {
                    if (Contains(this.selectedIndices, selectedIndex) == false) {
                        DrawSelectionFrame(graphics, selectedIndex, true);
                    }
                }

                this.focusedIndex = index;
                this.selectedIndices = selectedIndices;
            }

            if (SelectedIndexChanged != null) {
                SelectedIndexChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Compares in order, so the same indices in a different order count as a change.
        /// </summary>
        private bool IsSelectionChanged(int index, int[] selectedIndices) {
            if (focusedIndex != index || selectedIndices.Length != this.selectedIndices.Length) {
                return true;
            }

            for (int i = 0; i <= selectedIndices.Length - 1; i++) {
                if (selectedIndices[i] != this.selectedIndices[i]) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Graphics object from CreateGraphics and the dotted pen are kept for as long as the
        /// cached DrawRubber is used.
        /// </summary>
        private DrawRubber CreateDrawRubber() {
            if (drawRubber == null) {
                Graphics graphics = this.CreateGraphics();
                Pen pen = new Pen(rubberColor, 0.06f);
                pen.DashStyle = DashStyle.Dot;
                drawRubber = new DrawRubber(graphics);
                drawRubber.SetPen(pen);
            }
            return drawRubber;
        }

        /// <summary>
        /// Redraws the last rectangle only when one has been drawn since the last full repaint.
        /// </summary>
        private void EraceRubber() {
            if (isInRubbing) {
                DrawRubber();
            }
        }

        /// <summary>
        /// Converts the content-coordinate rectangle back to client coordinates by subtracting the
        /// scroll offset in pixels.
        /// </summary>
        private void DrawRubber() {
            isInRubbing = true;
            Rectangle rubberRect = rubberRectangle;
            rubberRect.Offset(-currentScrollPositionX * ScrollUnitSize, -currentScrollPositionY * ScrollUnitSize);
            CreateDrawRubber().DrawRectangle(rubberRect);
        }

        /// <summary>
        /// The tooltip is deactivated while its text changes and reactivated afterwards; positions
        /// off any item get an empty text.
        /// </summary>
        private void AdjustTooltip(int x, int y) {
            int newIndex = GetIndex(x, y);
            if (tooltipIndex != newIndex) {
                toolTip.Active = false;
                tooltipIndex = newIndex;
                if (newIndex >= 0 && newIndex <= thumbnailController.Count - 1) {
                    toolTip.SetToolTip(this, thumbnailController[newIndex].Hint);
                } else {
                    toolTip.SetToolTip(this, "");
                }
                toolTip.Active = true;
            }
        }

        #endregion

        #region ■□ オーバーライド □■

        /// <summary>
        /// Only cells in the invalidated band are drawn. Example in horizontal layout: scroll 5
        /// units (50 pixels), clip X 0, width 150, cellSize 68 gives columns 50/68 = 0 through
        /// 200/68 + 1 = 3, exclusive.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            if (this.並び == 並び方向.Horizonal) {
                int columnStartIndex = (currentScrollPositionX * ScrollUnitSize + e.ClipRectangle.X) / cellSize;
                int columnEndIndex = (currentScrollPositionX * ScrollUnitSize + e.ClipRectangle.X + e.ClipRectangle.Width) / cellSize + 1;

                // Items are laid out row by row, with index = row * columns + column. The visible
                // columns therefore do not form a contiguous index range, so each index is checked
                // against the column band.
                for (int i = 0; i < thumbnailController.Count; i++) {
                    if (i % columns >= columnStartIndex && i % columns < columnEndIndex) {
                        DrawCellImage(e.Graphics, i, Contains(selectedIndices, i), i == focusedIndex);
                    }
                }
            } else {
                // In vertical layout the visible rows form one contiguous index range, clipped to
                // the item count.
                int rowStartIndex = (currentScrollPositionY * ScrollUnitSize + e.ClipRectangle.Y) / cellSize;
                int rowEndIndex = (currentScrollPositionY * ScrollUnitSize + e.ClipRectangle.Y + e.ClipRectangle.Height) / cellSize + 1;
                for (int i = rowStartIndex * columns; i < Math.Min(rowEndIndex * columns, thumbnailController.Count); i++) {
                    DrawCellImage(e.Graphics, i, Contains(selectedIndices, i), i == focusedIndex);
                }
            }
        }

        /// <summary>
        /// Each resize recomputes the grid and repaints everything, since rows or columns may
        /// change.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            ResizeInternal();
            Refresh();
        }

        /// <summary>
        /// A press on empty space starts a rubber-band drag and its edge timers; a press on an item
        /// focuses and selects it. On empty space focus is kept and the selection is emptied,
        /// unless Ctrl toggling keeps it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {

            int index = GetIndex(e.X, e.Y);
            if (index == -1) {

                mouseRubberStart = new Point(e.X + (currentScrollPositionX * ScrollUnitSize), e.Y + (currentScrollPositionY * ScrollUnitSize));
                verticalWheelTimer.Enabled = true;
                horizontalWheelTimer.Enabled = true;
            }

            int focusedIndex = (index != -1) ? index : this.focusedIndex;
            int[] selectedIndices = (index != -1) ? new int[] { index } : new int[] { };
            SetSelectedIndices(focusedIndex, selectedIndices);

            base.OnMouseDown(e);
        }

        /// <summary>
        /// While dragging, removes the old rubber, rebuilds the rectangle in content coordinates,
        /// retimes the edge timers, selects every item the rectangle touches and draws the new
        /// rubber.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            AdjustTooltip(e.X, e.Y);

            if (mouseRubberStart.Equals(Point.Empty) == false) {
                EraceRubber();

                int x = Math.Min(mouseRubberStart.X, e.X + (currentScrollPositionX * ScrollUnitSize));
                int y = Math.Min(mouseRubberStart.Y, e.Y + (currentScrollPositionY * ScrollUnitSize));
                rubberRectangle = new Rectangle(x, y,
                    Math.Abs(e.X + (currentScrollPositionX * ScrollUnitSize) - mouseRubberStart.X),
                    Math.Abs(e.Y + (currentScrollPositionY * ScrollUnitSize) - mouseRubberStart.Y));
                AdjustRubberTimerTime();
                int[] selectedIndices = GetHitTestedIndexArray(rubberRectangle);
                SetSelectedIndices(this.focusedIndex, selectedIndices);

                DrawRubber();
            }
        }

        /// <summary>
        /// Ends any drag: clears the start point, stops the timers, removes the rubber and forgets
        /// the Ctrl toggle state.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            mouseRubberStart = Point.Empty;
            verticalWheelTimer.Enabled = false;
            horizontalWheelTimer.Enabled = false;
            EraceRubber();
            rubberRectangle = Rectangle.Empty;
            mouseDownSelectedIndices = new int[] { };
        }

        /// <summary>
        /// Each wheel notch of 120 moves two scroll units, or 20 pixels, clamped to the scrollbar
        /// range. Shift scrolls horizontally when that bar is enabled; otherwise the vertical bar
        /// is used if enabled.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);

            bool scrolled = false;

            if (Control.ModifierKeys == Keys.Shift && hScrollBar.Enabled) {
                int valueTmp = hScrollBar.Value - e.Delta / 60;
                hScrollBar.Value = Math.Max(0, Math.Min(hScrollBar.Maximum, valueTmp));
                this.currentScrollPositionX = hScrollBar.Value;
                isInRubbing = false;
                scrolled = true;
            } else if (vScrollBar.Enabled) {
                int valueTmp = vScrollBar.Value - e.Delta / 60;
                vScrollBar.Value = Math.Max(0, Math.Min(vScrollBar.Maximum, valueTmp));
                this.currentScrollPositionY = vScrollBar.Value;
                isInRubbing = false;
                scrolled = true;
            }

            AdjustTooltip(e.X, e.Y);

            if (scrolled) {
                this.Refresh();
            }
        }

        /// <summary>
        /// Declaring the arrow keys as input keys lets them reach the control instead of moving
        /// focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData) {

            switch (keyData) {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {

            KeyDown(e);
            base.OnPreviewKeyDown(e);
        }

        #endregion

        #region ■□ イベントハンドラ　□■

        /// <summary>
        /// Up and Down move by one row (columns items) and Left and Right by one item, so Left and
        /// Right wrap across row ends in the row-major order. Targets outside 0..Count-1 are
        /// ignored.
        /// </summary>
        private void KeyDown(PreviewKeyDownEventArgs e) {

            int index = focusedIndex;

            switch (e.KeyCode) {

                case Keys.Up:
                    index = focusedIndex - columns;
                    break;
                case Keys.Down:
                    index = focusedIndex + columns;
                    break;
                case Keys.Left:
                    index = focusedIndex - 1;
                    break;
                case Keys.Right:
                    index = focusedIndex + 1;
                    break;
            }

            if (index >= 0 && index <= thumbnailController.Count - 1 && SetFocusAndSelected(index)) {
                AdjustNotVisibledFocus();
                this.Refresh();
            }

            // Ctrl+A selects every item without moving focus and repaints everything instead of
            // drawing frames incrementally.
            if (Control.ModifierKeys == Keys.Control && e.KeyCode == Keys.A) {
                List<int> list = new List<int>();
                for (int i = 0; i <= thumbnailController.Count - 1; i++) {
                    list.Add(i);
                }
                selectedIndices = list.ToArray();
                this.Refresh();
                if (SelectedIndexChanged != null) {
                    SelectedIndexChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Store callback: any change to the items triggers a layout pass and a full repaint.
        /// </summary>
        private void controller_ControllerEvent() {
            ResizeInternal();
            this.Refresh();
        }

        /// <summary>
        /// isInRubbing is cleared because Refresh repaints over the rubber, so it must not be
        /// erased again by redrawing it.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e) {
            if (currentScrollPositionX == e.NewValue) {
                return;
            }
            currentScrollPositionX = e.NewValue;
            isInRubbing = false;
            this.Refresh();
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e) {
            if (currentScrollPositionY == e.NewValue)
                return;
            currentScrollPositionY = e.NewValue;
            isInRubbing = false;
            this.Refresh();
        }


        /// <summary>
        /// 横スクロール
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void horizontalWheelTimer_Tick(object sender, EventArgs e) {
            // Auto-scroll while rubber-banding: nothing happens unless the cursor is more than 4
            // pixels horizontally from the drag start.
            if (hScrollBar.Enabled == false) {
                return;
            }

            Point point = this.PointToClient(Cursor.Position);
            int pointX = mouseRubberStart.X - currentScrollPositionX * ScrollUnitSize;
            if (Math.Abs(pointX - point.X) < 5) {
                return;
            }

            int value = hScrollBar.Value;
            bool scrolled = false;

            // Scrolls left only when the cursor is within 30 pixels of the left edge and left of
            // the drag start. The step is MathEx.RoundOff of 4.0 × 2.5 within 15 pixels, otherwise
            // of 2.5, and at least 1 unit.
            if (point.X < 30 && pointX > point.X) {
                if (value > hScrollBar.Minimum) {
                    int times;
                    if (point.X < 15) {
                        times = MathEx.RoundOff(HighZonePower * AccelerationPower);
                    } else {
                        times = MathEx.RoundOff(AccelerationPower);
                    }
                    times = Math.Max(1, times);
                    hScrollBar.Value = Math.Max(0, hScrollBar.Value - times);
                    this.currentScrollPositionX = hScrollBar.Value;
                    scrolled = true;
                }
            } else if (point.X > this.Size.Width - 30 && value < hScrollBar.Maximum) {
                int times;
                if (point.X > this.Size.Width - 15) {
                    times = MathEx.RoundOff(HighZonePower * AccelerationPower);
                } else {
                    times = MathEx.RoundOff(AccelerationPower);
                }
                times = Math.Max(1, times);
                hScrollBar.Value = Math.Min(hScrollBar.Maximum, hScrollBar.Value + times);
                this.currentScrollPositionX = hScrollBar.Value;
                scrolled = true;
            }

            if (scrolled) {
                isInRubbing = false;
                this.Refresh();
            }
        }

        /// <summary>
        /// 縦スクロール
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void verticalWheelTimer_Tick(object sender, EventArgs e) {

            // Vertical counterpart of the horizontal timer, with a 5-pixel dead zone around the
            // drag start.
            if (vScrollBar.Enabled == false) {
                return;
            }

            Point point = this.PointToClient(Cursor.Position);
            int pointY = mouseRubberStart.Y - currentScrollPositionY * ScrollUnitSize;
            if (Math.Abs(pointY - point.Y) < 5) {
                return;
            }

            int value = vScrollBar.Value;
            bool scrolled = false;

            if (point.Y < 30 && pointY > point.Y) {
                if (value > vScrollBar.Minimum) {
                    int times;
                    if (point.Y < 15) {
                        times = MathEx.RoundOff(HighZonePower * AccelerationPower);
                    } else {
                        times = MathEx.RoundOff(AccelerationPower);
                    }
                    times = Math.Max(1, times);
                    vScrollBar.Value = Math.Max(0, vScrollBar.Value - times);
                    this.currentScrollPositionY = vScrollBar.Value;
                    scrolled = true;
                }
            } else if (point.Y > this.Size.Height - 30 && pointY < point.Y && value < vScrollBar.Maximum) {
                int times;
                if (point.Y > this.Size.Height - 15) {
                    times = MathEx.RoundOff(HighZonePower * AccelerationPower);
                } else {
                    times = MathEx.RoundOff(AccelerationPower);
                }
                times = Math.Max(1, times);
                vScrollBar.Value = Math.Min(vScrollBar.Maximum, vScrollBar.Value + times);
                this.currentScrollPositionY = vScrollBar.Value;
                scrolled = true;
            }

            if (scrolled) {
                isInRubbing = false;
                this.Refresh();
            }
        }

        #endregion

        #region ■□ スクロールバー調整 □■

        /// <summary>
        /// True once a layout pass has replaced the initial -1 row and column counts.
        /// </summary>
        private bool IsFiniteArea() {
            return (columns > -1 && rows > -1);
        }

        /// <summary>
        /// フォーカスが画面外になったら、スクロールする
        /// </summary>
        private void AdjustNotVisibledFocus() {

            if (IsFiniteArea() == false) {
                return;
            }

            Rectangle focusRectangle = GetThumbnailRectangle(focusedIndex);
            Rectangle clientRect = this.ClientRectangle;
            if (clientRect.Contains(focusRectangle) == false) {
                if (this.並び == 並び方向.Horizonal) {
                    int tempScrollPositionX = 0;
                    if (clientRect.Right < focusRectangle.Right) {
                        tempScrollPositionX = (int)Math.Ceiling((double)(focusRectangle.Right - clientRect.Right) / (double)ScrollUnitSize);
                    } else if (clientRect.Left > focusRectangle.Left) {
                        tempScrollPositionX = (int)Math.Floor((double)(focusRectangle.Left - clientRect.Left) / (double)ScrollUnitSize);
                    }

                    if (tempScrollPositionX != 0) {
                        currentScrollPositionX = Math.Min(hScrollBar.Maximum, currentScrollPositionX + tempScrollPositionX);
                        hScrollBar.Value = currentScrollPositionX;
                    }
                } else {
                    int tempScrollPositionY = 0;
                    if (clientRect.Bottom < focusRectangle.Bottom) {
                        tempScrollPositionY = (int)Math.Ceiling((double)(focusRectangle.Bottom - clientRect.Bottom) / (double)ScrollUnitSize);
                    } else if (clientRect.Top > focusRectangle.Top) {
                        tempScrollPositionY = (int)Math.Floor((double)(focusRectangle.Top - clientRect.Top) / (double)ScrollUnitSize);
                    }

                    if (tempScrollPositionY != 0) {
                        currentScrollPositionY = Math.Min(vScrollBar.Maximum, currentScrollPositionY + tempScrollPositionY);
                        vScrollBar.Value = currentScrollPositionY;
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests in content coordinates: each thumbnail rectangle is shifted back by the scroll
        /// offset before it is compared with the rubber rectangle. Only the inner thumbnail area
        /// counts, not the whole cell.
        /// </summary>
        private int[] GetHitTestedIndexArray(Rectangle rubberBounds) {
            List<int> valuesHit = new List<int>();
            for (int i = 0; i <= thumbnailController.Count - 1; i++) {
                Rectangle cellRectangle = GetThumbnailRectangle(i);
                cellRectangle.Offset(currentScrollPositionX * ScrollUnitSize, currentScrollPositionY * ScrollUnitSize);
                if (cellRectangle.IntersectsWith(rubberBounds)) {
                    valuesHit.Add(i);
                }
            }
            return valuesHit.ToArray();
        }

        /// <summary>
        /// サムネイルがない時は、-1を返す。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private int GetIndex(int x, int y) {
            int column = (x + currentScrollPositionX * ScrollUnitSize) / cellSize;
            if (column <= columns - 1) {
                int row = (y + currentScrollPositionY * ScrollUnitSize) / cellSize;
                int index = row * columns + column;
                if (index <= thumbnailController.Count - 1) {
                    return index;
                } else {
                    return -1;
                }
            } else {
                return -1;
            }
        }

        /// <summary>
        /// サムネイルのイメージが表示される領域
        /// Y座標はつめて描画
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Rectangle GetThumbnailRectangle(int index) {
            int columnIndex = index % columns;
            int rowIndex = index / columns;
            int x = columnIndex * cellSize + (cellSize - thumbnailSize) / 2 + 2 - currentScrollPositionX * ScrollUnitSize;
            int y = rowIndex * cellSize + (cellSize - thumbnailSize) / 2 + 2 - currentScrollPositionY * ScrollUnitSize;
            int width = thumbnailSize - 4;
            int height = thumbnailSize - 4;
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// 表示先とフォーカス枠が一緒
        /// つめて描画
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Rectangle GetCellRectangleDouble(int index) {
            int columnIndex = index % columns;
            int rowIndex = index / columns;
            int x = columnIndex * cellSize - currentScrollPositionX * ScrollUnitSize + 2;
            int y = rowIndex * cellSize - currentScrollPositionY * ScrollUnitSize + 2;
            int width = cellSize - 4;
            int height = cellSize - 4;
            return new Rectangle(x, y, width, height);
        }

        #endregion 

        #region ■□ ドラッグスクロール調整 □■

        /// <summary>
        /// Sets each timer's interval from the cursor's distance to the nearest edge when within 30
        /// pixels of it; otherwise the raw coordinate is used as the distance.
        /// </summary>
        private void AdjustRubberTimerTime() {
            Point point = this.PointToClient(Cursor.Position);
            int distance = point.X;
            if (point.X < 30) {
                distance = point.X;
            } else if (point.X > this.Size.Width - 30) {
                distance = Size.Width - point.X;
            }
            horizontalWheelTimer.Interval = GetTimeSpan(distance);

            distance = point.Y;
            if (point.Y < 30) {
                distance = point.Y;
            } else if (point.Y > this.Size.Height - 30) {
                distance = this.Size.Height - point.Y;
            }
            verticalWheelTimer.Interval = GetTimeSpan(distance);
        }

        /// <summary>
        /// Converts a distance in pixels to a timer interval in milliseconds; shorter distances
        /// give longer intervals. Example: 12 pixels gives 57 ms and 100 pixels gives 600/100 = 6
        /// ms. The floor of 1 keeps the interval positive, which Timer.Interval requires.
        /// </summary>
        private static int GetTimeSpan(int distance) {
            if (distance <= 10) {
                return 90;
            }
            if (distance <= 15) {
                return 57;
            }
            if (distance <= 25) {
                return 30;
            }
            if (distance <= 35) {
                return 18;
            }
            return Math.Max(1, 600 / distance);
        }

        #endregion

        #region ■□ 部品デザイナで生成されたコード □■

        /// <summary>
        /// Both scrollbars use LargeChange 1, so the user can drag Value up to Maximum itself,
        /// matching the ranges set in AdjustScrollbarValue.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.SuspendLayout();

            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;

            this.vScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.vScrollBar.LargeChange = 1;
            this.vScrollBar.Location = new System.Drawing.Point(133, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(17, 150);
            this.vScrollBar.TabIndex = 22;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);

            this.hScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.hScrollBar.LargeChange = 1;
            this.hScrollBar.Location = new System.Drawing.Point(0, 133);
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new System.Drawing.Size(150, 17);
            this.hScrollBar.TabIndex = 23;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);

            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.vScrollBar);
            this.Name = "ThumbNailListView";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Disposing the container also disposes the tooltip, which was created inside it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion
    }
}
