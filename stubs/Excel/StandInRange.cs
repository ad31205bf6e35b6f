// Excel のスタンドイン (stubs/Excel): セル範囲、ページ設定、改ページ、図、ピボットテーブル。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.ExcelApplicationStandIn
{
    /// <summary>
    /// セル範囲 (列 c1..c2, 行 r1..r2)。kind は 'C' = 列の集まり, 'R' = 行の集まり, ' ' = セル。
    /// </summary>
    public class StandInRange : IExcelRange
    {
        const int MaxCellsToFormat = 100000;
        readonly StandInSheet sheet;
        readonly int c1, r1, c2, r2;
        readonly char kind;
        string findWhat;
        long findFirst;

        internal StandInRange(StandInSheet sheet, int c1, int r1, int c2, int r2, char kind)
        {
            if (c1 < 1 || r1 < 1 || c2 > StandInSheet.MaxCol || r2 > StandInSheet.MaxRow || c1 > c2 || r1 > r2) throw new ArgumentOutOfRangeException("range", c1 + "," + r1 + ":" + c2 + "," + r2);
            this.sheet = sheet;
            this.c1 = c1; this.r1 = r1; this.c2 = c2; this.r2 = r2;
            this.kind = kind;
        }

        Rectangle Rect { get { return Rectangle.FromLTRB(c1, r1, c2 + 1, r2 + 1); } }

        IEnumerable<KeyValuePair<long, StandInCell>> Existing
        {
            get { return sheet.CellMap.Where(e => { int c = (int)(e.Key & 0xFFFF), r = (int)(e.Key >> 16); return c >= c1 && c <= c2 && r >= r1 && r <= r2; }).ToArray(); }
        }

        IEnumerable<StandInCell> AllCells()
        {
            // Formatting more than 100,000 cells, such as a whole column, throws here, though
            // Excel accepts it; every cell visited is created in CellMap.
            if ((long)(c2 - c1 + 1) * (r2 - r1 + 1) > MaxCellsToFormat) throw StandIn.NS();
            for (int r = r1; r <= r2; r++)
                for (int c = c1; c <= c2; c++)
                {
                    StandInCell cell;
                    long key = StandInSheet.Key(c, r);
                    if (!sheet.CellMap.TryGetValue(key, out cell)) sheet.CellMap[key] = cell = new StandInCell();
                    yield return cell;
                }
        }

        StandInCell TopLeft { get { StandInCell cell; sheet.CellMap.TryGetValue(StandInSheet.Key(c1, r1), out cell); return cell; } }

        public IExcelApplication Application { get { return sheet.Application; } }
        public IExcelSheet Worksheet { get { return sheet; } }

        public string Text
        {
            get { StandInCell cell = TopLeft; return cell == null || cell.Text == null ? "" : cell.Text; }
            set { foreach (StandInCell cell in AllCells()) cell.Text = value; sheet.Book.Saved = false; }
        }

        public string Value2 { get { return Text; } set { Text = value; } }
        public float Left { get { return c1 > 1 ? sheet.ColsWidth(1, c1 - 1) : 0; } }
        public float Top { get { return r1 > 1 ? sheet.RowsHeight(1, r1 - 1) : 0; } }
        public float Width { get { return sheet.ColsWidth(c1, c2); } }
        public float Height { get { return sheet.RowsHeight(r1, r2); } }

        public float ColumnWidth
        {
            get { return sheet.ColWidthChars(c1); }
            set
            {
                // Width is not checked here; Excel rejects a column width below 0 or above 255.
                if (c1 == 1 && c2 == StandInSheet.MaxCol) { sheet.DefaultColWidth = value; sheet.ColWidths.Clear(); }
                else for (int c = c1; c <= c2; c++) sheet.ColWidths[c] = value;
            }
        }

        public float RowHeight
        {
            get { return sheet.RowHeight(r1); }
            set
            {
                if (value < 0 || value > 409) throw new ArgumentOutOfRangeException("RowHeight", value.ToString());
                if (r2 - r1 >= MaxCellsToFormat) throw StandIn.NS();
                for (int r = r1; r <= r2; r++) sheet.RowHeights[r] = value;
            }
        }

        public int Column { get { return c1; } }
        public int Row { get { return r1; } }
        public int Count { get { return kind == 'C' ? c2 - c1 + 1 : kind == 'R' ? r2 - r1 + 1 : checked((c2 - c1 + 1) * (r2 - r1 + 1)); } }
        public long CountLarge { get { return (long)(c2 - c1 + 1) * (r2 - r1 + 1); } }
        public int ColumnsCount { get { return c2 - c1 + 1; } }
        public int RowsCount { get { return r2 - r1 + 1; } }
        public string Address { get { return "$" + StandInSheet.Address(c1, r1).Insert(StandInSheet.Address(c1, r1).IndexOfAny("0123456789".ToCharArray()), "$") + (c1 == c2 && r1 == r2 ? "" : ":$" + StandInSheet.Address(c2, r2).Insert(StandInSheet.Address(c2, r2).IndexOfAny("0123456789".ToCharArray()), "$")); } }
        public string AbsoluteAddress { get { return Address; } }
        public bool IsEmpty { get { return !Existing.Any(e => !string.IsNullOrEmpty(e.Value.Text)); } }
        public bool WrapText { get { StandInCell cell = TopLeft; return cell != null && cell.Wrap; } set { foreach (StandInCell cell in AllCells()) cell.Wrap = value; } }
        public EXCEL_HORIZONTAL_ALIGNMENT HorizontalAlignment { get { StandInCell cell = TopLeft; return cell == null ? EXCEL_HORIZONTAL_ALIGNMENT.EHA_LEFT : cell.HAlign; } set { foreach (StandInCell cell in AllCells()) cell.HAlign = value; } }
        public bool AddIndent { get { StandInCell cell = TopLeft; return cell != null && cell.AddIndent; } set { foreach (StandInCell cell in AllCells()) cell.AddIndent = value; } }

        public bool MergeCells
        {
            get { return sheet.Merges.Any(m => m.Contains(c1, r1)); }
            set { if (value) Merge(); else sheet.Merges.RemoveAll(m => m.IntersectsWith(Rect)); }
        }

        public IExcelRange MergeArea
        {
            get
            {
                Rectangle m = sheet.Merges.FirstOrDefault(x => x.Contains(c1, r1));
                return m.IsEmpty ? new StandInRange(sheet, c1, r1, c1, r1, ' ') : new StandInRange(sheet, m.Left, m.Top, m.Right - 1, m.Bottom - 1, ' ');
            }
        }

        public IExcelRange EntireColumn { get { return new StandInRange(sheet, c1, 1, c2, StandInSheet.MaxRow, 'C'); } }
        public IExcelRange EntireRow { get { return new StandInRange(sheet, 1, r1, StandInSheet.MaxCol, r2, 'R'); } }

        /// <summary>
        /// 結合: 左上以外の文字は消える
        /// </summary>
        public void Merge()
        {
            sheet.Merges.RemoveAll(m => m.IntersectsWith(Rect));
            sheet.Merges.Add(Rect);
            foreach (KeyValuePair<long, StandInCell> e in Existing.Where(e => e.Key != StandInSheet.Key(c1, r1))) e.Value.Text = null;
        }

        public IExcelRange Offset(int ColumnOffset, int RowOffset) { return new StandInRange(sheet, c1 + ColumnOffset, r1 + RowOffset, c2 + ColumnOffset, r2 + RowOffset, kind); }
        public bool Select() { sheet.Activate(); return true; }
        public bool Show() { return true; }
        public bool HasIntersect(IExcelRange targetRange) { StandInRange t = (StandInRange)targetRange; return t.sheet == sheet && t.Rect.IntersectsWith(Rect); }

        /// <summary>
        /// 行の高さの自動調整: 行の各セルの行数 (改行と、折り返しなら列幅) * 標準の高さ
        /// </summary>
        public void AutoFit()
        {
            // Row height is estimated from character counts instead of font metrics as in Excel: 7
            // px for a character below U+0100, 14 px otherwise, against the column width in
            // characters × 7 px. A wrapped "abcdefghij" (70 px) in a width-5 column (35 px) needs
            // 2 lines, giving 2 × DefaultRowHeight. Only whole-row ranges work.
            if (kind != 'R') throw StandIn.NS();
            for (int r = r1; r <= r2; r++)
            {
                int lines = 1;
                foreach (KeyValuePair<long, StandInCell> e in sheet.CellMap.Where(e => (int)(e.Key >> 16) == r && !string.IsNullOrEmpty(e.Value.Text)))
                {
                    float widthPx = sheet.ColWidthChars((int)(e.Key & 0xFFFF)) * 7;
                    int n = e.Value.Text.Split('\n').Sum(seg => e.Value.Wrap && widthPx > 0 ? Math.Max(1, (int)Math.Ceiling(seg.Sum(ch => ch < 0x100 ? 7 : 14) / widthPx)) : 1);
                    lines = Math.Max(lines, n);
                }
                if (lines == 1) sheet.RowHeights.Remove(r); else sheet.RowHeights[r] = lines * StandInSheet.DefaultRowHeight;
            }
        }

        /// <summary>
        /// 検索 (セルの内容全体が一致、大文字小文字は区別しない)。左上のセルの次から行ごとに左から右へ、上から下へ探し、左上のセルは最後に見る。
        /// </summary>
        public IExcelRange Find(string what)
        {
            // Matching is always whole-cell and ignores case here; Excel's Find without options
            // keeps the look-at setting of the previous search.
            findWhat = what;
            IExcelRange found = Following(-1);
            findFirst = found == null ? -1 : StandInSheet.Key(found.Column, found.Row);
            return found;
        }

        /// <summary>
        /// Find の続き: after の次に一致するセル。最初に見つけたセルに戻ると null
        /// </summary>
        public IExcelRange FindNext(IExcelRange after)
        {
            IExcelRange found = Following(StandInSheet.Key(after.Column, after.Row));
            return found == null || StandInSheet.Key(found.Column, found.Row) == findFirst ? null : found;
        }

        public void FindClose() { findWhat = null; }

        /// <summary>
        /// 検索の順 (左上のセルが最後) で key の次に一致するセル (最後まで行けば先頭に戻る)。key が -1 なら最初の一致
        /// </summary>
        IExcelRange Following(long key)
        {
            long topLeft = StandInSheet.Key(c1, r1);
            Func<long, long> order = k => k == topLeft ? long.MaxValue : k;
            long[] hits = Existing.Where(e => string.Equals(e.Value.Text, findWhat, StringComparison.OrdinalIgnoreCase)).Select(e => e.Key).OrderBy(order).ToArray();
            if (hits.Length == 0) return null;
            long next = key == -1 ? hits[0] : hits.Where(k => order(k) > order(key)).DefaultIfEmpty(hits[0]).First();
            return sheet.GetRange((int)(next & 0xFFFF), (int)(next >> 16));
        }

        public void ClearContents() { foreach (KeyValuePair<long, StandInCell> e in Existing) e.Value.Text = null; }
        public void Dispose() { }

        public IExcelAreas Areas { get { throw StandIn.NS(); } }
        public IExcelBorders Borders { get { throw StandIn.NS(); } }
        public IExcelInterior Interior { get { throw StandIn.NS(); } }
        public IExcelFont Font { get { throw StandIn.NS(); } }
        public bool IsEmptySetting { get { throw StandIn.NS(); } }
        public bool ShrinkToFit { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string NumberFormat { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string Name { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string Formula { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        /// <summary>
        /// FormulaR1C1 gives the cell text and HasFormula is always false, because no formulas are
        /// kept.
        /// </summary>
        public string FormulaR1C1 { get { return Text; } set { throw StandIn.NS(); } }
        public bool HasFormula { get { return false; } }
        public EXCEL_RANGE_ORIENTATION Orientation { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public int OrientationAngle { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public EXCEL_VERTICAL_ALIGNMENT VerticalAlignment { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public int IndentLevel { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public IExcelRange Next { get { throw StandIn.NS(); } }
        public string[,] Value { get { throw StandIn.NS(); } }
        public object[,] RangeValue { set { throw StandIn.NS(); } }
        public IExcelRange[,] ArrayCells { get { throw StandIn.NS(); } }
        public string PrefixCharacter { get { throw StandIn.NS(); } }
        public void SetColumnWidthFromCentimeters(float centimeters) { throw StandIn.NS(); }
        public IExcelRange Find(string what, bool lookAtPart) { throw StandIn.NS(); }
        public IExcelRange Find(string what, bool lookAtPart, bool matchCase, bool matchByte) { throw StandIn.NS(); }
        public void WriteGridBorders() { throw StandIn.NS(); }
        public void WriteBoxBorders() { throw StandIn.NS(); }
        public void WriteDiagonalBorder(bool DiagonalDown) { throw StandIn.NS(); }
        public void InsertShiftRight() { throw StandIn.NS(); }
        public void InsertShiftDown() { throw StandIn.NS(); }
        public void DeleteShiftLeft() { throw StandIn.NS(); }
        public void DeleteShiftUp() { throw StandIn.NS(); }
        public void SetVerticalOrientation() { throw StandIn.NS(); }
        public void Copy() { throw StandIn.NS(); }
        public void Copy(IExcelRange destination) { throw StandIn.NS(); }
        public void PasteAll() { throw StandIn.NS(); }
        public void PasteValue() { throw StandIn.NS(); }
        public void PasteValueAndNumberFormats() { throw StandIn.NS(); }
        public void PasteColumnWidths() { throw StandIn.NS(); }
        public void PasteFormats() { throw StandIn.NS(); }
        public IExcelCharacters CharactersRange(object Start, object Length) { throw StandIn.NS(); }
        public object CopyPicture(EXCEL_PICTURE_APPEARANCE appearance, EXCEL_COPY_PICTURE_FORMAT format) { throw StandIn.NS(); }
    }

    /// <summary>
    /// ページ設定 (用紙は A4)
    /// </summary>
    public class StandInPageSetup : IExcelPageSetup
    {
        readonly StandInSheet sheet;

        internal StandInPageSetup(StandInSheet sheet) { this.sheet = sheet; }

        public IExcelApplication Application { get { return sheet.Application; } }
        public EXCEL_PAGE_ORIENTATION Orientation { get { return sheet.Orientation; } set { sheet.Orientation = value; } }
        /// <summary>
        /// Always A4, whatever page setup Excel would report for the sheet.
        /// </summary>
        public EXCEL_PAPERSIZE PaperSize { get { return EXCEL_PAPERSIZE.xlPaperA4; } set { throw StandIn.NS(); } }
        public void Dispose() { }

        public EXCEL_ORDER Order { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double TopMargin { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double BottomMargin { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double LeftMargin { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public double RightMargin { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public string PrintArea { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public bool CenterHorizontally { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public bool CenterVertically { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public void SetPrintTitleRows(int startRow, int endRow) { throw StandIn.NS(); }
        public void FitOnePage() { throw StandIn.NS(); }
    }

    /// <summary>
    /// 横 (horizontal = true, 行の前) または縦 (列の前) の改ページの一覧 (1 から)
    /// </summary>
    public class StandInPageBreaks : IExcelPageBreaks
    {
        readonly StandInSheet sheet;
        readonly bool horizontal;

        internal StandInPageBreaks(StandInSheet sheet, bool horizontal) { this.sheet = sheet; this.horizontal = horizontal; }

        public IExcelApplication Application { get { return sheet.Application; } }
        public int Count { get { return sheet.Breaks(horizontal).Count; } }
        public IExcelPageBreak this[int Index] { get { KeyValuePair<int, bool> b = sheet.Breaks(horizontal)[Index - 1]; return new StandInPageBreak(sheet, horizontal, b.Key, b.Value); } }
        public IEnumerator<IExcelPageBreak> GetEnumerator() { foreach (KeyValuePair<int, bool> b in sheet.Breaks(horizontal)) yield return new StandInPageBreak(sheet, horizontal, b.Key, b.Value); }

        public IExcelPageBreak Add(IExcelRange range)
        {
            int at = horizontal ? range.Row : range.Column;
            (horizontal ? sheet.ManualHBreaks : sheet.ManualVBreaks).Add(at);
            return new StandInPageBreak(sheet, horizontal, at, true);
        }

        public void Dispose() { }
    }

    /// <summary>
    /// 改ページ 1 つ。Location の変更で手動の改ページになり、DragOff で手動の改ページを外す。
    /// </summary>
    public class StandInPageBreak : IExcelPageBreak
    {
        readonly StandInSheet sheet;
        readonly bool horizontal;
        int at;
        bool manual;

        internal StandInPageBreak(StandInSheet sheet, bool horizontal, int at, bool manual) { this.sheet = sheet; this.horizontal = horizontal; this.at = at; this.manual = manual; }

        SortedSet<int> Manual { get { return horizontal ? sheet.ManualHBreaks : sheet.ManualVBreaks; } }

        public IExcelApplication Application { get { return sheet.Application; } }

        public IExcelRange Location
        {
            get { return horizontal ? sheet.GetRange(1, at) : sheet.GetRange(at, 1); }
            set
            {
                if (manual) Manual.Remove(at);
                at = horizontal ? value.Row : value.Column;
                manual = true;
                Manual.Add(at);
            }
        }

        /// <summary>
        /// direction and RegionIndex are ignored; a manual break is simply removed.
        /// </summary>
        public void DragOff(EXCEL_DIRECTION direction, int RegionIndex) { if (manual) Manual.Remove(at); }
        public void Dispose() { }
    }

    /// <summary>
    /// シートの図の一覧
    /// </summary>
    public class StandInShapes : IExcelShapes
    {
        readonly StandInSheet sheet;

        internal StandInShapes(StandInSheet sheet) { this.sheet = sheet; }

        public IExcelApplication Application { get { return sheet.Application; } }
        public int Count { get { return sheet.Pictures.Count; } }
        public IExcelShape Item(int index) { return new StandInShape(sheet, sheet.Pictures[index - 1]); }

        /// <summary>
        /// 画像ファイルの内容をシートに取り込む (元のファイルは後で消してもよい)
        /// </summary>
        public IExcelShape AddPicture(string Filename, float Left, float Top, float Width, float Height)
        {
            byte[] data = File.ReadAllBytes(Filename);
            using (Image.FromStream(new MemoryStream(data))) { }
            StandInPicture picture = new StandInPicture { Data = data, Left = Left, Top = Top, Width = Width, Height = Height };
            sheet.Pictures.Add(picture);
            sheet.Book.Saved = false;
            return new StandInShape(sheet, picture);
        }

        public IEnumerator<IExcelShape> GetEnumerator() { foreach (StandInPicture p in sheet.Pictures.ToArray()) yield return new StandInShape(sheet, p); }
        public void Dispose() { }

        public IExcelShapeRange GetRange(string[] names) { throw StandIn.NS(); }
        public IExcelShape AddPicture(string Filename, float Left, float Top, float Width, float Height, bool isEllepse) { throw StandIn.NS(); }
        public IExcelShape AddLine(float BeginX, float BeginY, float EndX, float EndY) { throw StandIn.NS(); }
        public IExcelShape AddPolyline(PointF[] SafeArrayOfPoints) { throw StandIn.NS(); }
        public IExcelShape AddCurve(PointF[] SafeArrayOfPoints) { throw StandIn.NS(); }
        public IExcelShape AddArc(PointF center, float R, float statrAngle, float sweepAngle) { throw StandIn.NS(); }
        public IExcelShape AddChord(PointF center, float R, float statrAngle, float sweepAngle) { throw StandIn.NS(); }
        public IExcelShape AddEllipse(float left, float top, float width, float height) { throw StandIn.NS(); }
        public IExcelShape AddRectangle(RectangleF rect) { throw StandIn.NS(); }
        public IExcelShape AddConnector(CONNECTOR_TYPE connectorType, float BeginX, float BeginY, float EndX, float EndY) { throw StandIn.NS(); }
        public IExcelShape AddTextboxHorizontal(RectangleF rect) { throw StandIn.NS(); }
        public IExcelShape AddTextboxVertical(RectangleF rect) { throw StandIn.NS(); }
        public IExcelShape AddTextboxPlus90Rotate(RectangleF rect) { throw StandIn.NS(); }
        public IExcelShape AddTextboxMinus90Rotate(RectangleF rect) { throw StandIn.NS(); }
        public void SelectAll() { throw StandIn.NS(); }
    }

    /// <summary>
    /// 図 (画像)
    /// </summary>
    public class StandInShape : IExcelShape
    {
        readonly StandInSheet sheet;
        readonly StandInPicture picture;

        internal StandInShape(StandInSheet sheet, StandInPicture picture) { this.sheet = sheet; this.picture = picture; }

        public IExcelApplication Application { get { return sheet.Application; } }
        /// <summary>
        /// The name follows the picture's current position in the list, so it shifts after a
        /// deletion; Excel keeps the name a shape got when it was created.
        /// </summary>
        public string Name { get { return "Picture " + (sheet.Pictures.IndexOf(picture) + 1); } set { throw StandIn.NS(); } }
        public bool LockAspectRatio { get { return picture.LockAspectRatio; } set { picture.LockAspectRatio = value; } }
        public float Left { get { return picture.Left; } set { picture.Left = value; } }
        public float Top { get { return picture.Top; } set { picture.Top = value; } }
        public float Width { get { return picture.Width; } set { picture.Width = value; } }
        public float Height { get { return picture.Height; } set { picture.Height = value; } }
        public void Delete() { sheet.Pictures.Remove(picture); }
        public void Dispose() { }

        public IExcelAdjustments Adjustments { get { throw StandIn.NS(); } }
        public IExcelLineFormat Line { get { throw StandIn.NS(); } }
        public IExcelFillFormat Fill { get { throw StandIn.NS(); } }
        public IExcelTextFrame TextFrame { get { throw StandIn.NS(); } }
        public IExcelTextFrame2 TextFrame2 { get { throw StandIn.NS(); } }
        public bool IsCircle { get { return false; } }
        public bool IsGroup { get { return false; } }
        public bool IsTextBox { get { return false; } }
        public IExcelGroupShapes GroupItems { get { throw StandIn.NS(); } }
        public IExcelRange BottomRightCell { get { throw StandIn.NS(); } }
        public IExcelRange TopLeftCell { get { throw StandIn.NS(); } }
        public float Rotation { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public AUTO_SHAPE_TYPE AutoShapeType { get { throw StandIn.NS(); } set { throw StandIn.NS(); } }
        public IExcelConnectorFormat ConnectorFormat { get { throw StandIn.NS(); } }
        public void Select() { throw StandIn.NS(); }
        public void Copy() { throw StandIn.NS(); }
        public void CopyPicture() { throw StandIn.NS(); }
        public void IncrementTop(float Incremanet) { picture.Top += Incremanet; }
        public void IncrementLeft(float Incremanet) { picture.Left += Incremanet; }
    }

    /// <summary>
    /// ピボットテーブル (ファイルの &lt;pivot c1 r1 c2 r2/&gt; から読む。作成はできない)
    /// </summary>
    public class StandInPivotTables : IExcelPivotTables, IExcelPivotTable
    {
        readonly StandInSheet sheet;
        readonly Rectangle range;

        internal StandInPivotTables(StandInSheet sheet) { this.sheet = sheet; }
        StandInPivotTables(StandInSheet sheet, Rectangle range) { this.sheet = sheet; this.range = range; }

        public IExcelApplication Application { get { return sheet.Application; } }
        public int Count { get { return sheet.Pivots.Count; } }
        public IEnumerator<IExcelPivotTable> GetEnumerator() { foreach (Rectangle r in sheet.Pivots.ToArray()) yield return new StandInPivotTables(sheet, r); }
        public IExcelRange TableRange2 { get { return sheet.GetRange(range.Left, range.Top, range.Right - 1, range.Bottom - 1); } }
        public void Dispose() { }
    }
}
