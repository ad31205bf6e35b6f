/*
 * Draws the tree column's cell: a plus, minus or leaf icon indented by the row's level, with the
 * cell text pushed right past it. It also handles the mouse for that cell. Pressing and releasing
 * on the icon toggles the row. Pressing on the text area of an eligible row and dragging more than
 * 2 pixels sideways starts a level move: a reversible guide line follows the nearest indent, and
 * the next click applies MoveLevelUp or MoveLevelDown. Copying as text prefixes one space per
 * level, and a paste that adds rows reads the leading spaces back as the level. The column class
 * makes this cell its template.
 */
using System;
using System.Windows.Forms;
using Valsano.Utils.Drawing;
using System.Drawing;

namespace Valsano.Controls.Grids
{
    public class DataTreeGridViewTreeCell : DataGridViewTextBoxCell, DataGridViewEx.IDataGridViewExCell
    {
        private const int tt = 1;

        /// <summary>
        /// Shared by every cell and loaded once, by resource name from the executing assembly, in
        /// the static constructor.
        /// </summary>
        public static Image plusIcon = null;
        public static Image minusIcon = null;
        public static Image noneIcon = null;

        /// <summary>
        /// Also the indent unit: each level shifts the icon right by one icon width.
        /// </summary>
        public static Size iconSize = new Size(16, 16);
        /// <summary>
        /// An optional per-cell image drawn one pixel to the right of the tree icon; when set it
        /// widens the preferred size and the left padding by the icon width plus one.
        /// </summary>
        public Image ExtraIconImage { get; set; }

        /// <summary>
        /// Static, so changing it affects the layout of every tree cell.
        /// </summary>
        public static int IconTextMargin = 3;// アイコンとテキストの間のスペース

        static DataTreeGridViewTreeCell()
        {
            //アイコン作成
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            plusIcon = ImageUtility.GetBitmap(myAssembly, "TreePlus.bmp");
            minusIcon = ImageUtility.GetBitmap(myAssembly, "TreeMinus.bmp");
            noneIcon = ImageUtility.GetBitmap(myAssembly, "TreeNone.bmp");
        }

        /// <summary>
        /// Static switch for all tree cells: when set, a null value copies as an empty cell with
        /// its separators.
        /// </summary>
        public static bool WithoutNullClipboardContent = true;
        protected override object GetClipboardContent(int rowIndex,
            bool firstCell, bool lastCell, bool inFirstRow,
            bool inLastRow, string format)
        {
            // A null value copies as an empty cell rather than the base text, keeping the delimiters.
            if (Value == null && WithoutNullClipboardContent)
            {
                // Adds the table and row tags that the cell's position calls for; a single copied
                // cell gives <TABLE><TR><TD></TD></TR></TABLE>.
                if (string.Equals(format, DataFormats.Html, StringComparison.OrdinalIgnoreCase))
                {
                    return (firstCell ? (inFirstRow ? "<TABLE><TR>" : "<TR>") : "") + "<TD></TD>"
                        + (lastCell ? (inLastRow ? "</TR></TABLE>" : "</TR>") : "");
                }
                string delimiter = string.Equals(format, DataFormats.CommaSeparatedValue,
                    StringComparison.OrdinalIgnoreCase) ? "," : "\t";
                // The last cell of a row ends with a line break, except in the last row, where it
                // ends with nothing; other cells end with a comma for CSV and a tab otherwise.
                return lastCell ? (inLastRow ? "" : "\r\n") : delimiter;
            }
            object value = base.GetClipboardContent(rowIndex,
                firstCell, lastCell, inFirstRow, inLastRow, format);

            // Only plain and Unicode text get indentation; CSV, HTML and other formats keep the
            // base content.
            if (string.Equals(format, DataFormats.Text,
                    StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(format, DataFormats.UnicodeText,
                    StringComparison.OrdinalIgnoreCase))
            {
                string ret = value.ToString();
                DataTreeGridViewNodeRow row = GetTreeRow();
                // One leading space per level, so "abc" at level 2 copies as two spaces then
                // "abc"; OnPasteFromClipboard counts these spaces back into a level.
                for (int i = 0; i < row.Level; i++)
                {
                    ret = " " + ret;
                }
                return ret;
            }
            return value;
        }

        //幅を再計算
        protected override Size GetPreferredSize(Graphics graphics,
            DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            Size baseSize = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
            DataTreeGridViewNodeRow row = GetTreeRow();

            Rectangle iconBounds = GetIconBounds(row.Level);

            // The width grows by everything left of the text. At level 2 with 16-pixel icons that
            // is 32 + 16 + 3 = 51 pixels more than the base width, plus 17 more when
            // ExtraIconImage is set.
            Size ret = new Size(baseSize.Width + iconBounds.X + iconBounds.Width + IconTextMargin,
                baseSize.Height);

            if (ExtraIconImage != null)
            {
                ret.Width += (iconSize.Width + 1);
            }

            return ret;
        }

        protected override void Paint(Graphics graphics, System.Drawing.Rectangle clipBounds,
            System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            DataTreeGridViewNodeRow row = GetTreeRow();
            //DataTreeGridViewが継承されていたらノードアイコン表示
            if (row != null && !IsInEditMode && !row.IsNewRow)
            {
                Rectangle iconBounds = GetIconBounds(row.Level);
                //文字設定する場所を少しずらす設定
                //余白設定
                Padding padding = new Padding(cellStyle.Padding.Left, cellStyle.Padding.Top,
                    cellStyle.Padding.Right, cellStyle.Padding.Bottom);
                // The left padding is replaced, not added to, so the style's own left padding is
                // dropped for tree rows.
                padding.Left = iconBounds.X + iconBounds.Width + IconTextMargin;

                Rectangle extraIconBounds = Rectangle.Empty;
                if (ExtraIconImage != null)
                {
                    padding.Left += (iconSize.Width + 1);
                    extraIconBounds = new Rectangle(iconBounds.Right + 1, iconBounds.Top, iconSize.Width, iconSize.Height);
                    extraIconBounds.X += cellBounds.X;
                    extraIconBounds.Y += cellBounds.Y;
                }

                // Assigned to the style object passed in for this paint, so base.Paint lays the
                // text out after the icons.
                cellStyle.Padding = padding;
                //ここで値を表示位置をずらす
                iconBounds.X += cellBounds.X;
                iconBounds.Y += cellBounds.Y;
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
                    errorText, cellStyle, advancedBorderStyle, paintParts);

                // The clip is saved and narrowed so an icon in a partly scrolled cell cannot paint
                // outside the cell; it is restored at the end.
                Region regionBack = graphics.Clip;
                graphics.SetClip(Rectangle.Intersect(iconBounds, cellBounds));
                //アイコン表示
                if (row.Nodes.Count > 0)
                {
                    // Minus when expanded, plus when collapsed, and the none icon for a row with
                    // no children.
                    if (row.IsExpanded)
                    { graphics.DrawImage(minusIcon, iconBounds); }
                    else
                    { graphics.DrawImage(plusIcon, iconBounds); }
                }
                else //子がいないときはフォルダアイコンを出す
                {
                    graphics.DrawImage(noneIcon, iconBounds);
                }
                if (ExtraIconImage != null)
                {
                    // The extra icon gets its own clip against the cell before drawing.
                    graphics.SetClip(RectangleF.Intersect(extraIconBounds, cellBounds));
                    graphics.DrawImage(ExtraIconImage, extraIconBounds);
                }
                graphics.Clip = regionBack;
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
                    errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }

        /// <summary>
        /// A click ends a level-move drag. The target level comes from e.X minus the offset
        /// recorded at mouse down, so the icon's left edge goes where it was grabbed. If the level
        /// is unchanged, the click falls through to the toggle and base handling.
        /// </summary>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (IsInEditMode || e.Button != MouseButtons.Left)
            {
                base.OnMouseClick(e);
                return;
            }

            DataTreeGridViewNodeRow node = GetTreeRow();

            if (doMoveLevel)
            {
                ResetMoveLevelIndicate();

                // Example with 16-pixel icons: pressing at X = 40 on a level-1 row (icon at 16)
                // records 24. Releasing at X = 10 gives -14, which is nearest to level 0's indent
                // at 0, so the row moves up one level.
                int nowLevel = GetMoveToLevel(e.X - moveBeforeMouseX);
                int oldLevel = node.Level;
                if (oldLevel != nowLevel)
                {
                    //レベル変更
                    int columnIndex = ColumnIndex;
                    DataTreeGridViewNodeRow newNode;
                    if (oldLevel > nowLevel)
                    {
                        newNode = node.MoveLevelUp(oldLevel - nowLevel);
                    }
                    else
                    {
                        newNode = node.MoveLevelDown(nowLevel - oldLevel);
                    }
                    // Expanding the new parent chain keeps the moved row visible; the current cell
                    // then follows it to the same column.
                    if (newNode.Parent != null) newNode.ForceExpand();
                    //無理やり選択
                    DataGridView.CurrentCell = newNode.Cells[columnIndex];
                    //処理
                    DataTreeGridView dgv = DataGridView as DataTreeGridView;
                    dgv.OnUserRowLevelChanged(new DataTreeGridViewRowsChangedEventArgs(new DataTreeGridViewNodeRow[] { newNode }));
                    return;
                }
            }
            if (doToggle)
            {
                // Only a press that armed doToggle on the icon, followed by a release still on the
                // icon of a row with children, toggles; anything else disarms it and lets base
                // handling run.
                if (node != null && node.Nodes.Count > 0 && isNodeIconMouseDown(e.X, e.Y))
                {
                    //アイコンをクリックしていたら
                    //表示状態を切り替え
                    node.Toggle();
                    return; // 他に処理はしない
                }
                else
                { doToggle = false; }
            }
            base.OnMouseClick(e);

        }

        protected override void OnMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            // A double click abandons any level move in progress and erases its guide line.
            if (doMoveLevel)
            {
                ResetMoveLevelIndicate();
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            // Leaving the cell cancels a pending drag start or toggle, and it also ends an active
            // level move without applying it.
            doReadyMoveLevel = false;

            if (doToggle)
            {
                doToggle = false;
                return;
            }

            if (doMoveLevel)
            {
                ResetMoveLevelIndicate();
                return;
            }

            DataGridView.Cursor = Cursors.Default;
            return;
        }


        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            //ドラッグ以外はなし
            if (IsInEditMode ||
                GetTreeRow().IsNewRow ||
                e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            DataTreeGridView dgv = DataGridView as DataTreeGridView;

            bool ignoreMouseDown = false;
            //左クリック & まだドラッグしていない & ノード付きならだけ
            if (isNodeIconMouseDown(e.X, e.Y))
            {
                // ノードのアイコン部分が押された
                doToggle = true;
                ignoreMouseDown = true;
            }
            else if (dgv.AllowUserToLevelMove && IsMoveLevelReadyMouseDown && isNodeAreaMouseDown(e.X, e.Y))
            {
                //レベル移動可能スタンバイ OK?
                doReadyMoveLevel = true;
                Rectangle bounds = GetIconBounds(GetTreeRow().Level);
                //後での比較用にマウスとアイコンの左端のXの差を記録する
                moveBeforeMouseX = e.X - bounds.X;
                moveLevelStartPoint = new Point(e.X, e.Y);

                ignoreMouseDown = true;
            }
            else
            {
                //指定ノードはカーソルを標準にもどす
                DataGridView.Cursor = Cursors.Default;
            }

            if(!ignoreMouseDown)
            {
                base.OnMouseDown(e);
            }

        }

        private bool IsMoveLevelReadyMouseDown
        {
            get
            {
                int minLevel = 0;
                DataTreeGridView dgv = DataGridView as DataTreeGridView;

                if (dgv != null)
                { minLevel = dgv.UserChangeMinLevel; }
                DataTreeGridViewNodeRow thisRow = GetTreeRow();
                int thisLevel = thisRow.Level;
                // The first grid row and rows above the grid's minimum level cannot move. The row
                // directly above in the grid's row list, which may be a hidden one, caps the
                // target at its level plus one.
                if (thisRow.Index == 0 || thisLevel < minLevel)
                { return false; }
                DataTreeGridViewNodeRow prevRow = DataGridView.Rows[thisRow.Index - 1] as DataTreeGridViewNodeRow;
                int prevLevel = prevRow.Level + 1;
                // There must be some level deeper than the minimum to move to: with a minimum of 1
                // and a level-0 row above, the cap is 1 and the drag is refused.
                return (prevLevel > minLevel);
            }
        }

        // 現在のレベル変更準備完了
        private bool doReadyMoveLevel = false;
        // 現在のレベル変更中
        private bool doMoveLevel = false;
        // 移動する前のマウス位置
        private Point moveLevelStartPoint;
        // 前回記録
        private bool doChangedBeforeMouseX = false;
        /// <summary>
        /// Drag state runs in order: doReadyMoveLevel after the press, doMoveLevel once the mouse
        /// has moved far enough, and doChangedBeforeMouseX while a guide line is on screen at
        /// changedBeforeMouseX.
        /// </summary>
        private int changedBeforeMouseX = 0;
        // 移動する前の(ready)マウスとアイコンの左端までのXの差
        private int moveBeforeMouseX = 0;
        /// <summary>
        /// Armed by a press on the node icon and consumed by the following click.
        /// </summary>
        private bool doToggle = false;

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            DataTreeGridView dgv = DataGridView as DataTreeGridView;

            // Level moves need the grid's AllowUserToLevelMove; without it only the default
            // handling runs.
            if (IsInEditMode || dgv.AllowUserToLevelMove == false ||
                GetTreeRow().IsNewRow)
            {
                base.OnMouseMove(e);
                return;
            }

            if (doReadyMoveLevel)
            {
                // 少し動いたら本番レベル変更開始
                int markerMode = Math.Abs(moveLevelStartPoint.X - e.X);
                // Only horizontal travel counts, and more than 2 pixels is needed, so a slightly
                // shaky click still counts as a click and not a drag.
                if (markerMode > 2)
                {
                    doMoveLevel = true;
                    doReadyMoveLevel = false;
                }
            }

            if (doMoveLevel)
            {
                // The reversible line is drawn again at its old spot to erase it before it is
                // drawn at the new one.
                if (doChangedBeforeMouseX)
                {
                    DrawMoveLevelIndicate(changedBeforeMouseX - moveBeforeMouseX);
                }
                DrawMoveLevelIndicate(e.X - moveBeforeMouseX);
                doChangedBeforeMouseX = true;

                //記録
                changedBeforeMouseX = e.X;

                return;
            }

            base.OnMouseMove(e);

            // The cursor shows what a press would do: the default arrow over the icon, and a
            // sizing arrow over a draggable text area.
            if (isNodeIconMouseDown(e.X, e.Y))
            {
                //アイコンの上なので標準カーソルセット
                DataGridView.Cursor = Cursors.Default;
                return;
            }

            if (isNodeAreaMouseDown(e.X, e.Y) && IsMoveLevelReadyMouseDown)
            {
                //指定ノードならカーソルを変える
                DataGridView.Cursor = Cursors.SizeWE;
                return;
            }

            //指定ノードはカーソルを標準にもどす
            DataGridView.Cursor = Cursors.Default;
        }

        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            // Only the ready state is cleared; an active drag stays on until the click that
            // follows, which applies it.
            doReadyMoveLevel = false;
            base.OnMouseUp(e);
        }

        ///// <summary>
        ///// 移動遷移終了
        ///// </summary>
        private void ResetMoveLevelIndicate()
        {
            // The last guide line is erased only if one was drawn, then all drag tracking is
            // reset.
            if (doChangedBeforeMouseX)
            {
                DrawMoveLevelIndicate(changedBeforeMouseX - moveBeforeMouseX);
            }
            doChangedBeforeMouseX = false;
            changedBeforeMouseX = 0;
            doMoveLevel = false;
        }

        /// <summary>
        /// 指定位置に後に戻すための反転線を描く
        /// </summary>
        /// <param name="x"></param>
        private void DrawMoveLevelIndicate(int x)
        {
            // The line is snapped to the chosen level's indent, not to the raw mouse X.
            int level = GetMoveToLevel(x);
            Rectangle tagIconBounds = GetIconBounds(level);

            Rectangle cellDisplayRect = DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, false);
            // DrawReversibleLine works in screen coordinates, so the full-height vertical line is
            // converted from grid coordinates. Drawing it twice at the same X erases it.
            Point p = DataGridView.PointToScreen(new Point(tagIconBounds.X + cellDisplayRect.X, 0));
            Point p2 = DataGridView.PointToScreen(new Point(tagIconBounds.X + cellDisplayRect.X, DataGridView.Height));
            ControlPaint.DrawReversibleLine(p, p2, Color.Black);
        }
        /// <summary>
        /// レベル位置修正
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private int GetMoveToLevel(int x)
        {
            // Chooses the indent nearest to x among the minimum level through one past the level
            // of the grid row above. The current level's distance is the starting best, and only a
            // strictly closer indent replaces it.
            int minLevel = 0;
            DataTreeGridView dgv = DataGridView as DataTreeGridView;

            if (dgv != null)
            { minLevel = dgv.UserChangeMinLevel; }
            DataTreeGridViewNodeRow thisRow = GetTreeRow();
            int thisLevel = thisRow.Level;
            //移動できない状態なら今のレベルを返す
            if (thisRow.Index == 0 || thisLevel < minLevel)
            {
                // Rows that cannot change level keep their current level.
                return thisLevel;
            }
            DataTreeGridViewNodeRow prevRow = DataGridView.Rows[thisRow.Index - 1] as DataTreeGridViewNodeRow;

            int oldLength, maxLength;
            oldLength = maxLength = Math.Abs(GetIconBounds(thisLevel).X - x);

            //無理やり選択肢を作る 厳密にはTreeつくらないでインスタンスを作るべき。でもコストにあわない
            for (int i = minLevel; i <= prevRow.Level + 1; i++)
            {
                //指定先インデントの x 位置を記録 (ここで本来なら直接アイコンの位置を求めるべきだが
                //ややこしいのでこっちで仮実装)
                int indentX = (GetIconBounds(i)).X;

                //最も近いインデントを選択
                int currentLength = Math.Abs(indentX - x);

                // Example with 16-pixel indents: current level 2 (X = 32) and x = 20 start with a
                // distance of 12. Level 0 is 20 away and loses, level 1 is 4 away and wins, and
                // the final level is 1.
                if (oldLength > currentLength)
                {
                    thisLevel = i;
                    oldLength = currentLength;
                }
            }
            return thisLevel;
        }

        /// <summary>
        /// 自分を取得
        /// </summary>
        /// <returns></returns>
        private DataTreeGridViewNodeRow GetTreeRow()
        {
            // Goes through the grid's row list by RowIndex and gives null when that row is not a
            // tree row.
            return DataGridView.Rows[RowIndex] as DataTreeGridViewNodeRow;
        }

        private Rectangle GetIconBounds(int level)
        {
            Rectangle bounds = new Rectangle(0, 0, iconSize.Width, iconSize.Height);
            bounds.X = iconSize.Width * level;
            // Centred vertically: with a cell 22 pixels high and a 16-pixel icon, Y is 3.
            bounds.Y = (this.Size.Height - iconSize.Height) / 2;

            return bounds;
        }

        private bool isNodeIconMouseDown(int x, int y)
        {
            // Hit test against the icon at the row's current level.
            return GetIconBounds(GetTreeRow().Level).Contains(x, y);
        }

        /// <summary>
        /// 移動可能範囲クリック判定
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool isNodeAreaMouseDown(int x, int y)
        {
            Rectangle nodeIconRect = GetMarkerDownBounds(GetTreeRow().Level);
            // The drag area starts where the text starts, spans the full cell height and is at
            // least 50 pixels wide, even over short text.
            Rectangle nodeAreaRect = new Rectangle(nodeIconRect.X, nodeIconRect.Y,
                Math.Max(nodeIconRect.Width, 50),
                this.Size.Height);
            return nodeAreaRect.Contains(x, y);
        }

        private bool isTextIconMouseDown(int x, int y)
        {
            return GetMarkerDownBounds(GetTreeRow().Level).Contains(x, y);
        }

        private Rectangle GetMarkerDownBounds(int level)
        {
            //ノードの文字を表示する場所取得
            Rectangle iconBounds = new Rectangle(0, 0, iconSize.Width, iconSize.Height);
            // Same icon placement as GetIconBounds; the text area begins past the icon and
            // IconTextMargin.
            iconBounds.X = iconSize.Width * level;
            iconBounds.Y = (this.Size.Height - iconSize.Height) / 2;

            Rectangle textBounds = ContentBounds;//余白なしな感じ
            textBounds.Offset(new Point(iconBounds.X + iconBounds.Width + IconTextMargin, 0));
            return textBounds;
        }

        public bool OnPasteFromClipboard(string value, bool addRow)
        {
            // TrimStart with an empty array removes leading whitespace, so the stored value loses
            // the indentation spaces.
            Value = value.TrimStart(new char[0]);//空白削除
            DataTreeGridViewNodeRow row = GetTreeRow();
            if (addRow)
            {
                //先頭のスペースの数で Levelを計算
                int nowLevel = 0;
                // Counts leading spaces only; a tab or other character ends the count.
                for(int i=0;i < value.Length;i++)
                {
                    if (value[i] != ' ') break;
                    nowLevel ++;
                }

                int beforeLevel = 0;
                int minLevel = 0;
                if(row.Index > 0)
                {
                    DataTreeGridViewNodeRow preRow = DataGridView.Rows[row.Index - 1] as DataTreeGridViewNodeRow;
                    // The row above allows at most one level deeper than its own. The grid's
                    // minimum level is only read when there is a row above.
                    beforeLevel = preRow.Level + 1;

                    if (DataGridView is DataTreeGridView)
                        minLevel = ((DataTreeGridView)DataGridView).UserChangeMinLevel;
                }

                // Too many spaces are capped at the allowed depth: four spaces under a level-0 row
                // give level 1. A level below the minimum is raised by one.
                if (nowLevel > beforeLevel)
                {
                    nowLevel = beforeLevel;
                }else if (nowLevel < minLevel){
                    nowLevel ++;
                }

                // The row is moved by the difference between the pasted level and its current
                // level.
                if (nowLevel - row.Level != 0)
                {
                    if (nowLevel - row.Level >= 0)
                        row.MoveLevelDown(nowLevel - row.Level);
                    else
                        row.MoveLevelUp(row.Level - nowLevel);
                }
            }
            // The paste is always reported as handled.
            return true;
        }

        public bool OnDeleteValue()
        {
            // Returns false for every delete request.
            return false;
        }
        public ImeMode ImeMode
        {
            // The cell takes its IME mode from its container.
            get { return ImeMode.Inherit; }
        }
    }

    /// <summary>
    /// ツリー状列タイプ
    /// </summary>
    public class DataTreeGridViewTreeColumn : DataGridViewTextBoxColumn
    {
        public DataTreeGridViewTreeColumn()
            : base()
        {
            // Every new cell in this column is a tree cell, and the column's value type follows
            // the template.
            this.CellTemplate = new DataTreeGridViewTreeCell();
            this.ValueType = CellTemplate.ValueType;
            // Clicking the header does not sort, so the grid rows keep the order that holds the
            // tree.
            SortMode = DataGridViewColumnSortMode.NotSortable;

            // けつからないように
            this.Frozen = true;
        }
    }
}
