// 13-19: グリッド・セル・プロパティグリッド・サイズ可変フォーム・図面編集キャンバス
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsano.Controls.DrawEntities;
using Valsano.Controls.Grids;
using Valsano.Controls.PropertyGrid;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Valsano.Drawing.Style;

namespace Valsano.Controls.Example
{
    /// <summary>
    /// キー・マウスのメッセージを送るためのグリッド (ホストの代わり)
    /// </summary>
    class ExGrid : DataGridViewEx
    {
        /// <summary>
        /// Builds a message with the key code as wParam and hands it straight to WndProc, bypassing
        /// the message queue. msg is the caller's message number.
        /// </summary>
        public void Send(int msg, Keys key) { Message m = Message.Create(Handle, msg, (IntPtr)(int)key, IntPtr.Zero); WndProc(ref m); }
        public bool Key(Keys k) { return ProcessDataGridViewKey(new KeyEventArgs(k)); }
        /// <summary>
        /// Any value of what other than "down" or "move" is treated as a button release.
        /// </summary>
        public void Mouse(string what, MouseButtons b, int x, int y)
        {
            MouseEventArgs e = new MouseEventArgs(b, 1, x, y, 0);
            if (what == "down") OnMouseDown(e); else if (what == "move") OnMouseMove(e); else OnMouseUp(e);
        }
    }

    /// <summary>
    /// 元に戻す操作を積むだけのブロック (ホストの代わり)
    /// </summary>
    class UndoBlock : IUndoRedoBlock
    {
        public readonly List<IUndoRedoOperator> Ops = new List<IUndoRedoOperator>();
        public void PushOperator(IUndoRedoOperator op) { Ops.Add(op); }
        /// <summary>
        /// Undoes the operators newest first and then clears them. For example, pushes A then B
        /// undo B, then A, and a second Undo does nothing.
        /// </summary>
        public void Undo() { for (int i = Ops.Count - 1; i >= 0; i--) Ops[i].Undo(); Ops.Clear(); }
    }

    /// <summary>
    /// プロパティグリッドで編集する見本の設定
    /// </summary>
    public class SampleSetting
    {
        /// <summary>
        /// The PropertyName strings in SampleItems are the same as these property names.
        /// </summary>
        public bool 表示 { get; set; } = true;
        public DashStyle 線種 { get; set; } = DashStyle.Dash;
        public Color 色 { get; set; } = Color.Red;
        public int 幅 { get; set; } = 3;
    }

    /// <summary>
    /// 図面のセル (CellNavigator が読む位置と番号)
    /// </summary>
    public class SampleCell : IEntityCellInfo
    {
        /// <summary>
        /// NewCanvas fills this with column and row positions as (x, y, 1, 1) and numbers the cells
        /// row by row, so (1,1) has Index 4.
        /// </summary>
        public Rectangle Rect { get; set; }
        public int Index { get; set; }
    }

    /// <summary>
    /// 図面編集キャンバスのマウスを受け取る見本のオペレーター
    /// </summary>
    public class LogOperator : BaseDrawEntitiesPreviewOperator
    {
        public readonly List<string> Seen = new List<string>();
        /// <summary>
        /// Job19 selects the operator by this same string through SetActiveOperator.
        /// </summary>
        public override string GetName() { return "ログ"; }
        /// <summary>
        /// The location is logged before the base handler runs, so it is recorded even if the base
        /// handler throws.
        /// </summary>
        public override void OnLeftMouseDown(object sender, DrawEnitiesMouseEventArgs args) { Seen.Add("down " + args.Location); base.OnLeftMouseDown(sender, args); }
        public override void OnLeftMouseUp(object sender, DrawEnitiesMouseEventArgs args) { Seen.Add("up " + args.Location); base.OnLeftMouseUp(sender, args); }
    }

    static partial class Program
    {
        static string Cells(DataGridView g)
        {
            // Skips the new-row placeholder, shows null as "-" and dates as yyyy-MM-dd, joins
            // cells with commas and rows with " / ". The row from NewExGrid prints as
            // "x,9,9.5,2020-01-01,False".
            return string.Join(" / ", g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => string.Join(",", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value == null ? "-" : c.Value is DateTime ? ((DateTime)c.Value).ToString("yyyy-MM-dd") : c.Value.ToString()))));
        }

        static void Try(string what, Action a)
        {
            // Calls made through Call arrive wrapped by MethodInfo.Invoke, so the inner exception
            // is logged when there is one.
            try { a(); } catch (Exception ex) { Log(what + ": " + Brief(ex.InnerException ?? ex)); }
        }

        internal static ExGrid NewExGrid()
        {
            ExGrid g = new ExGrid { Size = new Size(560, 200), AllowUserToRowMove = true };
            // Mono のセルは列の ValueType を引き継がないので、セルの型をテンプレートに持たせる
            string[] names = { "名前", "数量", "単価", "日付", "済" };
            // This array is index-aligned with names, so column 1 "数量" holds int cells.
            Type[] types = { typeof(string), typeof(int), typeof(double), typeof(DateTime), typeof(bool) };
            for (int i = 0; i < names.Length; i++)
                g.Columns.Add(new DataGridViewTextBoxColumn { Name = names[i], CellTemplate = new DataGridViewTextBoxCell { ValueType = types[i] } });
            // The single starting row has one value per column in column order.
            g.Rows.Add("x", 9, 9.5, new DateTime(2020, 1, 1), false);
            return g;
        }

        static void Job13(FlowLayoutPanel p)
        {
            ExGrid g = Add(p, NewExGrid());
            // The handler reports how many rows moved in each user move.
            g.UserRowMoveded += (s, e) => Log("UserRowMoveded: " + e.Rows.Length + " 行");
            Btn(p, "貼り付け (タブ・改行、行追加)", () =>
            {
                // Pastes three tab-separated rows. The second row has "x" in the int column and an
                // empty date, which shows how the paste treats text that is not a number.
                Clipboard.SetText("a\t1\t2.5\t2024/01/02\tTrue\r\nb\tx\t3\t\tFalse\r\nc\t3\t4.5\t2024/3/4\ttrue\r\n");
                // Starting at the top-left cell makes the paste fill from column 0, row 0.
                Try("CurrentCell", () => g.CurrentCell = g[0, 0]);
                Log("PasteFromClipboard " + g.PasteFromClipboard() + ": " + Cells(g));
            });
            // Only cell (1,0) is selected, so Delete acts on the 数量 cell of the first row.
            Btn(p, "Delete (選択セル)", () => { g.ClearSelection(); g[1, 0].Selected = true; g.Send(0x100, Keys.Delete); Log("Delete: " + Cells(g)); });
            // Cell (2,0) is added to whatever selection remains, with no ClearSelection first.
            Btn(p, "Alt+Del (WM_SYSKEYDOWN)", () => { g[2, 0].Selected = true; g.Send(0x104, Keys.Delete); Log("Alt+Del (Alt が押されていなければ何もしない): " + Cells(g)); });
            Btn(p, "Begin/EndUpdate", () =>
            {
                // The current cell is set first so the log after EndUpdate(true) shows where the
                // current cell ends up after the rows are replaced.
                Try("CurrentCell", () => g.CurrentCell = g[2, 1]);
                g.BeginUpdate();
                g.Rows.Clear();
                // Writes three rows: r0,0,0,today,true / r1,1,1.5,today,false / r2,2,3,today,true.
                for (int i = 0; i < 3; i++) g.Rows.Add("r" + i, i, i * 1.5, DateTime.Today, i % 2 == 0);
                g.EndUpdate(true);
                Log("EndUpdate 後の CurrentCell: " + g.CurrentCell.ColumnIndex + "," + g.CurrentCell.RowIndex);
            });
            // Records the column before the key so the log shows the move as before → after, with
            // -1 when there was no current cell.
            Btn(p, "Enter", () => { int c = g.CurrentCell == null ? -1 : g.CurrentCell.ColumnIndex; Try("Enter", () => g.Key(Keys.Enter)); Log("Enter: 列 " + c + " → " + g.CurrentCell.ColumnIndex); });
            Btn(p, "行 0 を行 2 の上へ (DoRowMove)", () =>
            {
                g.BeginUpdate();
                ((DataGridViewExRowHeaderCell)g.Rows[0].HeaderCell).DoRowMove(2, new List<DataGridViewRow> { g.Rows[0] });
                g.EndUpdate(false);
                Log("行移動後: " + Cells(g));
            });
            Btn(p, "行 0 を行 2 の上へドラッグ", () =>
            {
                // Column index -1 gives the row header rectangles of rows 0 and 2.
                Rectangle h0 = g.GetCellDisplayRectangle(-1, 0, false), h2 = g.GetCellDisplayRectangle(-1, 2, false);
                g.ClearSelection(); g.Rows[0].Selected = true;
                Try("drag", () =>
                {
                    // The move without a button comes first, then the press, then the drag to 2
                    // pixels below the top of row 2's header and the release, which is the event
                    // order a real drag produces.
                    g.Mouse("move", MouseButtons.None, h0.X + 5, h0.Y + 5);
                    g.Mouse("down", MouseButtons.Left, h0.X + 5, h0.Y + 5);
                    g.Mouse("move", MouseButtons.Left, h2.X + 5, h2.Y + 2);
                    g.Mouse("up", MouseButtons.Left, h2.X + 5, h2.Y + 2);
                });
                Log("ドラッグ後: " + Cells(g));
            });
        }

        static void Job14(FlowLayoutPanel p)
        {
            // The two grid kinds get identical columns and five rows so one click can be compared
            // across both.
            DataSelectGridView a = Add(p, new DataSelectGridView { Size = new Size(300, 180) });
            DataSelectGridViewEX b = Add(p, new DataSelectGridViewEX { Size = new Size(300, 180) });
            foreach (DataGridView g in new DataGridView[] { a, b })
            {
                g.Columns.Add("名前", "名前");
                for (int i = 0; i < 5; i++) g.Rows.Add("行" + i);
            }
            a.IsSelectedChanged += (s, e) => Log("DataSelectGridView IsSelectedChanged");
            b.IsSelectedChanging += (s, e) => Log("EX IsSelectedChanging");
            b.IsSelectedChanged += (s, e) => Log("EX IsSelectedChanged");
            b.IsSelectedAllChanged += s => Log("EX IsSelectedAllChanged 数=" + b.GetSelectCount());
            Btn(p, "行 1 をクリック (両方)", () =>
            {
                foreach (DataGridView g in new DataGridView[] { a, b })
                {
                    Rectangle r = g.GetCellDisplayRectangle(0, 1, false);
                    // OnCellMouseDown and OnMouseUp are protected, so Call reaches them by
                    // reflection. The point is 5 pixels inside cell (0,1).
                    Try("click", () => Call(g, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(0, 1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, r.X + 5, r.Y + 5, 0))));
                    Try("click", () => Call(g, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, r.X + 5, r.Y + 5, 0)));
                }
                Log("選択数: " + a.GetSelectCount() + " / EX " + b.GetSelectCount());
            });
            // Rows 2 and 3 are selected before Space so the key acts on a two-row selection.
            Btn(p, "EX: 行 2-3 で Space", () => { b.ClearSelection(); b.Rows[2].Selected = b.Rows[3].Selected = true; Try("Space", () => Call(b, "OnKeyDown", new KeyEventArgs(Keys.Space))); Log("EX 選択数: " + b.GetSelectCount()); });
            Btn(p, "左上セル (全選択/全解除)", () =>
            {
                foreach (DataGridView g in new DataGridView[] { a, b })
                    Try("top-left", () => Call(g, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(-1, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0))));
                Log("選択数: " + a.GetSelectCount() + " / EX " + b.GetSelectCount());
            });
        }

        /// <summary>
        /// 基底クラスで宣言された protected メソッドを呼ぶ (マウス・キーの代わり)
        /// </summary>
        internal static object Call(object target, string name, params object[] args)
        {
            // Walking from the runtime type up through every base type with DeclaredOnly finds a
            // protected method declared on any ancestor.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // Overloads are matched by each argument's runtime type, so a null argument cannot
                // be passed because GetType would be called on it.
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly, null, args.Select(x => x.GetType()).ToArray(), null);
                if (m != null) return m.Invoke(target, args);
            }
            // Thrown only when no type in the chain declares a matching method.
            throw new MissingMethodException(name);
        }

        internal static DataTreeGridView NewTree()
        {
            // AllowUserToAddRows keeps a new-row placeholder at the end, which Job15's paste
            // targets through NewRowIndex.
            DataTreeGridView t = new DataTreeGridView { Size = new Size(420, 220), AllowUserToAddRows = true };
            t.Columns.Add(new DataTreeGridViewTreeColumn { Name = "工種", Width = 150 });
            t.Columns.Add(new DataTreeGridViewLevelColumn { Name = "階層" });
            t.Columns.Add("備考", "備考");
            // Each row leaves the level cell null and the remark empty.
            foreach (string s in new[] { "土工", "掘削", "盛土", "舗装" }) t.Rows.Add(s, null, "");
            return t;
        }

        static string Tree(DataTreeGridView t)
        {
            // Prefixes each name with one dot per Level and marks hidden rows. A level-2 row 単管
            // prints as "..単管".
            return string.Join(" ", t.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new string('.', ((DataTreeGridViewNodeRow)r).Level) + r.Cells[0].Value + (r.Visible ? "" : "(隠)")));
        }

        static void Job15(FlowLayoutPanel p)
        {
            DataTreeGridView t = Add(p, NewTree());
            t.UserRowExpanded += (s, e) => Log("UserRowExpanded " + e.Row.Cells[0].Value);
            t.UserRowCollapsed += (s, e) => Log("UserRowCollapsed " + e.Row.Cells[0].Value);
            Log("ツリー: " + Tree(t));
            // Toggle is called on the first row; the tree is logged again so the change in hidden
            // rows shows.
            Btn(p, "土工を折りたたむ/開く", () => { ((DataTreeGridViewNodeRow)t.Rows[0]).Toggle(); Log("ツリー: " + Tree(t)); });
            // Try keeps a refused move from stopping the log of the tree.
            Btn(p, "掘削を一段下げる", () => { Try("MoveLevelDown", () => ((DataTreeGridViewNodeRow)t.Rows[1]).MoveLevelDown()); Log("ツリー: " + Tree(t)); });
            Btn(p, "土工を次へ (子ごと)", () => { Try("MoveNext", () => ((DataTreeGridViewNodeRow)t.Rows[0]).MoveNext()); Log("ツリー: " + Tree(t)); });
            Btn(p, "先頭の空白で階層を貼り付け", () =>
            {
                // Leading spaces of 0, 1 and 2 give the three lines different indents for the
                // paste to read as levels.
                Clipboard.SetText("仮設\r\n 足場\r\n  単管\r\n");
                t.BeginUpdate();
                // The current cell is moved to the new-row placeholder inside BeginUpdate and
                // EndUpdate(false), so the paste starts below the existing rows.
                t.CurrentCell = t[0, t.NewRowIndex];
                t.EndUpdate(false);
                Try("paste", () => t.PasteFromClipboard());
                Log("ツリー: " + Tree(t));
            });
            // CRLFs are replaced with " | " so the copied text fits on one log line.
            Btn(p, "コピー (字下げ付き)", () => { t.SelectAll(); Log("コピー: " + t.GetClipboardContent().GetText().Replace("\r\n", " | ")); });
        }

        static void Job16(FlowLayoutPanel p)
        {
            DataGridViewEx g = Add(p, new DataGridViewEx { Size = new Size(860, 150), AllowUserToAddRows = false });
            string[] modes = { "四捨五入", "五捨五入", "切り捨て", "切り上げ" };
            for (int i = 0; i < 4; i++)
            {
                DataGridViewCalculatorColumn c = new DataGridViewCalculatorColumn { Name = modes[i], Width = 60 };
                // Each column casts its index 0 to 3 to 丸め方Type, in the same order as the modes
                // names. All four use 有効桁 1, so the same number can be compared under each
                // rounding mode.
                c.DefaultCellStyle.Tag = new DataGridView桁設定CellStyle { 丸め方 = (DataGridView桁設定CellStyle.丸め方Type)i, 有効桁 = 1 };
                g.Columns.Add(c);
            }
            // The real-number column accepts values from 0 to 100.
            g.Columns.Add(new DataGridViewDoubleInputColumn { Name = "実数", MinValue = 0, MaxValue = 100 });
            DataGridViewComboBoxExColumn combo = new DataGridViewComboBoxExColumn { Name = "コンボ" };
            g.Columns.Add(combo);
            DataGridViewDropDownListColumn list = new DataGridViewDropDownListColumn { Name = "一覧" };
            list.Items.AddRange(new[] { "m", "m2", "m3" });
            g.Columns.Add(list);
            g.Columns.Add(new DataGridViewTextBoxButtonColumn { Name = "ボタン" });
            g.Columns.Add(new DataGridViewTextBoxDropDownButtonColumn { Name = "▼" });
            g.Columns.Add(new Valsano.ZALSALIO.Forms.Controls.DataGridView線幅Column { Name = "線幅" });
            g.Columns.Add(new DataGridViewImageColumn { Name = "画像", CellTemplate = new DataGridViewImageExCell() });
            g.Columns.Add(new DataGridViewDateTimeSelectorColumn { Name = "日付" });
            g.Columns.Add(new DataGridViewDateTimeSelectorExColumn { Name = "日付Ex" });
            g.Columns.Add(new DataGridViewKsColorPickerColumn { Name = "色" });
            g.Columns.Add(new DataGridViewKsBrushStyleColumn { Name = "塗り" });
            g.Columns.Add(new DataGridViewKsDashStyleColumn { Name = "線種" });
            g.Columns.Add(new DataGridViewTextBoxColumnEx { Name = "文字" });
            // The first column's header is replaced with an image header that keeps the text
            // "四捨五入".
            g.Columns[0].HeaderCell = new DataGridViewColumnHeaderImageCell { Image = SystemIcons.Information.ToBitmap(), Value = "四捨五入" };
            // Caps every column at 60 pixels and leaves narrower columns as they are.
            foreach (DataGridViewColumn c in g.Columns) c.Width = Math.Min(c.Width, 60);
            // Seventeen values, one per column in the order added: four rounding columns, 実数, コンボ
            // (null), 一覧, ボタン, ▼, 線幅, 画像 (null), 日付, 日付Ex, 色, 塗り, 線種 and 文字.
            g.Rows.Add(1.25, 1.25, 1.27, 1.21, 12.5, null, "m2", "a", "b", Valsano.Drawing.LineWidth.W0_25, null, DateTime.Today, DateTime.Today, Color.Blue, KsBrushStyle.Cross, DashStyle.DashDot, "文字");
            g.Rows.Add(-2.35, 2.45, -2.35, -2.31, 0.5, null, "m", "", "", Valsano.Drawing.LineWidth.W0_7, null, null, null, Color.Lime, KsBrushStyle.Solid, DashStyle.Dot, "");
            // Take(5) covers the four rounding columns and 実数. FormattedValue gives the text as
            // displayed, not the stored number.
            Btn(p, "表示値 (丸め)", () => Log("表示: " + string.Join(" / ", g.Rows.Cast<DataGridViewRow>().Select(r => string.Join(",", r.Cells.Cast<DataGridViewCell>().Take(5).Select(c => c.FormattedValue))))));
            Btn(p, "各セルの編集コントロール", () =>
            {
                foreach (DataGridViewColumn c in g.Columns)
                {
                    DataGridViewColumn col = c;
                    // Each column runs inside Try, so one column that fails to edit does not stop
                    // the rest.
                    Try(col.Name, () =>
                    {
                        // The current cell moves to row 0 of the column before BeginEdit, which
                        // creates the editing control that is logged.
                        g.BeginUpdate(); g.CurrentCell = g[col.Index, 0]; g.EndUpdate(false);
                        g.BeginEdit(false);
                        Log(col.Name + ": " + (g.EditingControl == null ? "(なし)" : g.EditingControl.GetType().Name + " '" + ((IDataGridViewEditingControl)g.EditingControl).EditingControlFormattedValue + "'"));
                        g.EndEdit();
                    });
                }
            });
        }

        /// <summary>
        /// Each call builds a new category "線" with four properties bound to target. Job17 calls it
        /// separately for the grid, the merge and the button.
        /// </summary>
        static IPropertyItem[] SampleItems(object target)
        {
            BasePropertyCategoryItem cat = new BasePropertyCategoryItem("線", true);
            cat.Childs.Add(new BoolComboProperty(new BoolComboPropertySetting { Name = "表示", PropertyName = "表示", Items = new[] { "する", "しない" } }, target));
            cat.Childs.Add(new EnumComboProperty(new EnumComboPropertySetting { Name = "線種", PropertyName = "線種", Items = Enum.GetNames(typeof(DashStyle)) }, target, typeof(DashStyle)));
            cat.Childs.Add(new ColorPickerProperty(new ColorPickerPropertySetting { Name = "色", PropertyName = "色" }, target));
            // The width property limits input to 1 through 10.
            cat.Childs.Add(new Int32InputProperty(new Int32InputPropertySetting { Name = "幅", PropertyName = "幅", MinValue = 1, MaxValue = 10 }, target));
            return new IPropertyItem[] { cat };
        }

        static void Job17(FlowLayoutPanel p)
        {
            // s2 differs from s1 only in 幅, 5 against 3, so the merge compares one differing
            // value.
            SampleSetting s1 = new SampleSetting(), s2 = new SampleSetting { 幅 = 5 };
            KsPropertyGrid grid = Add(p, new KsPropertyGrid { Size = new Size(280, 240) });
            UndoBlock block = new UndoBlock();
            // Giving each change this block makes the property items push their undo operators
            // into it. PropertyChanged then logs the running count.
            grid.PropertyChanging += (s, e) => e.Block = block;
            grid.PropertyChanged += (s, e) => Log("PropertyChanged " + e.DataItem.Name + " = " + e.DataItem.GetValue() + " (操作 " + block.Ops.Count + ")");
            KsPropertyGrid merged = Add(p, new KsPropertyGrid { Size = new Size(280, 240) });
            // 隠れたタブで読み込んだプロパティグリッドは Mono では空のまま描かれるので、タブが表示されたときに読み込む
            EventHandler load = null;
            // The handler returns while the tab is hidden and removes itself the first time it
            // runs while visible, so the properties load only once.
            load = (s, e) =>
            {
                if (!p.Visible) return;
                p.VisibleChanged -= load;
                grid.LoadProperty(SampleItems(s1));
                // The merge starts from s1's items and is compared with a separate set built from
                // s2.
                IPropertyItem[] m = MergeTools.GetMergeProperty(SampleItems(s1));
                Log("MergeTools.MargePropertys: " + MergeTools.MargePropertys(m, SampleItems(s2)));
                merged.LoadProperty(m);
            };
            p.VisibleChanged += load;
            Btn(p, "色・幅・線種・表示を変える", () =>
            {
                // These are new items bound to s1, not the ones shown in the grid, so Redraw is
                // needed to show the new values.
                IPropertyCategoryItem cat = (IPropertyCategoryItem)SampleItems(s1)[0];
                IPropertyDataItem[] items = cat.Childs.Cast<IPropertyDataItem>().ToArray();
                ((BoolComboProperty)items[0]).SetIndex(0, block);
                ((EnumComboProperty)items[1]).SetIndex(3, block);
                ((ColorPickerProperty)items[2]).SetColor(Color.Green, block);
                ((Int32InputProperty)items[3]).SetIntValue(7, block);
                grid.Redraw();
                Log("設定: " + s1.表示 + " " + s1.線種 + " " + s1.色.Name + " " + s1.幅 + " (操作 " + block.Ops.Count + ")");
            });
            // Undo reverses the four setters newest first and empties the block, so a second press
            // changes nothing.
            Btn(p, "元に戻す", () => { block.Undo(); grid.Redraw(); Log("設定: " + s1.表示 + " " + s1.線種 + " " + s1.色.Name + " " + s1.幅); });
        }

        static void Job18(FlowLayoutPanel p)
        {
            Btn(p, "SizablePropertyForm を開いてグリップで広げる", () =>
            {
                SizablePropertyForm f = new SizablePropertyForm { StartPosition = FormStartPosition.Manual, Location = new Point(300, 200) };
                f.Show();
                // Find searches child controls recursively by name, and [0] throws if no grip is
                // found.
                Control grip = f.Controls.Find("pbxGrip", true)[0];
                Point start = grip.PointToScreen(new Point(5, 5));
                Cursor.Position = start;
                // The event arguments stay at (5,5) for the press and the move. Only
                // Cursor.Position differs, 60 pixels left and 40 down from the first position.
                Call(f, "pbxGrip_MouseDown", grip, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Cursor.Position = new Point(start.X - 60, start.Y + 40);
                Call(f, "pbxGrip_MouseMove", grip, new MouseEventArgs(MouseButtons.Left, 0, 5, 5, 0));
                // LastOpenSize is logged next to the current size.
                Log("サイズ: " + f.Size + " 前回サイズ: " + f.LastOpenSize);
            });
        }

        internal static DrawEntitiesEditUserControl NewCanvas(out DrawDatas_WithLinkDraw datas)
        {
            DrawEntitiesEditUserControl c = new DrawEntitiesEditUserControl { Size = new Size(400, 260), BorderStyle = BorderStyle.FixedSingle };
            datas = new DrawDatas_WithLinkDraw(DrawCondition.アプリケーション);
            int n = 0;
            // Lays out two rows of three 20 by 10 rectangles on a pitch of 25 across and 15 down,
            // starting at (10,10). Cell 4 (x=1, y=1) is at (35,25).
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 3; x++)
                    datas.Write(new Pen(Color.Black, 0.3f), new RectangleD(10 + x * 25, 10 + y * 15, 20, 10)).Tag = new SampleCell { Rect = new Rectangle(x, y, 1, 1), Index = n++ };
            // Tagging the group with DrawEntitiesGroupingInfo and writing it as one element puts
            // both blue lines in a single group.
            GroupElement group = new GroupElement { Tag = new DrawEntitiesGroupingInfo() };
            group.AddLast(new LineElement(new LineD(new PointD(20, 50), new PointD(60, 50))) { Pen = new Pen(Color.Blue, 0.5f) });
            group.AddLast(new LineElement(new LineD(new PointD(20, 55), new PointD(60, 60))) { Pen = new Pen(Color.Blue, 0.5f) });
            datas.Write(group);
            c.AddDrawDatas(datas);
            return c;
        }

        static void Job19(FlowLayoutPanel p)
        {
            DrawDatas_WithLinkDraw datas;
            DrawEntitiesEditUserControl c = Add(p, NewCanvas(out datas));
            DrawEntitiesPreviewOperateManager manager = new DrawEntitiesPreviewOperateManager(c);
            LogOperator op = new LogOperator();
            // The operator must be added before it can be activated by the name GetName returns.
            manager.AddOperator(op);
            manager.SetActiveOperator("ログ");
            // Items tagged with SampleCell are shown by index, and others by their element type
            // name.
            c.EntitySelectChanged += (s, a, items) => Log("選択: " + items.Length + " 個 " + string.Join(",", items.Select(q => q.Tag is SampleCell ? "セル" + ((SampleCell)q.Tag).Index : q.GetType().Name)));
            c.EntityResized += (s, infos) =>
            {
                foreach (DrawEntitiesResizeInfo info in infos)
                    foreach (RectangleElement r in info.Group.OfType<RectangleElement>())
                    {
                        RectangleD rect = r.Rectangle;
                        // Each rectangle in a resized group is zoomed about the info's base point
                        // and assigned back through the Rectangle setter.
                        rect.Zoom(info.Zoom, info.BasePoint);
                        r.Rectangle = rect;
                        Log("リサイズ " + info.Type + " → " + rect.X.ToString("0.#") + "," + rect.Y.ToString("0.#") + " " + rect.Width.ToString("0.#") + "x" + rect.Height.ToString("0.#"));
                    }
            };
            // Converts millimetres to pixels with the canvas DPI. At 96 dpi, 15 mm is 15 × 96 /
            // 25.4 ≈ 56.7, truncated to 56.
            Func<double, double, Point> px = (x, y) => { using (Graphics gr = c.CreateGraphics()) return new Point((int)(x * gr.DpiX / 25.4), (int)(y * gr.DpiY / 25.4)); };
            // MouseMove is sent with no button and every other event with the left button.
            Action<string, Point, Keys> mouse = (what, pt, mod) => Call(c, "On" + what, new MouseEventArgs(what == "MouseMove" ? MouseButtons.None : MouseButtons.Left, 1, pt.X, pt.Y, 0));
            Btn(p, "セル 0 をクリック → → ↓", () =>
            {
                // (15,15) lies inside cell 0, which spans 10 to 30 across and 10 to 20 down. The
                // click is followed by Right, Right, Down.
                mouse("MouseDown", px(15, 15), Keys.None); mouse("MouseUp", px(15, 15), Keys.None);
                Call(c, "OnKeyDown", new KeyEventArgs(Keys.Right)); Call(c, "OnKeyDown", new KeyEventArgs(Keys.Right)); Call(c, "OnKeyDown", new KeyEventArgs(Keys.Down));
                Log("オペレーター: " + string.Join(" ", op.Seen));
            });
            Btn(p, "Shift+← (範囲)", () => Call(c, "OnKeyDown", new KeyEventArgs(Keys.Left | Keys.Shift)));
            // The drag from (15,45) to (65,65) encloses both grouped lines, which lie between
            // (20,50) and (60,60). The second move is sent with the left button held, unlike the
            // helper's MouseMove.
            Btn(p, "矩形選択 (グループ)", () => { mouse("MouseDown", px(15, 45), Keys.None); mouse("MouseMove", px(65, 65), Keys.None); Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, px(65, 65).X, px(65, 65).Y, 0)); mouse("MouseUp", px(65, 65), Keys.None); });
            Btn(p, "セル 0 の右下ハンドルを (40,30) へ (吸着)", () =>
            {
                mouse("MouseDown", px(15, 15), Keys.None); mouse("MouseUp", px(15, 15), Keys.None);
                // (30,20) is the bottom-right corner of cell 0.
                mouse("MouseDown", px(30, 20), Keys.None);
                // The pointer goes to (54.6,35.4) before release, while the target named on the
                // button is (40,30).
                Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, px(54.6, 35.4).X, px(54.6, 35.4).Y, 0));
                mouse("MouseUp", px(54.6, 35.4), Keys.None);
            });
            // (40,30) falls inside cell 4, which spans 35 to 55 across and 25 to 35 down.
            Btn(p, "セル 4 の上にカーソル (仮表示)", () => mouse("MouseMove", px(40, 30), Keys.None));
        }
    }
}
