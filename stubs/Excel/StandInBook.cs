// Excel のスタンドイン (stubs/Excel): ブック、シートの一覧、名前、ファイルの読み書き。
// ファイルは独自の XML (<book format="xls|xlsx"><sheet name=..><c c=.. r=..>文字</c>...</sheet></book>)。
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.ExcelApplicationStandIn
{
    /// <summary>
    /// ブック
    /// </summary>
    public class StandInBook : IExcelBook
    {
        readonly StandInApplication app;
        internal readonly List<StandInSheet> SheetList = new List<StandInSheet>();
        internal readonly List<StandInName> NameList = new List<StandInName>();
        internal StandInSheet Active;
        internal readonly StandInWindow Window;
        bool xlsx;
        string password = "";

        internal StandInBook(StandInApplication app, string fullName, bool xlsx)
        {
            this.app = app;
            this.xlsx = xlsx;
            FullName = fullName;
            Window = new StandInWindow(this);
            Saved = true;
            DisplayDrawingObjects = EXCEL_DISPLAY_DRAWING_OBJECTS.XL_DISPLAYSHAPES;
        }

        public IExcelApplication Application { get { return app; } }
        public IExcelSheet ActiveSheet { get { return Active ?? SheetList.FirstOrDefault(); } }
        public string Name { get { return Path.GetFileName(FullName); } }
        public string FullName { get; private set; }
        public IExcelSheets Sheets { get { return new StandInSheets(this); } }
        public IExcelWindows Windows { get { return Window; } }
        public IExcelNames Names { get { return new StandInNames(this, null); } }
        public bool ProtectStructure { get; private set; }
        public bool Saved { get; set; }
        public bool ReadOnly { get; private set; }
        public bool WriteReserved { get { return false; } }
        public bool MultiUserEditing { get; private set; }
        public bool IsReleaseLinkSupport { get { return true; } }
        public bool ExcelLinkExists { get { return false; } }
        public EXCEL_DISPLAY_DRAWING_OBJECTS DisplayDrawingObjects { get; set; }

        public void Save()
        {
            if (ReadOnly || !Path.IsPathRooted(FullName)) throw new IOException("読み取り専用または未保存のブックは上書きできません: " + FullName);
            Write(FullName);
        }

        public void SaveAs(string filename) { SaveAsFormat(filename, xlsx, password); }
        public void SaveAsXLS(string filename) { SaveAsFormat(filename, false, password); }
        public void SaveAsXLSX(string filename) { SaveAsFormat(filename, true, password); }
        /// <summary>
        /// writePassword is ignored; only the read password is stored and written to the file.
        /// </summary>
        public void SaveAsWithPassword(string filename, string readPassword, string writePassword) { SaveAsFormat(filename, xlsx, readPassword ?? ""); }
        public void Activate() { lock (app.Sync) { app.Active = this; } }

        /// <summary>
        /// Close removes the book at once, saved or not, and makes the last book still open the
        /// active one; Excel asks about unsaved changes when alerts are on.
        /// </summary>
        public void Close()
        {
            lock (app.Sync)
            {
                app.BookList.Remove(this);
                if (app.Active == this) app.Active = app.BookList.LastOrDefault();
            }
        }

        /// <summary>
        /// 印刷: Excel の記録に残し、PrintToFile なら印刷内容を文字で PrintFileName に書く。
        /// </summary>
        public void PrintOut(PrinterSettings printerSettings)
        {
            // Only the active sheet is logged and, with PrintToFile, dumped as text; nothing
            // reaches a printer, while Excel's workbook PrintOut prints every sheet.
            StandInSheet sheet = (StandInSheet)ActiveSheet;
            lock (app.Sync) { app.PrintLog.Add(Name + "/" + sheet.Name + " -> " + printerSettings.PrinterName); }
            if (printerSettings.PrintToFile)
            {
                File.WriteAllText(printerSettings.PrintFileName, sheet.Dump(), Encoding.UTF8);
            }
        }

        public bool IsXLSFileFormat() { return !xlsx; }
        public bool IsXLSXFileFormat() { return xlsx; }
        public void ReleaseExcelLinkAll() { }
        public void Dispose() { }

        public void SaveCopyAs(string filename) { throw StandIn.NS(); }
        public void SaveCopyAsXLS(string filename) { throw StandIn.NS(); }
        public void SaveCopyAsXLSX(string filename) { throw StandIn.NS(); }
        public void PrintOutExportNoFile(PrinterSettings printerSettings) { throw StandIn.NS(); }
        public void ChangeExcelLinkAll(string newName) { throw StandIn.NS(); }
        public string AddCustomXmlPart(string xmlString) { throw StandIn.NS(); }
        public void DeleteCustomXmlPart(string id) { throw StandIn.NS(); }
        public string GetCustomXmlPart(string ID) { throw StandIn.NS(); }

        internal StandInSheet FindSheet(string name)
        {
            return SheetList.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        void SaveAsFormat(string filename, bool asXlsx, string pw)
        {
            xlsx = asXlsx;
            password = pw;
            FullName = Path.GetFullPath(filename);
            ReadOnly = false;
            Write(FullName);
        }

        void Write(string path)
        {
            XElement root = new XElement("book",
                new XAttribute("format", xlsx ? "xlsx" : "xls"),
                new XAttribute("password", password),
                new XAttribute("shared", MultiUserEditing),
                new XAttribute("protectStructure", ProtectStructure),
                new XAttribute("windowVisible", Window.Visible),
                NameList.Select(n => n.ToXml()),
                SheetList.Select(s => s.ToXml()));
            root.Save(path);
            Saved = true;
        }

        internal static StandInBook Load(StandInApplication app, string path, bool readOnly, string readPassword)
        {
            XElement root = XElement.Load(path);
            if (root.Name != "book") throw new IOException("Excel のファイルではありません: " + path);
            if ((string)root.Attribute("password") != null && (string)root.Attribute("password") != "" && (string)root.Attribute("password") != readPassword)
            {
                throw new UnauthorizedAccessException("パスワードが違います: " + path);
            }
            StandInBook book = new StandInBook(app, path, (string)root.Attribute("format") != "xls");
            book.password = (string)root.Attribute("password") ?? "";
            book.ReadOnly = readOnly;
            book.MultiUserEditing = (bool?)root.Attribute("shared") ?? false;
            book.ProtectStructure = (bool?)root.Attribute("protectStructure") ?? false;
            book.Window.Visible = (bool?)root.Attribute("windowVisible") ?? true;
            foreach (XElement s in root.Elements("sheet"))
            {
                book.SheetList.Add(StandInSheet.FromXml(book, s));
            }
            foreach (XElement n in root.Elements("name"))
            {
                book.NameList.Add(new StandInName(book, (string)n.Attribute("sheet"), (string)n.Attribute("name"), (string)n.Attribute("refersTo")));
            }
            if (book.SheetList.Count == 0) throw new IOException("シートがありません: " + path);
            return book;
        }
    }

    /// <summary>
    /// ブックのシートの一覧 (インデックスは 1 から)
    /// </summary>
    public class StandInSheets : IExcelSheets
    {
        readonly StandInBook book;

        internal StandInSheets(StandInBook book) { this.book = book; }

        public IExcelApplication Application { get { return book.Application; } }
        public int Count { get { return book.SheetList.Count; } }
        public IExcelSheet this[int index] { get { return book.SheetList[index - 1]; } }
        public IExcelSheet Sheet(int index) { return this[index]; }
        public IExcelSheet Add() { return Add(NewName("Sheet")); }

        public IExcelSheet Add(string sheetName)
        {
            if (book.FindSheet(sheetName) != null) throw new InvalidOperationException("同じ名前のシートがあります: " + sheetName);
            StandInSheet sheet = new StandInSheet(book, sheetName);
            // The new sheet always goes last here; Excel's Sheets.Add with no position puts it
            // before the active sheet.
            book.SheetList.Add(sheet);
            book.Active = sheet;
            book.Saved = false;
            return sheet;
        }

        public void Add(IExcelSheet sheet) { Copy((StandInSheet)sheet); }

        /// <summary>
        /// 別のブックのシートを末尾にコピーする。同じ名前があれば " (2)" などを付ける。
        /// </summary>
        public void Add(IExcelSheets sheets)
        {
            foreach (StandInSheet s in ((StandInSheets)sheets).book.SheetList.ToArray())
            {
                Copy(s);
            }
        }

        public void RemoveAt(int index)
        {
            if (book.SheetList.Count <= 1) throw new InvalidOperationException("ブックには少なくとも 1 枚のシートが必要です。");
            StandInSheet sheet = book.SheetList[index - 1];
            book.SheetList.RemoveAt(index - 1);
            book.NameList.RemoveAll(n => n.Sheet == sheet.Name);
            if (book.Active == sheet) book.Active = null;
            book.Saved = false;
        }

        public int IndexOf(string sheetName)
        {
            StandInSheet s = book.FindSheet(sheetName);
            return s == null ? 0 : book.SheetList.IndexOf(s) + 1;
        }

        public IEnumerator<IExcelSheet> GetEnumerator()
        {
            foreach (StandInSheet s in book.SheetList.ToArray()) yield return s;
        }

        public void Dispose() { }

        public IExcelSheets GetSheets(string[] names) { throw StandIn.NS(); }
        public void Insert(int index, IExcelSheet sheet) { throw StandIn.NS(); }
        public void Insert(int index, IExcelSheets sheets) { throw StandIn.NS(); }
        public void Move(int index, IExcelSheet sheet) { throw StandIn.NS(); }
        public void Move(int index, IExcelSheets sheets) { throw StandIn.NS(); }

        void Copy(StandInSheet source)
        {
            string name = source.Name;
            for (int i = 2; book.FindSheet(name) != null; i++)
            {
                name = source.Name + " (" + i + ")";
            }
            StandInSheet copy = StandInSheet.FromXml(book, source.ToXml());
            copy.Name = name;
            book.SheetList.Add(copy);
            foreach (StandInName n in source.Book.NameList.Where(n => n.Sheet == source.Name).ToArray())
            {
                book.NameList.Add(new StandInName(book, name, n.Key, n.Value.Replace(StandInName.Quote(source.Name) + "!", StandInName.Quote(name) + "!")));
            }
            book.Saved = false;
        }

        string NewName(string prefix)
        {
            int i = 1;
            while (book.FindSheet(prefix + i) != null) i++;
            return prefix + i;
        }
    }

    /// <summary>
    /// 名前の一覧。sheet が null ならブック全体の名前 (シートの名前を含む)、あればそのシートの名前。
    /// </summary>
    public class StandInNames : IExcelNames
    {
        readonly StandInBook book;
        readonly string sheet;

        internal StandInNames(StandInBook book, string sheet) { this.book = book; this.sheet = sheet; }

        IEnumerable<StandInName> List { get { return book.NameList.Where(n => sheet == null || n.Sheet == sheet).ToArray(); } }

        public IExcelApplication Application { get { return book.Application; } }
        public int Count { get { return List.Count(); } }
        public IExcelName this[int Index] { get { return List.ElementAt(Index - 1); } }

        public IExcelName Add(string name, string data)
        {
            book.NameList.RemoveAll(n => n.Sheet == sheet && n.Key == name);
            StandInName added = new StandInName(book, sheet, name, data);
            book.NameList.Add(added);
            return added;
        }

        public IEnumerator<IExcelName> GetEnumerator() { foreach (StandInName n in List) yield return n; }
        public void Dispose() { }
    }

    /// <summary>
    /// 定義された名前。シートの名前の Name は "Sheet1!key" ('My Sheet'!key) の形。
    /// </summary>
    public class StandInName : IExcelName
    {
        readonly StandInBook book;
        internal string Sheet;
        internal readonly string Key;

        internal StandInName(StandInBook book, string sheet, string key, string value)
        {
            this.book = book;
            Sheet = sheet;
            Key = key;
            Value = value;
        }

        public IExcelApplication Application { get { return book.Application; } }
        public string Name { get { return Sheet == null ? Key : Quote(Sheet) + "!" + Key; } set { throw StandIn.NS(); } }
        public string NameLocal { get { return Name; } set { throw StandIn.NS(); } }
        public string Value { get; set; }

        /// <summary>
        /// 参照先のセル範囲 ("=Sheet1!$A$1:$B$2")。シートが無い参照 (#REF!) は例外。
        /// </summary>
        public IExcelRange RefersToRange
        {
            get
            {
                string refers = Value.TrimStart('=');
                int bang = refers.LastIndexOf('!');
                string sheetName = refers.Substring(0, Math.Max(bang, 0));
                if (sheetName.StartsWith("'")) sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
                StandInSheet target = book.FindSheet(sheetName);
                if (target == null || refers.ToUpper().EndsWith("#REF!")) throw new InvalidOperationException("参照先がありません: " + Value);
                return target.GetRange(refers.Substring(bang + 1));
            }
            set { throw StandIn.NS(); }
        }

        public void Delete() { book.NameList.Remove(this); }
        public void Dispose() { }

        internal XElement ToXml()
        {
            return new XElement("name", Sheet == null ? null : new XAttribute("sheet", Sheet), new XAttribute("name", Key), new XAttribute("refersTo", Value));
        }

        /// <summary>
        /// 英数字と _ 以外を含むシート名は ' で囲む (中の ' は 2 つにする)
        /// </summary>
        internal static string Quote(string sheetName)
        {
            return sheetName.All(c => char.IsLetterOrDigit(c) || c == '_') && !char.IsDigit(sheetName[0]) ? sheetName : "'" + sheetName.Replace("'", "''") + "'";
        }
    }
}
