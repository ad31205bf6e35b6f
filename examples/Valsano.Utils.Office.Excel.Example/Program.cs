/*
 * Plays the add-in host for one run. Main creates an Excel application and a book, then starts the
 * plug-ins through PlugInManager. It takes the first command tag from the ribbon XML, asks for
 * that command's UI state and executes it, then reads A1 to see whether the command ran. Next it
 * saves two one-sheet books, combines them with ExcelUtils.CombineExcelFiles and lists the sheets
 * of the result. ExampleTaskPaneManager keeps one ExampleTaskPane per UserControl, and a pane
 * calls its closed callback when it goes from shown to hidden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Valsano.Utils.Office.Excel.Control;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Office.Excel.PlugIn;

namespace Valsano.Utils.Office.Excel.Example
{
    /// <summary>
    /// Excel アドインの側 (ホスト) の役をする例。
    /// Excel (stubs/Excel のスタンドイン) の IExcelApplication を作り、タスクペインの管理を渡し、
    /// *.ExcelPlugIn.dll を読み込んでリボンの XML を取り出し、コマンドを実行する。
    /// 続けてユーティリティのジョブを 1 つ (ブックの結合) 実行する。
    /// 使い方: Valsano.Utils.Office.Excel.Example.exe [出力フォルダー]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // With no argument the folder is excel-example-out under the current directory, made
            // absolute so the saved book paths are absolute too.
            string outDir = Path.GetFullPath(args.Length > 0 ? args[0] : "excel-example-out");
            Directory.CreateDirectory(outDir);

            // プラグイン (Excel のスタンドインと例のプラグイン) は実行ファイルのフォルダーにある
            ExcelUtils.SetPluginPath(AppDomain.CurrentDomain.BaseDirectory);
            ExcelUtils.FindExcelProcessRetryCount = 0;

            IExcelApplication app = ExcelUtils.CreateExcelApplication(null);
            // This book's first sheet is the one read back after the command, so the book is
            // created before the plug-ins start.
            IExcelBook book = app.Books.AddXLSXBook();
            app.SetCustomTaskPaneManager(new ExampleTaskPaneManager(app));

            PlugInManager manager = new PlugInManager(app);
            Console.WriteLine("StartUpPlugIn: " + manager.StartUpPlugIn());
            XmlDocument ribbon = manager.GetCustomUIXML();
            Console.WriteLine("リボン XML: " + ribbon.OuterXml);

            // Picks the first element of any name that has a command attribute; with the example
            // plug-in's ribbon that is the WriteTitle button, so tag is the full name of
            // WriteTitleCommand. A ribbon without such an element gives null, and the next line
            // then throws.
            XmlNode button = ribbon.SelectSingleNode("//*[@command]");
            string tag = button.Attributes["command"].Value;
            // Both start true and are printed as OnUpdateUI leaves them.
            bool enabled = true, visible = true;
            manager.OnUpdateUI(tag, app.UICondition, ref enabled, ref visible);
            Console.WriteLine("コマンド " + tag + ": enabled=" + enabled + " visible=" + visible);

            manager.ExecuteCommand(tag, "見出し");
            string a1 = book.Sheets[1].GetRange(1, 1).Text;
            // An empty A1 is taken to mean the command was refused; the return value of
            // ExecuteCommand is not used.
            Console.WriteLine(a1 == "" ? "ExecuteCommand: キーコードが無いため拒否されました (A1 は空のまま)" : "ExecuteCommand: 実行されました (A1=" + a1 + ")");
            manager.ShutdownPlugIn();

            // ユーティリティのジョブ: 2 つのブックを 1 つに結合する
            List<string> sources = new List<string>();
            // Builds source1.xlsx and source2.xlsx, with sheets 表1 and 表2 holding ブック1 のデータ and
            // ブック2 のデータ in A1; each book is closed after saving and before the files are combined.
            for (int i = 1; i <= 2; i++)
            {
                IExcelBook source = app.Books.AddXLSXBook();
                source.Sheets[1].Name = "表" + i;
                source.Sheets[1].GetRange(1, 1).Text = "ブック" + i + " のデータ";
                string path = Path.Combine(outDir, "source" + i + ".xlsx");
                source.SaveAsXLSX(path);
                source.Close();
                sources.Add(path);
            }
            string combined = Path.Combine(outDir, "combined.xlsx");
            List<string> errorFiles = new List<string>();
            bool cannotReleaseLink = false;
            // errorFiles and cannotReleaseLink come back by reference, but only the error file
            // count is printed.
            bool ok = ExcelUtils.CombineExcelFiles(combined, true, sources, ref errorFiles, ref cannotReleaseLink);
            ExcelUtils.QuitBackApplication();
            Console.WriteLine("CombineExcelFiles: " + ok + " 取り込めなかったファイル: " + errorFiles.Count + " -> " + combined);
            // The combined file is opened read-only to list each sheet's name and its A1.
            IExcelBook result = app.Books.OpenReadOnly(combined);
            foreach (IExcelSheet sheet in result.Sheets)
            {
                Console.WriteLine("  シート " + sheet.Name + ": A1=" + sheet.GetRange(1, 1).Text);
            }
            app.Quit();
            // Exit code 0 needs both a successful combine and an empty A1, which is the expected
            // refusal; if the command wrote A1, the exit code is 1.
            return ok && a1 == "" ? 0 : 1;
        }
    }

    /// <summary>
    /// アドインの役のタスクペイン管理: ユーザーコントロールごとにペイン (表示状態) を持つ
    /// </summary>
    class ExampleTaskPaneManager : IExcelCustomTaskPaneManager
    {
        readonly IExcelApplication m_application;
        /// <summary>
        /// Keyed by the UserControl instance; adding a control that is already present replaces its
        /// pane without hiding the old one, so the old pane's callback is not called.
        /// </summary>
        readonly Dictionary<UserControl, ExampleTaskPane> m_panes = new Dictionary<UserControl, ExampleTaskPane>();

        public ExampleTaskPaneManager(IExcelApplication application) { m_application = application; }

        public IExcelApplication Application { get { return m_application; } }
        public int Count { get { return m_panes.Count; } }
        public bool Contains(UserControl userControl) { return m_panes.ContainsKey(userControl); }

        public IExcelCustomTaskPane Add(UserControl userControl, string title)
        {
            ExampleTaskPane pane = new ExampleTaskPane(m_application, userControl, title);
            m_panes[userControl] = pane;
            return pane;
        }

        public IExcelCustomTaskPane GetCustomPane(UserControl userControl)
        {
            ExampleTaskPane pane;
            // A control that was never added gives null.
            return m_panes.TryGetValue(userControl, out pane) ? pane : null;
        }

        public void Close()
        {
            // Hiding each pane before clearing makes every shown pane call its closed callback;
            // panes that are already hidden call nothing.
            foreach (ExampleTaskPane pane in m_panes.Values) pane.Visible = false;
            m_panes.Clear();
        }

        public void Dispose() { Close(); }
    }

    /// <summary>
    /// タスクペイン 1 つ。非表示にされると OnClosedCustomTaskPane を呼ぶ。
    /// </summary>
    class ExampleTaskPane : IExcelCustomTaskPane
    {
        bool m_visible;

        public ExampleTaskPane(IExcelApplication application, UserControl userControl, string caption)
        {
            Application = application;
            UserControl = userControl;
            Caption = caption;
            Enabled = true;
        }

        public IExcelApplication Application { get; private set; }
        public UserControl UserControl { get; private set; }
        public string Caption { get; private set; }
        public bool Enabled { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Event_ClosedCustomPane OnClosedCustomTaskPane { get; set; }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                // Only a change from shown to hidden counts as closing, and a new pane starts
                // hidden, so setting false on it calls nothing. The field is updated first, so the
                // callback sees Visible as false.
                bool closing = m_visible && !value;
                m_visible = value;
                if (closing && OnClosedCustomTaskPane != null) OnClosedCustomTaskPane(this);
            }
        }

        /// <summary>
        /// Does nothing: the pane is not hidden and the UserControl is not disposed.
        /// </summary>
        public void Dispose() { }
    }
}
