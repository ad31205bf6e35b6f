// Excel のスタンドイン (stubs/Excel): シート、セル範囲、ページ設定、改ページ、図、ピボットテーブル。
// 寸法は Excel の既定に合わせる (行の高さ 13.5pt、列幅 8.38 文字 = 7px * 幅 + 5px、A4、余白 上下 0.75in 左右 0.7in)。
// 自動改ページはデータのある最後の行・列までについて、1 ページに入らなくなった位置に置く。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.ExcelApplicationStandIn
{
    internal class StandInCell
    {
        internal string Text;
        internal bool Wrap;
        internal bool AddIndent;
        internal EXCEL_HORIZONTAL_ALIGNMENT HAlign;
    }

    internal class StandInPicture
    {
        internal byte[] Data;
        internal float Left, Top, Width, Height;
        internal bool LockAspectRatio;
    }

    /// <summary>
    /// ワークシート
    /// </summary>
    public class StandInSheet : IExcelSheet
    {
        internal const int MaxCol = 16384, MaxRow = 1048576;
        internal const float DefaultRowHeight = 13.5f;
        internal readonly StandInBook Book;
        internal readonly Dictionary<long, StandInCell> CellMap = new Dictionary<long, StandInCell>();
        internal readonly Dictionary<int, float> ColWidths = new Dictionary<int, float>();
        internal readonly Dictionary<int, float> RowHeights = new Dictionary<int, float>();
        internal readonly List<Rectangle> Merges = new List<Rectangle>();
        internal readonly SortedSet<int> ManualHBreaks = new SortedSet<int>(), ManualVBreaks = new SortedSet<int>();
        internal readonly List<StandInPicture> Pictures = new List<StandInPicture>();
        internal readonly List<Rectangle> Pivots = new List<Rectangle>();
        internal float DefaultColWidth = 8.38f;
        internal EXCEL_PAGE_ORIENTATION Orientation;
        string name;

        internal StandInSheet(StandInBook book, string name)
        {
            Book = book;
            this.name = name;
            Visible = true;
        }

        internal static long Key(int col, int row) { return ((long)row << 16) | (uint)col; }

        public IExcelApplication Application { get { return Book.Application; } }

        public string Name
        {
            get { return name; }
            // Only duplicate names are refused here. Excel also rejects sheet names longer than 31
            // characters or containing : \ / ? * [ ], and this stub accepts such names.
            set
            {
                StandInSheet other = Book.FindSheet(value);
                if (other != null && other != this) throw new InvalidOperationException("同じ名前のシートがあります: " + value);
                foreach (StandInName n in Book.NameList.Where(n => n.Sheet == name))
                {
                    n.Sheet = value;
                    n.Value = n.Value.Replace(StandInName.Quote(name) + "!", StandInName.Quote(value) + "!");
                }
                name = value;
            }
        }

        public bool Visible { get; set; }
        public bool ProtectContents { get; private set; }
        public IExcelShapes Shapes { get { return new StandInShapes(this); } }
        public IExcelRange Columns { get { return new StandInRange(this, 1, 1, MaxCol, MaxRow, 'C'); } }
        public IExcelRange Rows { get { return new StandInRange(this, 1, 1, MaxCol, MaxRow, 'R'); } }
        public IExcelRange Cells { get { return new StandInRange(this, 1, 1, MaxCol, MaxRow, ' '); } }
        public IExcelPageBreaks HPageBreaks { get { return new StandInPageBreaks(this, true); } }
        public IExcelPageBreaks VPageBreaks { get { return new StandInPageBreaks(this, false); } }
        public IExcelPageSetup PageSetup { get { return new StandInPageSetup(this); } }
        public IExcelNames Names { get { return new StandInNames(Book, name); } }
        /// <summary>
        /// This stub always returns 13.5 pt. In Excel, the standard row height follows the
        /// workbook's default font.
        /// </summary>
        public float StandardHeight { get { return DefaultRowHeight; } }
        public float StandardWidth { get { return DefaultColWidth; } set { DefaultColWidth = value; } }
        public object Parent { get { return Book; } }

        public void Activate() { Book.Active = this; Book.Activate(); }
        public void Select() { Activate(); }
        public bool IsWorkSheet() { return true; }
        public IExcelRange GetRange(int colIndex, int rowIndex) { return GetRange(colIndex, rowIndex, colIndex, rowIndex); }
        public IExcelRange GetRange(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex) { return new StandInRange(this, startColIndex, startRowIndex, endColIndex, endRowIndex, ' '); }

        /// <summary>
        /// "$A$1" または "$A$1:$C$3" 形式のアドレス
        /// </summary>
        public IExcelRange GetRange(string address)
        {
            string[] parts = address.Replace("$", "").Split(':');
            int c1, r1, c2, r2;
            ParseCell(parts[0], out c1, out r1);
            ParseCell(parts[parts.Length - 1], out c2, out r2);
            return GetRange(c1, r1, c2, r2);
        }

        public IExcelPivotTables PivotTables() { return new StandInPivotTables(this); }
        public bool IsEmpty() { return !CellMap.Values.Any(c => !string.IsNullOrEmpty(c.Text)) && Pictures.Count == 0; }

        /// <summary>
        /// 固定フォーマット出力: 1 ページ目に、文字のあるセルの位置を矩形で描いた XPS を書く
        /// </summary>
        public void ExportAsFixedFormat(ExcelFixedFormatType fixedFormatType, string filename, ExcelFixedFormatQuality fixedFormatQuality)
        {
            // This stub writes only XPS and throws for PDF, while Excel can export both. It also
            // ignores the quality argument. It writes one page with a black rectangle for each
            // cell that has text, where Excel renders every printed page with its content. Cells
            // reaching past the printable size are dropped, and margins are not added to the
            // coordinates. Points are divided by 0.75 to give the 1/96-inch units of XPS: the
            // 494.5 pt portrait width becomes 659.
            if (fixedFormatType != ExcelFixedFormatType.xlTypeXPS) throw StandIn.NS();
            SizeF page = PageSize();
            StringBuilder fpage = new StringBuilder();
            fpage.AppendFormat("<FixedPage xmlns=\"http://schemas.microsoft.com/xps/2005/06\" Width=\"{0:0}\" Height=\"{1:0}\" xml:lang=\"ja-JP\">", page.Width / 0.75f, page.Height / 0.75f);
            foreach (KeyValuePair<long, StandInCell> c in CellMap.Where(c => !string.IsNullOrEmpty(c.Value.Text)))
            {
                RectangleF r = CellRect((int)(c.Key & 0xFFFF), (int)(c.Key >> 16));
                if (r.Right > page.Width || r.Bottom > page.Height) continue;
                fpage.AppendFormat("<Path Fill=\"#FF000000\" Data=\"M {0:0.##},{1:0.##} h {2:0.##} v {3:0.##} h -{2:0.##} Z\"/>", r.Left / 0.75f, r.Top / 0.75f, r.Width / 0.75f, r.Height / 0.75f);
            }
            fpage.Append("</FixedPage>");
            if (File.Exists(filename)) File.Delete(filename);
            using (ZipArchive zip = ZipFile.Open(filename, ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/><Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/><Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocSeq.fdseq\" Id=\"R0\"/></Relationships>");
                Entry(zip, "FixedDocSeq.fdseq", "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"/Documents/1/FixedDoc.fdoc\"/></FixedDocumentSequence>");
                Entry(zip, "Documents/1/FixedDoc.fdoc", "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><PageContent Source=\"/Documents/1/Pages/1.fpage\"/></FixedDocument>");
                Entry(zip, "Documents/1/Pages/1.fpage", fpage.ToString());
            }
        }

        public void Dispose() { }

        /// <summary>
        /// This stub always gives false, unlike Excel, where this is true while a filter on the
        /// sheet is hiding rows.
        /// </summary>
        public bool FilterMode { get { return false; } }

        /// <summary>
        /// 文字のあるセルを囲む範囲。空のシートでは A1
        /// </summary>
        public IExcelRange UsedRange
        {
            get
            {
                // Only cells with non-empty text count here. Excel's used range also takes in
                // cells that hold formatting but no value.
                long[] used = CellMap.Where(c => !string.IsNullOrEmpty(c.Value.Text)).Select(c => c.Key).ToArray();
                if (used.Length == 0) return GetRange(1, 1);
                return GetRange(used.Min(k => (int)(k & 0xFFFF)), used.Min(k => (int)(k >> 16)), used.Max(k => (int)(k & 0xFFFF)), used.Max(k => (int)(k >> 16)));
            }
        }

        public IExcelHyperlinks Hyperlinks { get { throw StandIn.NS(); } }
        public IExcelRange GetColumunRange(int startColIndex, int endColIndex) { return new StandInRange(this, startColIndex, 1, endColIndex, MaxRow, 'C'); }
        public IExcelRange GetRowRange(int startRowIndex, int endRowIndex) { return new StandInRange(this, 1, startRowIndex, MaxCol, endRowIndex, 'R'); }
        public void ResetAllPageBreaks() { ManualHBreaks.Clear(); ManualVBreaks.Clear(); }
        public void WriteValue(int colIndex, int rowIndex, string value) { GetRange(colIndex, rowIndex).Text = value; }
        public void Write(int colIndex, int rowIndex, string value) { GetRange(colIndex, rowIndex).Text = value; }
        public void WriteValueAsText(int colIndex, int rowIndex, string value) { GetRange(colIndex, rowIndex).Text = value; }
        public void WriteText(int colIndex, int rowIndex, string text) { GetRange(colIndex, rowIndex).Text = text; }
        public void WriteGridBorders(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex) { throw StandIn.NS(); }
        public void WriteBoxBorders(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex) { throw StandIn.NS(); }
        public void MergeCell(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex) { GetRange(startColIndex, startRowIndex, endColIndex, endRowIndex).Merge(); }
        public IExcelShape WritePicture(string fileName, int colIndex, int rowIndex) { throw StandIn.NS(); }
        public IExcelShape WritePicture(string fileName, int colIndex, int rowIndex, double width, double height) { throw StandIn.NS(); }
        public IExcelShape WritePicture(string fileName, int colIndex, int rowIndex, double width, double height, double top, double left) { IExcelRange cell = GetRange(colIndex, rowIndex); return Shapes.AddPicture(fileName, (float)(cell.Left + left), (float)(cell.Top + top), (float)width, (float)height); }
        public IExcelShape WritePicture(string fileName, IExcelRange range) { throw StandIn.NS(); }
        public void WriteSheetNameRange(string key, string data, IExcelRange cellRange) { throw StandIn.NS(); }
        public void InsertColumun(int colIndex) { throw StandIn.NS(); }
        public void InsertRow(int rowIndex) { throw StandIn.NS(); }
        public void DeleteColumun(int colIndex) { throw StandIn.NS(); }
        public void DeleteRow(int rowIndex) { throw StandIn.NS(); }
        public void SaveCopyAsXLS(string filename) { throw StandIn.NS(); }
        public void SaveCopyAsXLS(string filename, IExcelBook activateWorkbook) { throw StandIn.NS(); }
        public void SaveCopyAsXLSX(string filename) { throw StandIn.NS(); }
        public void SaveCopyAsXLSX(string filename, IExcelBook activateWorkbook) { throw StandIn.NS(); }
        public void AutoFitRowHeight(int startRowIndex, int endRowIndex) { GetRowRange(startRowIndex, endRowIndex).AutoFit(); }
        public void Paste() { throw StandIn.NS(); }
        public void PrintOut(PrinterSettings settings) { Activate(); Book.PrintOut(settings); }
        public void Delete() { throw StandIn.NS(); }
        public void ReleaseAutoFilter() { }
        public void SetBackgroundPicture(string Filename) { throw StandIn.NS(); }

        #region 寸法と改ページ
        internal float ColWidthChars(int col) { float w; return ColWidths.TryGetValue(col, out w) ? w : DefaultColWidth; }
        internal float RowHeight(int row) { float h; return RowHeights.TryGetValue(row, out h) ? h : DefaultRowHeight; }
        internal static float CharsToPoints(float chars) { return chars <= 0 ? 0 : (float)Math.Truncate(chars * 7 + 5) * 0.75f; }

        internal float ColsWidth(int c1, int c2)
        {
            float w = (c2 - c1 + 1) * CharsToPoints(DefaultColWidth);
            foreach (KeyValuePair<int, float> e in ColWidths.Where(e => e.Key >= c1 && e.Key <= c2)) w += CharsToPoints(e.Value) - CharsToPoints(DefaultColWidth);
            return w;
        }

        internal float RowsHeight(int r1, int r2)
        {
            float h = (r2 - r1 + 1) * DefaultRowHeight;
            foreach (KeyValuePair<int, float> e in RowHeights.Where(e => e.Key >= r1 && e.Key <= r2)) h += e.Value - DefaultRowHeight;
            return h;
        }

        RectangleF CellRect(int col, int row)
        {
            return new RectangleF(col > 1 ? ColsWidth(1, col - 1) : 0, row > 1 ? RowsHeight(1, row - 1) : 0, ColsWidth(col, col), RowHeight(row));
        }

        /// <summary>
        /// 印刷できる範囲の大きさ (pt)。A4 から余白を除く。
        /// </summary>
        internal SizeF PageSize()
        {
            SizeF a4 = Orientation == EXCEL_PAGE_ORIENTATION.XL_LANDSCAPE ? new SizeF(841.9f, 595.3f) : new SizeF(595.3f, 841.9f);
            return new SizeF(a4.Width - 2 * 50.4f, a4.Height - 2 * 54f);
        }

        /// <summary>
        /// 改ページの位置 (この行・列の前で改ページ)。手動の改ページと、データのある範囲の自動改ページ。
        /// </summary>
        internal List<KeyValuePair<int, bool>> Breaks(bool horizontal)
        {
            List<KeyValuePair<int, bool>> result = new List<KeyValuePair<int, bool>>();
            SortedSet<int> manual = horizontal ? ManualHBreaks : ManualVBreaks;
            IEnumerable<long> used = CellMap.Where(c => !string.IsNullOrEmpty(c.Value.Text)).Select(c => c.Key);
            int last = used.Select(k => horizontal ? (int)(k >> 16) : (int)(k & 0xFFFF)).DefaultIfEmpty(0).Max();
            last = Math.Max(last, manual.Count > 0 ? manual.Max : 0);
            float limit = horizontal ? PageSize().Height : PageSize().Width;
            float sum = 0;
            for (int i = 1; i <= last; i++)
            {
                float size = horizontal ? RowHeight(i) : CharsToPoints(ColWidthChars(i));
                if (manual.Contains(i))
                {
                    result.Add(new KeyValuePair<int, bool>(i, true));
                    sum = 0;
                }
                else if (sum + size > limit && i > 1)
                {
                    result.Add(new KeyValuePair<int, bool>(i, false));
                    sum = 0;
                }
                sum += size;
            }
            return result;
        }
        #endregion

        #region 文字での出力とファイル
        internal string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<long, StandInCell> c in CellMap.Where(c => !string.IsNullOrEmpty(c.Value.Text)).OrderBy(c => c.Key))
            {
                sb.AppendLine(Address((int)(c.Key & 0xFFFF), (int)(c.Key >> 16)) + "\t" + c.Value.Text);
            }
            sb.AppendLine("pictures\t" + Pictures.Count);
            return sb.ToString();
        }

        internal XElement ToXml()
        {
            return new XElement("sheet", new XAttribute("name", name), new XAttribute("visible", Visible), new XAttribute("protect", ProtectContents),
                new XAttribute("orientation", (int)Orientation), new XAttribute("colWidth", DefaultColWidth),
                CellMap.Where(c => !string.IsNullOrEmpty(c.Value.Text)).Select(c => new XElement("c", new XAttribute("c", c.Key & 0xFFFF), new XAttribute("r", c.Key >> 16), c.Value.Text)),
                ColWidths.Select(w => new XElement("col", new XAttribute("c", w.Key), new XAttribute("width", w.Value))),
                RowHeights.Select(h => new XElement("row", new XAttribute("r", h.Key), new XAttribute("height", h.Value))),
                Merges.Select(m => RectXml("merge", m)), Pivots.Select(p => RectXml("pivot", p)),
                ManualHBreaks.Select(r => new XElement("hbreak", new XAttribute("r", r))), ManualVBreaks.Select(c => new XElement("vbreak", new XAttribute("c", c))),
                Pictures.Select(p => new XElement("picture", new XAttribute("left", p.Left), new XAttribute("top", p.Top), new XAttribute("width", p.Width), new XAttribute("height", p.Height), Convert.ToBase64String(p.Data))));
        }

        internal static StandInSheet FromXml(StandInBook book, XElement x)
        {
            StandInSheet s = new StandInSheet(book, (string)x.Attribute("name"));
            s.Visible = (bool?)x.Attribute("visible") ?? true;
            s.ProtectContents = (bool?)x.Attribute("protect") ?? false;
            s.Orientation = (EXCEL_PAGE_ORIENTATION)((int?)x.Attribute("orientation") ?? 0);
            s.DefaultColWidth = (float?)x.Attribute("colWidth") ?? 8.38f;
            foreach (XElement c in x.Elements("c")) s.CellMap[Key((int)c.Attribute("c"), (int)c.Attribute("r"))] = new StandInCell { Text = c.Value };
            foreach (XElement c in x.Elements("col")) s.ColWidths[(int)c.Attribute("c")] = (float)c.Attribute("width");
            foreach (XElement r in x.Elements("row")) s.RowHeights[(int)r.Attribute("r")] = (float)r.Attribute("height");
            foreach (XElement m in x.Elements("merge")) s.Merges.Add(XmlRect(m));
            foreach (XElement p in x.Elements("pivot")) s.Pivots.Add(XmlRect(p));
            foreach (XElement b in x.Elements("hbreak")) s.ManualHBreaks.Add((int)b.Attribute("r"));
            foreach (XElement b in x.Elements("vbreak")) s.ManualVBreaks.Add((int)b.Attribute("c"));
            foreach (XElement p in x.Elements("picture"))
            {
                s.Pictures.Add(new StandInPicture { Left = (float)p.Attribute("left"), Top = (float)p.Attribute("top"), Width = (float)p.Attribute("width"), Height = (float)p.Attribute("height"), Data = Convert.FromBase64String(p.Value) });
            }
            return s;
        }

        static XElement RectXml(string tag, Rectangle r)
        {
            return new XElement(tag, new XAttribute("c1", r.Left), new XAttribute("r1", r.Top), new XAttribute("c2", r.Right - 1), new XAttribute("r2", r.Bottom - 1));
        }

        static Rectangle XmlRect(XElement x)
        {
            return Rectangle.FromLTRB((int)x.Attribute("c1"), (int)x.Attribute("r1"), (int)x.Attribute("c2") + 1, (int)x.Attribute("r2") + 1);
        }

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(text);
        }

        internal static string Address(int col, int row)
        {
            string letters = "";
            for (int c = col; c > 0; c = (c - 1) / 26) letters = (char)('A' + (c - 1) % 26) + letters;
            return letters + row;
        }

        static void ParseCell(string cell, out int col, out int row)
        {
            col = 0;
            int i = 0;
            for (; i < cell.Length && char.IsLetter(cell[i]); i++) col = col * 26 + (char.ToUpper(cell[i]) - 'A' + 1);
            row = int.Parse(cell.Substring(i));
        }
        #endregion
    }
}
