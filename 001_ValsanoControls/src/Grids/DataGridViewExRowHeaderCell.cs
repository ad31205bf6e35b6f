/*
 * Row header cell for DataGridViewEx that draws its own single-line header text, shows a 1-based
 * row number when the header has no value, and lets the user drag selected rows to a new position.
 * Dragging is wired lazily. The first mouse move over a header hooks the grid's MouseDownHandler.
 * A press on a selected row's header while the split cursor shows calls DragingStart, which hooks
 * the grid's move, up and leave events and prepares a timer that scrolls the grid near its top or
 * bottom edge. During the drag an insertion line is drawn on the grid, and its on/off state and
 * position are kept in fields so it can be erased by drawing it again. On release DragingEnd
 * unhooks and clears that state, then DoRowMove moves the rows between cancelable moving and moved
 * notifications on the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// DataGridViewExで使用される行ヘッダセルです。
    /// </summary>
    public class DataGridViewExRowHeaderCell : DataGridViewRowHeaderCell
    {
        /// <summary>
        /// フリースペースの指定
        /// </summary>
        internal enum DataGridViewFreeDimension
        {
            /// <summary>
            /// 高さ幅指定なし
            /// </summary>
            Both,
            /// <summary>
            /// 高さ指定あり
            /// </summary>
            Height,
            /// <summary>
            /// 幅指定あり
            /// </summary>
            Width
        }
        #region フィールド
        /// <summary>
        /// Estimated error icon size in pixels and its margin, used only by GetPreferredSize so
        /// that a header measured with cell errors shown is never smaller than an icon plus margin.
        /// </summary>
        private const int ErrorIconsWidthEstimation = 12;
        private const int ErrorIconsHeightEstimation = 11;
        private const int ErrorIconsMargin = 8;
        /// <summary>
        /// Scrolls the grid one row per tick during a row drag; it is enabled only by
        /// OnGridMouseMove, disabled in DragingEnd, and its interval is reset by SetTimerInterval.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// True once this cell has subscribed to the grid's MouseDownHandler, so OnMouseMove
        /// subscribes only once and OnDataGridViewChanged knows whether to unsubscribe.
        /// </summary>
        private bool isSetColumnHeaderPosition;
        /// <summary>
        /// Grid captured when subscribing; kept because DataGridView is already null when
        /// OnDataGridViewChanged has to unsubscribe and end a drag.
        /// </summary>
        private DataGridViewEx dataGridView = null;
        /// <summary>
        /// Cursor shown over a selected row's header; OnPreGridMouseDown starts a drag only while
        /// the grid cursor is this same object, which makes it the sign that the pointer is over a
        /// selected header.
        /// </summary>
        private Cursor cursor = Cursors.HSplit;
        /// <summary>
        /// ドラッグ中か否かを取得、設定
        /// </summary>
        protected bool rowMoving = false;
        /// <summary>
        /// Whether an insertion line is currently on screen and the grid y it was drawn at;
        /// ReDrawRubber draws again at that y to erase it, so both are reset when the drag ends.
        /// </summary>
        private bool drawRubber = false;
        private int drawRubberY = 0;
        /// <summary>
        /// Grid point where the drag started; the scroll timer stays off until the pointer has
        /// moved more than 3 pixels vertically from it.
        /// </summary>
        private Point mouseTrapPoint;
        /// <summary>
        /// Index of the row whose header started the drag; releasing back on that row moves
        /// nothing.
        /// </summary>
        private int startMovingRow;
        /// <summary>
        /// Backing field of 値がないときに数値表示; true by default, so empty headers show row numbers.
        /// </summary>
        private bool isWithValues = true;
        /// <summary>
        /// Last y handled by OnGridMouseMove. It starts at -1 so the first move always draws, and
        /// moves that change only x skip the redraw.
        /// </summary>
        private int beforeGridMouseMoveY = -1;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataGridViewExRowHeaderCell()
            : base()
        {
            // The timer is created disabled, and 200 ms is only a starting value; SetTimerInterval
            // replaces it as soon as a drag starts.
            this.timer = new Timer();
            this.timer.Interval = 200;
            this.timer.Tick += new EventHandler(this.OnTimerTick);

            this.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }
        #endregion

        #region メソッド
        #region Paint風メソッド
        /// <summary>
        /// ペイント処理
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
            // Records whether the caller asked for the content foreground before those flags are
            // cleared below, because the text is drawn here only in that case.
            bool paintContent = (paintParts & DataGridViewPaintParts.ContentForeground)
                == DataGridViewPaintParts.ContentForeground;

            //内容は自分で描くのでContentBackgroundとContentForegroundは消しておく。
            paintParts &= ~(DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);

            // The base cell paints background, border, selection and error icon, but no text,
            // because both content parts were removed from paintParts.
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

            // Text is drawn only for a non-empty string; any other formatted value leaves the
            // header with just what the base painted.
            string formattedString = formattedValue as string;
            if (!String.IsNullOrEmpty(formattedString))
            {
                if (paintContent)
                {
                    // BorderWidths puts the left and top widths in X and Y and the right and
                    // bottom widths in Width and Height, so Right and Bottom are the total
                    // horizontal and vertical border. For example, borders of 1 on a 40x22 cell
                    // give a 38x20 area starting at (1,1).
                    Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
                    Rectangle valBounds = cellBounds;
                    valBounds.Offset(borderWidths.X, borderWidths.Y);
                    valBounds.Width -= borderWidths.Right;
                    valBounds.Height -= borderWidths.Bottom;
                    // Padding shrinks the text area further: it shifts the area by the left and
                    // top padding and cuts the width and height by the padding on both sides.
                    if (cellStyle.Padding != Padding.Empty)
                    {
                        Padding p = cellStyle.Padding;
                        valBounds.Offset(p.Left, cellStyle.Padding.Top);
                        valBounds.Width = valBounds.Width - cellStyle.Padding.Horizontal;
                        valBounds.Height = valBounds.Height - cellStyle.Padding.Vertical;
                    }

                    //セルスタイルの配置と折り返し設定からTextFormatFlagsを取得する
                    TextFormatFlags flags =
                        DataGridViewEx.ComputeTextFormatFlagsForCellStyleAlignment(
                            cellStyle.Alignment,
                            cellStyle.WrapMode);

                    //文字列の折り返しを禁止、末尾を…にする
                    flags |= TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;

                    //文字列を描画する
                    TextRenderer.DrawText(
                        graphics,
                        formattedString,
                        cellStyle.Font,
                        valBounds,
                        cellStyle.ForeColor,
                        flags);
                }
            }
        }
        #endregion
        /// <summary>
        /// データグリッドビューの時のコンテンツの矩形サイズを取得します
        /// </summary>
        /// <param name="graphics">対象Graphics</param>
        /// <param name="cellStyle">セルの DataGridViewCellStyle</param>
        /// <param name="rowIndex">対象行Index</param>
        /// <returns>コンテンツの矩形サイズ</returns>
        protected override Rectangle GetContentBounds(
            Graphics graphics,
            DataGridViewCellStyle cellStyle,
            int rowIndex)
        {
            // With no grid, or with a negative row index (a shared or header row), there is no
            // content area.
            if (this.DataGridView == null || rowIndex < 0)
            {
                return Rectangle.Empty;
            }
            else
            {
                // The content area is the whole displayed rectangle of the row header (column -1),
                // clipped to its visible part because cutOverflow is true.
                Rectangle contentBounds = this.DataGridView.GetCellDisplayRectangle(
                    -1 /*indicates the row header*/,
                    rowIndex,
                    true);
                return contentBounds;
            }
        }

        /// <summary>
        /// コンテンツの大きさを取得する
        /// </summary>
        /// <param name="graphics">対象Graphics</param>
        /// <param name="cellStyle">セルの DataGridViewCellStyle</param>
        /// <param name="rowIndex">対象行Index</param>
        /// <param name="constraintSize">対象行セルの境界線定数</param>
        /// <returns>コンテンツの大きさ</returns>
        protected override Size GetPreferredSize(
            Graphics graphics,
            DataGridViewCellStyle cellStyle,
            int rowIndex,
            Size constraintSize)
        {
            //フォーマットされた値を取得(nullなら空白にして通る)
            string s = this.GetFormattedValue(
                Value,
                rowIndex,
                ref cellStyle,
                null,
                null,
                DataGridViewDataErrorContexts.Formatting
                | DataGridViewDataErrorContexts.PreferredSize) as string;

            // An empty or null formatted value is measured as a single space, so an empty header
            // still gets the height of one text line.
            if (String.IsNullOrEmpty(s))
            {
                s = " ";
            }

            //枠と余白のサイズを取得する
            Rectangle borderWidths = this.GetBorderRectangle();
            // horizontalMargin adds the left and right border widths and the padding on both
            // sides; verticalMargin does the same with the top and bottom.
            int horizontalMargin = borderWidths.Left + borderWidths.Width
                + cellStyle.Padding.Horizontal;
            int verticalMargin = borderWidths.Top + borderWidths.Height
                + cellStyle.Padding.Vertical;

            //あり得ない引数が来たら例外投げる
            DataGridViewExRowHeaderCell.DataGridViewFreeDimension dataGridViewFreeDimension
                = DataGridViewExRowHeaderCell.GetFreeDimension(
                constraintSize);

            //セルスタイルの配置と折り返し設定からTextFormatFlagsを取得する
            //※指定した文字列の描画サイズを取得する。
            TextFormatFlags flags =
                DataGridViewEx.ComputeTextFormatFlagsForCellStyleAlignment(
                    cellStyle.Alignment,
                    cellStyle.WrapMode);
            // Text is measured with the alignment and wrap flags that Paint starts from, although
            // Paint then forces a single line.
            Size preferredSize =
                DataGridViewCell.MeasureTextSize(graphics, s, cellStyle.Font, flags);

            //サイズ調整
            if (dataGridViewFreeDimension != DataGridViewExRowHeaderCell.DataGridViewFreeDimension.Height)
            {
                // Width grows unless the constraint gave a width. For example, text 30 wide with a
                // margin of 4 gives 34; with cell errors shown the minimum is 4 + 12 + 8 = 24, so
                // 34 stays.
                preferredSize.Width += horizontalMargin;
                if (this.DataGridView.ShowCellErrors)
                {
                    preferredSize.Width = Math.Max(
                        preferredSize.Width,
                        horizontalMargin
                        + DataGridViewExRowHeaderCell.ErrorIconsWidthEstimation
                        + DataGridViewExRowHeaderCell.ErrorIconsMargin);
                }
            }
            if (dataGridViewFreeDimension != DataGridViewExRowHeaderCell.DataGridViewFreeDimension.Width)
            {
                // Height grows unless the constraint gave a height: text height plus 2 for the top
                // border (1 when wrapping), 1 more, and the vertical margin. For example, 12 + 2 +
                // 1 + 4 = 19, which becomes at least 4 + 11 + 8 = 23 when cell errors are shown.
                int topBorder = (cellStyle.WrapMode
                    == DataGridViewTriState.True ? 1 : 2);
                preferredSize.Height += topBorder + 1 + verticalMargin;
                if (this.DataGridView.ShowCellErrors)
                {
                    preferredSize.Height = Math.Max(
                        preferredSize.Height,
                        verticalMargin
                        + DataGridViewExRowHeaderCell.ErrorIconsHeightEstimation
                        + DataGridViewExRowHeaderCell.ErrorIconsMargin);
                }
            }
            // Two extra pixels are added to the width in every case, even when a width was given.
            preferredSize.Width += 2;
            return preferredSize;
        }
        /// <summary>
        /// Maps a constraint to the dimension to measure freely: (0,0) gives Both, (0,h) gives
        /// Width and (w,0) gives Height. A negative value, or both values nonzero, throws
        /// ArgumentException, which GetPreferredSize lets propagate.
        /// </summary>
        internal static DataGridViewExRowHeaderCell.DataGridViewFreeDimension GetFreeDimension(Size constraintSize)
        {
            if ((constraintSize.Width < 0) || (constraintSize.Height < 0))
            {
                throw new ArgumentException("InvalidArgument");
            }
            if (constraintSize.Width == 0)
            {
                if (constraintSize.Height == 0)
                {
                    return DataGridViewExRowHeaderCell.DataGridViewFreeDimension.Both;
                }
                return DataGridViewExRowHeaderCell.DataGridViewFreeDimension.Width;
            }
            if (constraintSize.Height != 0)
            {
                throw new ArgumentException("InvalidArgument");
            }
            return DataGridViewExRowHeaderCell.DataGridViewFreeDimension.Height;
        }
        internal Rectangle GetBorderRectangle()
        {
            if (this.DataGridView != null)
            {
                DataGridViewAdvancedBorderStyle srcStyle = new DataGridViewAdvancedBorderStyle();
                // A default style is passed as the placeholder and all four flags are false, so
                // the result is the grid's cell border style as adjusted for a cell outside the
                // first displayed row and column with no single border added.
                DataGridViewAdvancedBorderStyle style = this.AdjustCellBorderStyle(
                    this.DataGridView.AdvancedCellBorderStyle,
                    srcStyle,
                    false,
                    false,
                    false,
                    false);
                return BorderWidths(style);
            }
            // Without a grid there are no borders, so the margins come from padding only.
            return Rectangle.Empty;
        }
        /// <summary>
        /// 値がない時に連番を表示するかのフラグを取得、設定する
        /// </summary>
        public bool 値がないときに数値表示
        {
            get
            { return this.isWithValues; }
            set
            { this.isWithValues = value; }
        }
        /// <summary>
        /// セルの値を取得する
        /// </summary>
        /// <param name="rowIndex">対象行Index</param>
        /// <returns>セルの値</returns>
        protected override object GetValue(int rowIndex)
        {
            // A header value set on the row wins; only null, or a value whose text is empty, falls
            // through to numbering.
            object value = base.GetValue(rowIndex);

            if (value != null && value.ToString() != "")
                return value;

            // A negative index, a cell without a grid, or an index past the row count gives an
            // empty string instead of a number.
            if (rowIndex < 0
                || this.DataGridView == null
                || rowIndex >= this.DataGridView.Rows.Count)
            {
                return "";
            }

            DataGridViewRow row = this.DataGridView.Rows[rowIndex];
            // The new-row placeholder never gets a number.
            if (row.IsNewRow)
                return "";

            if (値がないときに数値表示)
            {
                // Numbers are 1-based and follow the row's current position, so the row at index 4
                // shows 5 and its number changes when rows move.
                return (rowIndex + 1).ToString();
            }
            else
            {
                return "";
            }
        }
        #endregion
        #region イベント

        #region RowHeaderCellのオーバーライド//Grid01
        /// <summary>
        /// マウスがセルから出たときの処理
        /// </summary>
        /// <param name="rowIndex"></param>
        protected override void OnMouseLeave(int rowIndex)
        {
            // Leaving a header always resets the grid cursor, so the cursor test in
            // OnPreGridMouseDown fails until the pointer is over a selected header again.
            this.DataGridView.Cursor = Cursors.Default;
            base.OnMouseLeave(rowIndex);
        }
        /// <summary>
        /// マウス移動
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            // Nothing is hooked or changed while a drag is running or when the grid does not allow
            // row moving.
            if (this.rowMoving) return; //移動中なら何もしない
            if (!this.DataGridViewEx.AllowUserToRowMove) return; //移動できないなら何もしない

            if (!this.isSetColumnHeaderPosition)
            {
                // Every header cell that has seen the mouse subscribes its own handler once; each
                // handler then checks that the press hit its own row.
                this.DataGridViewEx.MouseDownHandler += new MouseEventHandler(OnPreGridMouseDown);
                dataGridView = this.DataGridViewEx;
                this.isSetColumnHeaderPosition = true;
            }

            base.OnMouseMove(e);

            DataGridViewRow row = this.GetRow();
            // Showing the split cursor only over selected rows is what lets a later press on that
            // header start a drag.
            if (row.Selected) this.DataGridView.Cursor = this.cursor;
        }
        /// <summary>
        /// 対象の行のヘッダを表現したDataGridViewを変更した場合の処理
        /// </summary>
        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            // When the cell leaves its grid, the stored grid is used to unsubscribe and to end any
            // running drag. Removing a newly created delegate works because delegates to the same
            // method on the same object compare equal.
            if (this.DataGridView == null)
            {
                if (this.isSetColumnHeaderPosition)
                {
                    this.dataGridView.MouseDownHandler -= new MouseEventHandler(OnPreGridMouseDown);
                    this.isSetColumnHeaderPosition = false;
                }
                this.DragingEnd(this.dataGridView);
            }
        }
        #endregion
        #region 各種ドラッグ時の処理
        /// <summary>
        /// 対象の行を取得する
        /// </summary>
        /// <returns>対象の行</returns>
        protected DataGridViewRow GetRow()
        {
            // Uses this cell's RowIndex, so the cell must belong to a grid and to an unshared row.
            return this.DataGridView.Rows[this.RowIndex];
        }
        /// <summary>
        /// DataGridViewExのダウンキャスト変換を取得する
        /// </summary>
        protected DataGridViewEx DataGridViewEx
        {
            get
            {
                // Null when the owning grid is a plain DataGridView or there is no grid.
                return this.DataGridView as DataGridViewEx;
            }
        }

        /// <summary>
        /// ドラッグ開始時の動作
        /// </summary>
        /// <param name="x">対象ヘッダのマウスが押された位置（X座標）</param>
        /// <param name="y">対象ヘッダのマウスが押された位置（Y座標）</param>
        protected virtual void DragingStart(int x, int y)
        {
            // rowMoving is set first so that OnMouseMove ignores header moves during the drag.
            this.rowMoving = true;
            // A pending edit is committed before any row can be removed and reinserted.
            if (this.DataGridViewEx.IsCurrentCellDirty)
            {
                this.DataGridViewEx.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
            this.DataGridViewEx.RowMoving = true;
            // The handlers attached here drive the rest of the drag. SetTimerInterval sets the
            // first scroll speed from the current pointer position.
            this.DataGridViewEx.MouseMoveHandler += this.OnGridMouseMove;
            this.DataGridView.MouseUp += this.OnGridMouseUp;
            this.DataGridView.MouseLeave += this.OnGridMouseLeave;
            this.SetTimerInterval();
            this.mouseTrapPoint = new Point(x, y);
        }
        /// <summary>
        /// ドラッグ終了時の動作
        /// </summary>
        /// <param name="dataGridViewEx">対象DataGridViewEx</param>
        protected virtual void DragingEnd(DataGridViewEx dataGridViewEx)
        {
            // Returns at once when no drag is running, so repeated calls from mouse up, mouse
            // leave and detach do nothing.
            if (!rowMoving)
                return;

            this.timer.Enabled = false;
            dataGridViewEx.MouseMoveHandler -= this.OnGridMouseMove;
            dataGridViewEx.MouseUp -= this.OnGridMouseUp;
            dataGridViewEx.Cursor = Cursors.Default;
            // The visible line is erased by drawing it again before its state is cleared; clearing
            // first would leave the line on screen.
            this.ReDrawRubber();
            this.drawRubber = false;
            this.drawRubberY = 0;

            dataGridViewEx.RowMoving = false;
            this.rowMoving = false;
        }
        #endregion
        #region マウスイベント
        /// <summary>
        /// マウスダウン（行移動が許可されている場合に移動開始のためのハンドラ登録への分岐）
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected virtual void OnPreGridMouseDown(object sender, MouseEventArgs e)
        {
            // Only a left press on a grid that allows row moving is considered.
            if (this.DataGridView == null
                || e.Button != MouseButtons.Left
                || !this.DataGridViewEx.AllowUserToRowMove)
            {
                return;
            }

            DataGridView.HitTestInfo hit = this.DataGridView.HitTest(e.X, e.Y);
            // A drag starts only when the press hits a row header on this cell's row, that row is
            // already selected, and the split cursor is showing.
            if (hit.Type == DataGridViewHitTestType.RowHeader)
            {
                //対象の行が選択されていたら行の移動を開始する。
                var row = GetRow();
                if (row.Index == hit.RowIndex && row.Selected && this.DataGridView.Cursor == this.cursor)
                {
                    // The starting row is kept for the drop check in OnGridMouseUp.
                    this.DragingStart(e.X, e.Y);
                    this.startMovingRow = row.Index;
                }
            }
        }
        /// <summary>
        /// マウス移動（行移動開始後のイベント登録によるハンドラなのでドラッグ・ドロップ以外では呼ばれない）
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected virtual void OnGridMouseMove(object sender, MouseEventArgs e)
        {
            if (this.rowMoving)
            {
                // Auto-scroll begins only after the pointer has moved more than 3 pixels up or
                // down from the press point, so small jitter near a grid edge does not scroll.
                if (!this.timer.Enabled &&
                    Math.Abs(this.mouseTrapPoint.Y - e.Y) > 3)
                {
                    this.timer.Enabled = true;
                }

                if (this.beforeGridMouseMoveY != e.Y)
                {
                    // The old line is erased by drawing at its stored y, then a line is drawn at
                    // the new y. drawRubber becomes false when no insertion row is found, so
                    // nothing is erased next time, and the timer interval follows the new distance
                    // to an edge.
                    this.ReDrawRubber(); //古いものを削除して新しいものを引く
                    this.drawRubber = this.DrawMoveRowRubber(e.Y);
                    this.drawRubberY = e.Y;
                    SetTimerInterval();
                    this.beforeGridMouseMoveY = e.Y;
                }
            }
        }
        /// <summary>
        /// マウスアップ（ドロップしたとき）
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected virtual void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            if (!rowMoving)
                return;

            // Only a left release completes the drop; releasing another button leaves the drag
            // running.
            if (e.Button != MouseButtons.Left)
                return;

            // The drag is ended, and the line erased and handlers detached, before any row
            // changes.
            this.DragingEnd(this.DataGridViewEx);

            // The drop row uses the same nearest-row rule as the line, and the hit test at x=5
            // finds the row under the release. A release outside the rows (rowNear -1) or on the
            // starting row moves nothing.
            int rowNear = GetNearRowTop(e.Y);
            DataGridView.HitTestInfo hit = this.DataGridView.HitTest(5, e.Y);

            if (rowNear < 0 || startMovingRow == hit.RowIndex) return;

            List<DataGridViewRow> moveRows = new List<DataGridViewRow>();
            // All selected rows move, not only the one whose header started the drag; the new row
            // and rows with a negative index are left out.
            foreach (DataGridViewRow dRow in this.DataGridViewEx.SelectedRows)
            {
                if (dRow.Index >= 0 && !dRow.IsNewRow)
                {
                    moveRows.Add(dRow);
                }
            }
            // Sorting by index lets DoRowMove insert rows from top to bottom and keep their
            // relative order.
            DataGridViewExRowHeaderCell.RowIndexComparer r = new RowIndexComparer();
            moveRows.Sort(r);
            DoRowMove(rowNear, moveRows);
        }
        #endregion
        #region タイマー
        private void SetTimerInterval()
        {
            // Sets the scroll speed. pos is the distance below the column headers when that is
            // under 30, the distance above the grid bottom when within 30 of it, and otherwise the
            // raw client y.
            Point p = this.DataGridViewEx.PointToClient(Control.MousePosition);

            int colHeaderBottom = this.DataGridViewEx.ColumnHeadersHeight;
            int pos = p.Y;
            if (p.Y - colHeaderBottom < 30)
            {
                pos = p.Y - colHeaderBottom;
            }
            else if (p.Y > this.DataGridViewEx.Size.Height - 30)
            {
                pos = this.DataGridViewEx.Size.Height - p.Y;
            }
            // For example, a pointer 5 pixels below the headers gives pos 5 and 90 ms; a y of 200
            // away from the edges gives 600 / 200 = 3 ms, although the tick only scrolls near an
            // edge.
            this.timer.Interval = GetScrollInterval(pos);
        }
        /// <summary>
        /// ドロップ時のイベント
        /// </summary>
        /// <param name="iTargetRow">移動先の行Index</param>
        /// <param name="moveRows">移動する行</param>
        public virtual void DoRowMove(int iTargetRow, List<DataGridViewRow> moveRows)
        {
            // An index equal to or past the row count means dropping after the last row; target
            // stays null and the rows are appended.
            DataGridViewRow target = null;
            if (iTargetRow < this.DataGridView.Rows.Count)
            {
                target = this.DataGridView.Rows[iTargetRow];
            }
            var dx = this.DataGridViewEx;
            //自分の上下で選択した行は、移動対象外とする。
            //上に調査
            List<DataGridViewRow> notTargetRows = new List<DataGridViewRow>();
            // Selected rows directly above the target, and below it when the target itself is
            // selected, form one block with the target and are left out of the move. For example,
            // with rows 2, 3 and 4 selected and target 3, rows 2 and 4 are removed, and row 3 is
            // then skipped as the target, so no row moves.
            if (target != null)
            {
                if (target.Index > 0)
                {
                    DataGridViewRow cRow = dx.Rows[target.Index - 1];
                    while (cRow.Selected)
                    {
                        notTargetRows.Add(cRow);
                        if (cRow.Index == 0)
                        {
                            break;
                        }
                        cRow = dx.Rows[cRow.Index - 1];
                    }
                }
                //下に調査
                if (target.Selected && target.Index < dx.Rows.Count - 1)
                {
                    DataGridViewRow cRow = dx.Rows[target.Index + 1];
                    while (cRow.Selected)
                    {
                        notTargetRows.Add(cRow);
                        if (cRow.Index >= dx.Rows.Count - 1)
                        {
                            break;
                        }
                        cRow = dx.Rows[cRow.Index + 1];
                    }
                }
            }

            // Iterating backwards keeps the remaining indexes valid while items are removed.
            for (int i = moveRows.Count - 1; i >= 0; i--)
            {
                if (notTargetRows.Contains(moveRows[i]))
                {
                    moveRows.RemoveAt(i);
                }
            }
            if (moveRows.Count <= 0)
            {
                return;
            }

            // The notifications receive an array copy of the rows.
            DataGridViewRow[] moveRowsReadonly = new DataGridViewRow[moveRows.Count];
            for (int i = 0; i < moveRowsReadonly.Length; i++)
            {
                moveRowsReadonly[i] = moveRows[i];
            }

            //移動前通知
            DataGridViewExRowsChangedCancelEventArgs e =
                new DataGridViewExRowsChangedCancelEventArgs(
                    target,
                    moveRowsReadonly);

            // Handlers of the moving notification can cancel before any row changes.
            dx.OnUserRowMoving(e);
            if (e.Cancel)
            {
                return;
            }

            for (int i = 0; i < moveRows.Count; i++)
            {
                DataGridViewRow r = moveRows[i];
                // Each row is removed and then inserted at the target's index as it is after the
                // removal, so it lands just above the target. For example, moving rows 1 and 5
                // before row 3 leaves row 1 at index 2, row 5 at 3 and the target at 4.
                if (target == null || target.Index != r.Index)
                {
                    //移動
                    int movedRowIndex = -1;
                    dx.Rows.Remove(r);
                    if (target == null)
                    {
                        movedRowIndex = dx.Rows.Add(r);
                    }
                    else
                    {
                        movedRowIndex = target.Index;
                        dx.Rows.Insert(target.Index, r);
                    }
                    if (i == 0)
                    {
                        // The first moved row gets the current cell, and every moved row is
                        // selected again at its new index.
                        dx.CurrentCell = dx.Rows[movedRowIndex].Cells[0];
                    }
                    dx.Rows[movedRowIndex].Selected = true;
                }
            }

            //移動後通知
            DataGridViewExRowsChangedEventArgs ae =
                   new DataGridViewExRowsChangedEventArgs(moveRowsReadonly);
            // The moved notification carries the same rows as the moving one, including a row
            // skipped because it was the target.
            dx.OnUserRowMoved(ae);
        }
        /// <summary>
        /// クラス固有のドラッグ・ドロップ中のマウス侵入禁止領域を排除するためのチェック
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected virtual void OnGridMouseLeave(object sender, EventArgs e)
        {
            // Leaving the grid ends the drag without moving any row.
            this.DragingEnd(this.DataGridViewEx);
        }
        #endregion
        #region ゴムバンド
        /// <summary>
        /// 移動用のゴムバンドものようなものを描く
        /// </summary>
        /// <param name="y">Y座標</param>
        /// <returns>ゴムバンドの描画に成功したらtrue</returns>
        /// <remarks>クラス内のみ</remarks>
        protected bool DrawMoveRowRubber(int y)
        {
            // Returns false when there is no grid or no row near y, so the caller records that no
            // line is on screen.
            if (this.DataGridView == null) return false;
            int rowIndex = GetNearRowTop(y);
            if (rowIndex < 0) return false;
            Point linePoint1;
            Point linePoint2;
            // Within the visible rows the line runs along the top of the insertion row; one past
            // the last visible row it runs along the bottom of the previous row.
            if (rowIndex <= this.DataGridView.Rows.GetLastRow(DataGridViewElementStates.Visible))
            {
                Rectangle r = GetRowDispRectangle(rowIndex);
                DataGridViewRow row = this.DataGridView.Rows[rowIndex];
                // The line starts at the right edge of the row header and ends at the row's right
                // edge.
                linePoint1 = new Point(r.X + row.HeaderCell.Size.Width, r.Y);
                linePoint2 = new Point(r.X + r.Width, r.Y);
            }
            else
            {
                Rectangle r = GetRowDispRectangle(rowIndex - 1);
                DataGridViewRow row = this.DataGridView.Rows[rowIndex - 1];
                linePoint1 = new Point(r.X + row.HeaderCell.Size.Width, r.Y + r.Height);
                linePoint2 = new Point(r.X + r.Width, r.Y + r.Height);
            }
            Graphics g = this.DataGridView.CreateGraphics();
            Valsano.Drawing.GDI.DrawRubber rubber = new Valsano.Drawing.GDI.DrawRubber(g);
            rubber.SetPen(System.Drawing.Pens.Aqua);
            // Five horizontal lines make a band 5 pixels thick centered on the row edge, and four
            // 21-pixel vertical lines make a marker at its left end.
            rubber.DrawLine(linePoint1, linePoint2);
            rubber.DrawLine(new Point(linePoint1.X, linePoint1.Y + 1), new Point(linePoint2.X, linePoint2.Y + 1));
            rubber.DrawLine(new Point(linePoint1.X, linePoint1.Y - 1), new Point(linePoint2.X, linePoint2.Y - 1));
            rubber.DrawLine(new Point(linePoint1.X, linePoint1.Y + 2), new Point(linePoint2.X, linePoint2.Y + 2));
            rubber.DrawLine(new Point(linePoint1.X, linePoint1.Y - 2), new Point(linePoint2.X, linePoint2.Y - 2));
            rubber.DrawLine(new Point(linePoint1.X, linePoint1.Y - 10), new Point(linePoint1.X, linePoint1.Y + 10));
            rubber.DrawLine(new Point(linePoint1.X + 1, linePoint1.Y - 10), new Point(linePoint1.X + 1, linePoint1.Y + 10));
            rubber.DrawLine(new Point(linePoint1.X + 2, linePoint1.Y - 10), new Point(linePoint1.X + 2, linePoint1.Y + 10));
            rubber.DrawLine(new Point(linePoint1.X + 3, linePoint1.Y - 10), new Point(linePoint1.X + 3, linePoint1.Y + 10));
            // The helper and the Graphics created for this draw are disposed each time.
            rubber.Dispose();
            g.Dispose();
            return true;
        }
        /// <summary>
        /// 指定位置に近い行を取得する
        /// </summary>
        /// <param name="y">Y座標</param>
        /// <returns>計算して取得した行Index</returns>
        protected virtual int GetNearRowTop(int y)
        {
            // The hit test at x=5 looks at the row header column, so the result depends only on y.
            DataGridView.HitTestInfo hit = this.DataGridView.HitTest(5, y);
            if (hit.Type == DataGridViewHitTestType.Cell
                || hit.Type == DataGridViewHitTestType.RowHeader
                || hit.Type == DataGridViewHitTestType.TopLeftHeader
                || hit.Type == DataGridViewHitTestType.ColumnHeader)
            {
                // Column header and top-left hits have a row index of -1, so the first displayed
                // row is used instead.
                int firstRow = this.DataGridView.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
                int rIndex = Math.Max(hit.RowIndex, firstRow);
                DataGridViewRow row = this.DataGridView.Rows[rIndex];
                // The new row is returned as it is, so rows can be dropped just before it.
                if (row.IsNewRow)
                    return rIndex;

                Rectangle r = this.GetRowDispRectangle(rIndex);
                // The upper half of a row returns that row and the lower half returns the next
                // visible row. For example, a row at y 100 with height 20 returns itself for y 105
                // and the next row for y 115.
                if (r.Y + (r.Height / 2) >= y)
                {
                    return rIndex;
                }
                else
                {
                    if (rIndex < this.DataGridView.Rows.GetLastRow(DataGridViewElementStates.Visible))
                    {
                        rIndex = this.DataGridView.Rows.GetNextRow(rIndex, DataGridViewElementStates.Visible);
                    }
                    else
                    {
                        // Past the last visible row the index becomes one more than that row,
                        // which DrawMoveRowRubber and DoRowMove treat as after it.
                        rIndex++;
                    }
                    return rIndex;
                }
            }
            return -1;
        }
        #endregion
        #region Timerによるスクロールイベント
        /// <summary>
        /// スクロールイベントのハンドラ（ドラッグ＆ドロップでバーが上または下にあるときに呼ばれる）
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // Ticks do nothing without a DataGridViewEx or when its vertical scroll bar is hidden.
            if (this.DataGridViewEx == null
                || !this.DataGridViewEx.VertScrollBar.Visible)
            {
                return;
            }

            Point p = this.DataGridViewEx.PointToClient(Control.MousePosition);
            int scrollValue = this.DataGridViewEx.VertScrollBar.Value;

            int colHeaderBottom = this.DataGridViewEx.ColumnHeadersHeight;
            // Within 30 pixels below the column headers the grid scrolls up one visible row per
            // tick until the bar reaches its minimum; within 30 pixels of the bottom it scrolls
            // down until the maximum. The line is erased before scrolling and drawn again at the
            // same client y after Refresh, because the rows under it have changed.
            if (p.Y - colHeaderBottom < 30)
            {	//■■■判定１■■■
                if (scrollValue > this.DataGridViewEx.VertScrollBar.Minimum)
                {
                    this.ReDrawRubber();
                    this.DataGridViewEx.FirstDisplayedScrollingRowIndex =
                        this.DataGridViewEx.Rows.GetPreviousRow(
                          this.DataGridViewEx.FirstDisplayedScrollingRowIndex,
                          DataGridViewElementStates.Visible);
                    this.DataGridViewEx.Refresh();
                    this.ReDrawRubber();
                }
            }
            else if (p.Y > this.DataGridViewEx.Size.Height - 30)
            {//■■■判定２■■■
                if (scrollValue < this.DataGridViewEx.VertScrollBar.Maximum)
                {
                    this.ReDrawRubber();
                    this.DataGridViewEx.FirstDisplayedScrollingRowIndex =
                        this.DataGridViewEx.Rows.GetNextRow(
                          this.DataGridViewEx.FirstDisplayedScrollingRowIndex,
                          DataGridViewElementStates.Visible);
                    this.DataGridViewEx.Refresh();
                    this.ReDrawRubber();
                }
            }
        }
        /// <summary>
        /// ゴムバンドを補正を加えて描く
        /// </summary>
        protected void ReDrawRubber()
        {
            // Draws at the stored y only while a line is on screen; this second draw is what
            // erases it for DragingEnd, the mouse move handler and the timer.
            if (this.drawRubber) this.DrawMoveRowRubber(this.drawRubberY);
        }
        /// <summary>
        /// タイマーの間隔を取得する
        /// </summary>
        /// <param name="y">Y座標</param>
        /// <returns>タイマー時間（ミリ秒）</returns>
        private static int GetScrollInterval(int y)
        {
            // Closer to an edge gives a longer interval: a distance up to 10, including negative
            // values, gives 90 ms, up to 15 gives 57, 25 gives 30, 35 gives 18, and beyond that
            // 600 / y, e.g. 60 gives 10, with 1 as the floor.
            if (y <= 10) return 90;
            if (y <= 15) return 57;
            if (y <= 25) return 30;
            if (y <= 35) return 18;
            return Math.Max(1, 600 / y);
        }
        #endregion

        #endregion
        /// <summary>
        /// 指定行の矩形を取得。（非表示構造に対応）
        /// </summary>
        /// <param name="iTargetRow"></param>
        /// <returns></returns>
        protected Rectangle GetRowDispRectangle(int iTargetRow)
        {
            // A displayed row uses the grid's own rectangle; any other row is extrapolated from
            // the nearest displayed row.
            DataGridViewRow row = this.DataGridView.Rows[iTargetRow];
            Rectangle rectangle;
            if (row.Displayed)
            {
                rectangle =
                    this.DataGridView.GetRowDisplayRectangle(iTargetRow, true);
            }
            else
            {
                int displayedFirstRow = this.DataGridView.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
                int displayedLastRow = this.DataGridView.Rows.GetLastRow(DataGridViewElementStates.Displayed);
                // Above the displayed area, the heights of visible rows from the one before the
                // first displayed row down to the target are subtracted. For example, first
                // displayed row 10 at y 50 and target 8, with rows 9 and 8 each 20 high, give y
                // 10.
                if (displayedFirstRow > iTargetRow)
                {
                    rectangle = this.DataGridView.GetRowDisplayRectangle(displayedFirstRow, true);
                    for (int seekRow = this.DataGridView.Rows.GetPreviousRow(displayedFirstRow, DataGridViewElementStates.Visible);
                        seekRow >= 0 && seekRow >= iTargetRow;
                        seekRow = this.DataGridView.Rows.GetPreviousRow(seekRow, DataGridViewElementStates.Visible))
                    {
                        DataGridViewRow r = this.DataGridView.Rows[seekRow];
                        rectangle.Y -= r.Height;
                    }
                }
                else if (displayedLastRow < iTargetRow)
                {
                    // Below it, the heights from the last displayed row up to the row before the
                    // target are added. Only Y moves; width and height stay those of the displayed
                    // row.
                    rectangle = this.DataGridView.GetRowDisplayRectangle(displayedLastRow, true);
                    for (int seekRow = displayedLastRow;
                        seekRow >= 0 && seekRow < iTargetRow;
                        seekRow = this.DataGridView.Rows.GetNextRow(seekRow, DataGridViewElementStates.Visible))
                    {
                        DataGridViewRow r = this.DataGridView.Rows[seekRow];
                        rectangle.Y += r.Height;
                    }
                }
                else
                {
                    // Reached when the row is neither displayed nor outside the displayed range,
                    // such as a hidden row between displayed rows.
                    rectangle = Rectangle.Empty; //ありえない事態です。
                }
            }
            return rectangle;
        }
        /// <summary>
        /// 選択行のソートの比較を定義するクラスです。
        /// </summary>
        private class RowIndexComparer : IComparer<System.Windows.Forms.DataGridViewRow>
        {
            /// <summary>
            /// 比較関数
            /// </summary>
            /// <param name="x">行１</param>
            /// <param name="y">行２</param>
            /// <returns>
            /// 行１のほうが上はマイナス、
            /// 行２のほうが上はプラス、
            /// それ以外（行１と行２が同じ）はゼロ
            /// </returns>
            public int Compare(System.Windows.Forms.DataGridViewRow x, System.Windows.Forms.DataGridViewRow y)
            {
                // Null rows sort before all others and two nulls are equal; otherwise rows sort by
                // current index, ascending.
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                else
                {
                    if (y == null) { return 1; }
                    return x.Index.CompareTo(y.Index);
                }
            }
        }
    }
}
