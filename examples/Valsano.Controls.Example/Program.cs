// 001 Valsano.Controls の例: 課題の仕事のコントロールを 1 つのウィンドウのタブに並べる (13-19 はグリッド・プロパティグリッド・図面編集)。
// 使い方: mono Valsano.Controls.Example.exe [最初に開くタブ番号 1-19]
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Valsano.Controls;
using Valsano.Controls.Ribbon;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Controls.Example
{
    static partial class Program
    {
        /// <summary>
        /// The one log box is shared by every tab and handler; `Log` checks it for null and
        /// disposal, so logging also works before the form exists and after it closes.
        /// </summary>
        static TextBox log;

        [STAThread]
        static void Main(string[] args)
        {
            // With `CatchException`, exceptions on the UI thread go to `ThreadException` and are
            // logged instead of ending the program.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => Log("例外: " + Brief(e.Exception));
            Form f = new Form { Text = "Valsano.Controls example", Size = new Size(900, 640) };
            log = new TextBox { Dock = DockStyle.Bottom, Multiline = true, Height = 110, ScrollBars = ScrollBars.Vertical };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            string[] names = { "1 入力", "2 数値", "3 日付", "4 スタイル", "5 配置保存", "6 入力補助", "7 ボタン画像", "8 ダイアログ", "9 ツリー・リスト", "10 プレビュー", "11 DotNetBar", "12 待機", "13 DataGridViewEx", "14 行選択", "15 ツリーグリッド", "16 セル", "17 プロパティ", "18 サイズ可変", "19 図面編集" };
            // Pairs with `names` by index, so both arrays must keep the same length and order.
            Action<FlowLayoutPanel>[] fills = { Job1, Job2, Job3, Job4, Job5, Job6, Job7, Job8, Job9, Job10, Job11, Job12, Job13, Job14, Job15, Job16, Job17, Job18, Job19 };
            int start = 0;
            // A non-numeric argument leaves `start` at 0, which selects no tab and defers no extra
            // grid tab; tab numbers are 1-based.
            if (args.Length > 0) int.TryParse(args[0], out start);
            for (int i = 0; i < names.Length; i++)
            {
                TabPage page = new TabPage(names[i]);
                FlowLayoutPanel p = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
                page.Controls.Add(p);
                tabs.TabPages.Add(page);
                // Copies the loop variable so each lambda captures its own index; capturing `i`
                // directly would give every handler the final value after the loop.
                int n = i;
                Action fill = () => { try { fills[n](p); } catch (Exception ex) { Log(names[n] + ": " + Brief(ex)); } };
                // グリッドのタブ (13-16) を 2 つ以上作っておくと Mono ではフォームの最初の Show が戻らないので、最初に開くタブ以外はタブを開くとき (表示の前) に作る
                TabControlCancelEventHandler load = null;
                // `load` is declared null first so the lambda can remove itself, and it is removed
                // before `fill` so a tab is filled only once.
                load = (s, e) => { if (e.TabPage == page) { tabs.Selecting -= load; fill(); } };
                // Indices 12–15 are tabs 13–16. For example, with `start` = 14, index 13 is filled
                // now and indices 12, 14 and 15 wait for their first selection; every other tab is
                // filled immediately.
                if (n >= 12 && n <= 15 && n != start - 1) tabs.Selecting += load; else fill();
            }
            f.Controls.Add(tabs);
            f.Controls.Add(log);
            // An out-of-range or zero `start` leaves the first tab selected.
            if (start >= 1 && start <= names.Length)
                tabs.SelectedIndex = start - 1;
            Application.Run(f);
        }

        static void Log(string s)
        {
            Console.WriteLine(s);
            // The console line is always written; the text box is skipped when it is missing or
            // already disposed.
            if (log != null && !log.IsDisposed) log.AppendText(s + Environment.NewLine);
        }

        /// <summary>
        /// 例外の種類・メッセージと、それを投げた最初の 2 フレーム
        /// </summary>
        static string Brief(Exception ex)
        {
            // An exception that was never thrown has a null `StackTrace`; the `??` turns that into
            // one empty element, so the join still has something to take.
            string[] st = (ex.StackTrace ?? "").Split('\n');
            // Takes at most two trace lines, joins them with " <" and strips the "  at " prefixes;
            // `Math.Min` covers traces shorter than two lines.
            return ex.GetType().Name + ": " + ex.Message + " @" + string.Join(" <", st, 0, Math.Min(2, st.Length)).Replace("  at ", "");
        }

        /// <summary>
        /// Returns the control with its own type so callers can keep configuring it in the same
        /// expression.
        /// </summary>
        static T Add<T>(FlowLayoutPanel p, T c) where T : Control
        {
            p.Controls.Add(c);
            return c;
        }

        static Button Btn(FlowLayoutPanel p, string text, Action a)
        {
            Button b = Add(p, new Button { Text = text, AutoSize = true });
            // Each click runs inside a try block, so a failing demo is logged with the button's
            // text instead of reaching `ThreadException`.
            b.Click += (s, e) => { try { a(); } catch (Exception ex) { Log(text + ": " + Brief(ex)); } };
            return b;
        }

        static void Job1(FlowLayoutPanel p)
        {
            MovEdit a = Add(p, new MovEdit { InputKeyMask = KeyMaskType.mkNumeric, Text = "123" });
            IntMovEdit b = Add(p, new IntMovEdit { Maximum = 100, Minimum = 0 });
            IntMovEditEx c = Add(p, new IntMovEditEx());
            MaxByteLengthTextBox d = Add(p, new MaxByteLengthTextBox { MaxByteLength = 6 });
            // Enter cycles a → b → c → d → a, while the Down/Up links exist only between a and b.
            a.ExitByEnter = b; b.ExitByEnter = c; c.ExitByEnter = d; d.ExitByEnter = a;
            a.ExitByDown = b; b.ExitByUp = a;
        }

        static void Job2(FlowLayoutPanel p)
        {
            Add(p, new NumericUpDownEx { EmptyMode = EmptyMode.AllowEmptyAlways, InputKeyMask = KeyMaskType.mkRealPlus });
            Add(p, new NumericUpDownExDouble { Value = 1.5 });
            Add(p, new NumericUpDownExInt { IsMouseWheelValueChange = false });
        }

        static void Job3(FlowLayoutPanel p)
        {
            DateTimeSelectorEx d = Add(p, new DateTimeSelectorEx(null));
            d.Value = new DateTime(2019, 5, 1);
            Btn(p, "空白モード", () => d.空白モード = true);
            Btn(p, "値", () => Log("値: " + d.Value));
            Btn(p, "CalendarForm", () =>
            {
                CalendarForm cf = new CalendarForm { SelectionDate = DateTime.Today };
                cf.Show();
            });
            // Each click appends another selector to the same panel.
            Btn(p, "DateTimeSelector (KojiData)", () => Add(p, new DateTimeSelector(null)));
        }

        static void Job4(FlowLayoutPanel p)
        {
            // Subscribed before any combo is added, so each combo that already has items when it
            // is added starts on its first item. Combos that load their items later stay
            // unselected.
            p.ControlAdded += (s, e) => { ComboBox c = e.Control as ComboBox; if (c != null && c.Items.Count > 0) c.SelectedIndex = 0; };
            // デザイナーと同じくコンテナに入れる (Site が付いたときだけ項目を読み込むコントロールがある)
            System.ComponentModel.Container components = new System.ComponentModel.Container();
            // The container lives as long as the tab's panel, so the sited combos keep their
            // components until the panel is disposed.
            p.Disposed += (s, e) => components.Dispose();
            Add(p, new DashStyleComboBox());
            Add(p, new HatchStyleComboBox());
            Add(p, new LineWidthComboBox());
            Add(p, new ArrowSizeComboBox(components));
            Add(p, new SelectSizeComboBox(components));
            Add(p, new SelectSizeComboBoxEx());
            Add(p, new VerticalStringAlignComboBox());
            Add(p, new HorizonalStringAlignComboBox());
            Add(p, new KsBrushStyleComboBox(components));
            Add(p, new ColorPickerButtonEx { DisplayNoColor = true, Text = "色" });
            Add(p, new FontNameComboBox());
        }

        static void Job5(FlowLayoutPanel p)
        {
            Btn(p, "配置を保存するフォームを開く", () => LayoutForm.Open());
        }

        static void Job6(FlowLayoutPanel p)
        {
            Label l = Add(p, new Label { AutoSize = true, Text = "ホイール/キー:" });
            // These are static, application-wide events, so the label reports wheel and key input
            // from anywhere in the application.
            ApplicationMessageHandler.AppMouseWheel += e => l.Text = "ホイール " + e.Delta;
            ApplicationMessageHandler.AppKeyDown += e => l.Text = "キー " + e.KeyCode;
            // Writes a string and reads it back as text to show the round trip.
            Btn(p, "ClipboardEx.SetText", () => { ClipboardEx.SetDataObject("Valsano"); Log("Clipboard: " + ClipboardEx.GetDataObject().GetData(DataFormats.Text)); });
            // `FindForm` returns the main window, so tab indexes are re-sorted across the whole
            // form, not just this panel.
            Btn(p, "SortChildrensTabIndex", () => { FormLayouter.SortChildrensTabIndex(p.FindForm()); Log("TabIndex を並べ替え"); });
        }

        static void Job7(FlowLayoutPanel p)
        {
            Add(p, new PictureBox { Image = KsImages.GetKsImage(KsImages.IMAGE_TYPE.KS_BMP_SAVE), Size = new Size(20, 20) });
            Add(p, new Label { Text = "Hand カーソル", Cursor = CursorsEx.Hand, AutoSize = true });
            Add(p, new LabelGrip());
            Add(p, new BitButton(null) { Text = "OK", ImageButtonType = BitButton.BUTTON_TYPE.KS_BTN_OK, Size = new Size(90, 30) });
        }

        static void Job8(FlowLayoutPanel p)
        {
            Btn(p, "CalculatorForm", () => new CalculatorForm().Show());
            Btn(p, "BackgroundWorkerForm", () =>
            {
                BackgroundWorkerForm w = new BackgroundWorkerForm { Message = "処理中" };
                // The work only sleeps 1.5 s; the dialog result is logged after it closes.
                w.OnDoWork += (s, e) => System.Threading.Thread.Sleep(1500);
                Log("BackgroundWorkerForm: " + w.ShowDialog());
            });
            Btn(p, "OpenFileDialogEx", () => { OpenFileDialogEx d = new OpenFileDialogEx { Filter = "テキスト|*.txt" }; Log("Open: " + d.ShowDialog() + " " + d.FileName); });
            Btn(p, "SaveFileDialogEx", () => { SaveFileDialogEx d = new SaveFileDialogEx { Filter = "テキスト|*.txt", DefaultExt = "txt" }; Log("Save: " + d.ShowDialog() + " " + d.FileName); });
            Btn(p, "MultiLineEditDialog", () =>
            {
                // The dialog type is looked up by name in `MovEdit`'s assembly and created with
                // the non-public constructor flag set, because it is not reachable as a public
                // type here.
                Form d = (Form)Activator.CreateInstance(typeof(MovEdit).Assembly.GetType("TextInputDialogs.MultiLineEditDialog"), true);
                d.Show();
            });
        }

        static void Job9(FlowLayoutPanel p)
        {
            // `Add` returns the `ListViewEx`, so its first item is added in the same statement.
            Add(p, new ListViewEx { View = View.Details, CheckBoxes = true, Size = new Size(160, 120) }).Items.Add("項目");
            Add(p, new HistoryComboBox { Name = "history" });
            ThumbNailListView t = Add(p, new ThumbNailListView { Size = new Size(300, 150) });
            // Each thumbnail is backed by a PNG written to the temp folder by `SampleImage`.
            t.AddThumbNail(new Thumb(SampleImage("a.png", Color.SteelBlue)));
            t.AddThumbNail(new Thumb(SampleImage("b.png", Color.IndianRed)));
            TreeViewEx tv = Add(p, new TreeViewEx { Size = new Size(150, 120), AllowDrop = true });
            tv.Nodes.Add("親").Nodes.Add("子");
            tv.Nodes.Add("別");
            Add(p, new CheckTreeView(null) { Size = new Size(150, 120) }).Nodes.Add("チェック");
        }

        /// <summary>
        /// 一時フォルダに 64x48 の見本画像を書き、そのパスを返す
        /// </summary>
        static string SampleImage(string name, Color color)
        {
            // Uses a fixed subfolder of the temp path; `CreateDirectory` does nothing if it
            // exists, and each call overwrites the same-named file.
            string dir = Path.Combine(Path.GetTempPath(), "Valsano.Controls.Example");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(64, 48))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(color);
                    g.DrawString(name, SystemFonts.DefaultFont, Brushes.White, 4, 4);
                }
                // Saved after the `Graphics` is disposed, so the fill and text are already on the
                // bitmap.
                b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Gives the thumbnail list a file path, a hint equal to the file name, and a new read
        /// stream on each `GetImageStream` call.
        /// </summary>
        class Thumb : IThumbNailData
        {
            public Thumb(string path) { FileName = path; }
            public string FileName { get; private set; }
            public string Hint { get { return Path.GetFileName(FileName); } }
            public Stream GetImageStream() { return File.OpenRead(FileName); }
        }

        /// <summary>
        /// Returns a new bitmap on every call, so each picture control gets its own image.
        /// </summary>
        static Bitmap Sample()
        {
            Bitmap b = new Bitmap(400, 300);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                g.DrawEllipse(Pens.Blue, 10, 10, 380, 280);
            }
            return b;
        }

        static void Job10(FlowLayoutPanel p)
        {
            Add(p, new PictureControl { Image = Sample(), Size = new Size(160, 120) });
            Add(p, new PictureScrollableControl { Image = Sample(), Size = new Size(160, 120) });
            Add(p, new PictureScrollablePanel { Image = Sample(), Size = new Size(160, 120) });
            PictureDrawDatasPreview pv = Add(p, new PictureDrawDatasPreview { Size = new Size(240, 180) });
            // A one-element array holding the frame/diagonal/text drawing.
            pv.DrawDatas = new[] { SampleDrawDatas() };
            pv.UseOnPaintAdjust = true;
            PrintDocument doc = new PrintDocument();
            // Draws one page; `HasMorePages = false` ends printing after it.
            doc.PrintPage += (s, e) => { e.Graphics.DrawString("Valsano", new Font("IPAGothic", 40), Brushes.Black, 100, 100); e.HasMorePages = false; };
            // 印刷プレビューはプリンタが要る (無ければ Mono が「No printers are installed」を出す)
            Btn(p, "PrintPreviewControlEx", () => Add(p, new PrintPreviewControlEx { Document = doc, Size = new Size(200, 180) }));
            Add(p, new PaperSpaceControl());
        }

        /// <summary>
        /// 100x60 mm の枠と対角線と文字の描画データ
        /// </summary>
        internal static DrawDatas SampleDrawDatas()
        {
            // The rectangle spans (0,0)–(100,60), the red line joins those two corners, and the
            // text is centred at (50,30), the middle of the frame.
            DrawDatas d = new DrawDatas(DrawCondition.アプリケーション);
            d.Write(new PolyLineElement(new PolyLineD(new RectangleD(0, 0, 100, 60))) { Pen = new Pen(Color.Blue, 0.5f) });
            d.Write(new Pen(Color.Red, 0.3f), new LineD(new PointD(0, 0), new PointD(100, 60)));
            d.Write("Valsano", new Font("IPAGothic", 12), Color.Black, new PointD(50, 30), new StringFormat { Alignment = StringAlignment.Center });
            return d;
        }

        static void Job11(FlowLayoutPanel p)
        {
            RibbonControlEx r = Add(p, new RibbonControlEx { Size = new Size(300, 80) });
            Add(p, new DockSiteEx { Size = new Size(100, 60), BackColor = Color.LightSteelBlue });
            Panel host = Add(p, new Panel { Size = new Size(220, 100), BorderStyle = BorderStyle.FixedSingle });
            host.Controls.Add(new Panel { Dock = DockStyle.Fill, BackColor = Color.White });
            host.Controls.Add(new ExpandableSplitterEx { Dock = DockStyle.Left });
            host.Controls.Add(new Panel { Dock = DockStyle.Left, Width = 60, BackColor = Color.LightGray });
            SplitContainerEx sc = Add(p, new SplitContainerEx { Size = new Size(200, 100), BorderStyle = BorderStyle.FixedSingle });
            // Logs the new distance only for moves made by the user.
            sc.UserSplitterMoved += (s, e) => Log("UserSplitterMoved " + sc.SplitterDistance);
        }

        static void Job12(FlowLayoutPanel p)
        {
            // Sleeps on the UI thread, so the window is busy for 2 s while the animation is shown,
            // then closes it and logs.
            Btn(p, "WaitAnimation 2 秒", () =>
            {
                WaitAnimation.ShowWaitAnimation("通信を確認中・・・");
                System.Threading.Thread.Sleep(2000);
                WaitAnimation.CloseWaitAnimation();
                Log("WaitAnimation を閉じました");
            });
        }
    }
}
