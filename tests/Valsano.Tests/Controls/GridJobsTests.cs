/*
 * Drives the project's WinForms controls in real windows: editable grids, row-select and tree
 * grids, typed cells, the property grid with undo blocks, the sizable property form and the
 * drawing editor. Most steps call the controls' protected or private handlers through Call, which
 * matches a method by name and by argument types and rethrows the real exception. Show hosts a
 * control in a form, and Close disposes that form. Several tests assert the exact exception and
 * message where a step halts under Mono, and the state reached before it halts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsano.Controls;
using Valsano.Controls.DrawEntities;
using Valsano.Controls.Grids;
using Valsano.Controls.PropertyGrid;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Xunit;

namespace Valsano.Tests.Controls
{
    /// <summary>
    /// 001 のグリッド・セル・プロパティグリッド・サイズ可変フォーム・図面編集の仕事 (Xvfb 上の実ウィンドウ)
    /// </summary>
    [Collection("Controls")]
    public class GridJobsTests
    {
        /// <summary>
        /// Instance members of any visibility; Call adds DeclaredOnly and walks BaseType itself,
        /// because GetMethods on a derived type does not return the private methods of its base
        /// types.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// The most-derived type with a matching method wins. Every argument must be non-null,
        /// since its runtime type comes from GetType.
        /// </summary>
        static object Call(object target, string name, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // Ref parameters are compared by their element type, so WndProc(ref Message)
                // matches a plain Message argument. SequenceEqual also needs equal counts, so
                // optional parameters are never filled in.
                MethodInfo m = t.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Select(q => q.ParameterType.IsByRef ? q.ParameterType.GetElementType() : q.ParameterType)
                    .SequenceEqual(args.Select(a => a.GetType()), new Assignable()));
                if (m != null)
                {
                    // Invoke wraps whatever the method throws. Rethrowing InnerException lets
                    // Assert.Throws and Record.Exception see the original type, such as
                    // ArgumentOutOfRangeException.
                    try { return m.Invoke(target, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
            // Raised when no type in the chain matches. The message is only the method name, so
            // tests that expect a MissingMethodException from inside a call check its message
            // instead.
            throw new MissingMethodException(name);
        }

        /// <summary>
        /// Pre-order walk that includes c itself, so editors nested at any depth can be found.
        /// </summary>
        static IEnumerable<Control> Descendants(Control c)
        {
            return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Descendants));
        }

        /// <summary>
        /// Equals gets the parameter type first and the argument type second, the same order as
        /// SequenceEqual's two sequences. The constant hash code is never used by SequenceEqual.
        /// </summary>
        class Assignable : IEqualityComparer<Type>
        {
            public bool Equals(Type p, Type a) { return p.IsAssignableFrom(a); }
            public int GetHashCode(Type t) { return 0; }
        }

        /// <summary>
        /// グリッドを BeginUpdate 中に表示する (ハンドル作成時のカレントセル設定が ResetUIState に届かないように)
        /// </summary>
        static Form Show(Control c)
        {
            Form f = new Form { StartPosition = FormStartPosition.Manual, Size = new Size(700, 400) };
            f.Controls.Add(c);
            DataGridViewEx g = c as DataGridViewEx;
            // BeginUpdate goes on before Show so that setting the current cell during handle
            // creation is held back.
            if (g != null) g.BeginUpdate();
            f.Show();
            // Lets the window finish creating its handle and handle pending messages before the
            // current cell is set.
            Application.DoEvents();
            // An empty grid gets no current cell; otherwise the cell at column 0, row 0 becomes
            // current.
            if (g != null) { g.CurrentCell = g.Rows.Count > 0 ? g[0, 0] : null; g.EndUpdate(true); }
            return f;
        }

        /// <summary>
        /// DataGridViewEx.Dispose(true) は Mono に無い ActivateToolTip をリフレクションで呼んで止まる
        /// </summary>
        static void Close(Form f)
        {
            Exception e = Record.Exception(() => f.Dispose());
            // Prefixing "" turns a null exception into an empty failure message, and any other
            // exception into its text.
            Assert.True(e == null || (e is MissingMethodException && e.Message.Contains("ActivateToolTip")), "" + e);
        }

        /// <summary>
        /// Paste converts clipboard text to the cell's ValueType, so each column here takes its
        /// type from this template.
        /// </summary>
        static DataGridViewColumn Col(Type valueType)
        {
            return new DataGridViewTextBoxColumn { CellTemplate = new DataGridViewTextBoxCell { ValueType = valueType } };
        }

        // 1. DataGridViewEx: 型変換つき貼り付けと行追加、Delete、Begin/EndUpdate、行移動、Enter (ResetUIState で止まる)
        [Fact]
        public void DataGridViewEx_PastesWithConversion_DeletesMovesRows_AndStopsAtResetUIState()
        {
            DataGridViewEx g = new DataGridViewEx { Dock = DockStyle.Fill };
            foreach (Type t in new[] { typeof(string), typeof(int), typeof(double), typeof(DateTime), typeof(bool) }) g.Columns.Add(Col(t));
            // One data row, plus the new-row placeholder that AllowUserToAddRows keeps by default.
            g.Rows.Add("x", 9, 9.5, null, false);
            List<int> moved = new List<int>();
            g.UserRowMoveded += (s, e) => moved.Add(e.Rows.Length);
            Form f = Show(g);
            try
            {
                // Two tab-separated lines. The trailing CRLF adds no third row, as the count of 3
                // shows: row 0 is overwritten, row 1 comes from the placeholder, and a new
                // placeholder follows.
                Clipboard.SetText("a\t1\t2.5\t2024/01/02\tTrue\r\nb\tx\t3\t\tfalse\r\n");
                Assert.True(g.PasteFromClipboard());
                Assert.Equal(3, g.Rows.Count);
                Assert.Equal(new object[] { "a", 1, 2.5, new DateTime(2024, 1, 2), true }, g.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                // Text that will not convert becomes null: "x" in the int column and the empty
                // DateTime field. "3" in the double column becomes 3.0, and "false" becomes false.
                Assert.Equal(new object[] { "b", null, 3.0, null, false }, g.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

                // Only cell [1,0] is selected, so the key message sent next may clear only that
                // cell.
                g.ClearSelection();
                g[1, 0].Selected = true;
                Call(g, "WndProc", Message.Create(g.Handle, 0x100, (IntPtr)46, IntPtr.Zero));
                Assert.Null(g[1, 0].Value);
                g[2, 0].Selected = true;
                // Cell [2,0] is now selected as well, yet it keeps 2.5.
                Call(g, "WndProc", Message.Create(g.Handle, 0x104, (IntPtr)46, IntPtr.Zero)); // Alt が押されていなければ消さない
                Assert.Equal(2.5, g[2, 0].Value);

                // ドロップ先でカレントセルを移すので、更新中に動かす (外では ResetUIState で止まる)
                g.BeginUpdate();
                ((DataGridViewExRowHeaderCell)g.Rows[0].HeaderCell).DoRowMove(2, new List<DataGridViewRow> { g.Rows[0] });
                // Moving row "a" to index 2 puts it below "b". UserRowMoveded fires once and
                // carries one row.
                g.EndUpdate(false);
                Assert.Equal(new object[] { "b", "a" }, new[] { g[0, 0].Value, g[0, 1].Value });
                Assert.Equal(new[] { 1 }, moved);

                g.BeginUpdate();
                // The current cell changes twice inside one update. Then the rows are replaced,
                // and EndUpdate(true) leaves the current cell at the origin.
                g.CurrentCell = g[3, 1];
                g.CurrentCell = g[0, 0];
                g.EndUpdate(false);
                g.BeginUpdate();
                g.Rows.Clear();
                g.Rows.Add("r", 1, 1.0, null, true);
                g.Rows.Add("s", 2, 2.0, null, true);
                g.EndUpdate(true);
                Assert.Equal(new Point(0, 0), g.CurrentCellAddress);

                // Enter は右へ動かし、その後 OnCurrentCellChanged の ResetUIState (Mono に無い) で止まる
                Exception e = Record.Exception(() => Call(g, "ProcessDataGridViewKey", new KeyEventArgs(Keys.Enter)));
                // If no exception is thrown, or one of another type, the cast gives null and the
                // test fails with a NullReferenceException.
                Assert.Contains("ResetUIState", (e as MissingMethodException).Message);
                // The current cell is already in column 1 when the exception is raised, so the
                // move happens before the call that fails.
                Assert.Equal(1, g.CurrentCellAddress.X);
            }
            finally { Close(f); }
        }

        // 2. 行チェック選択: クリックで反転、範囲、Space、左上セルで全選択・全解除、IsSelected のイベント
        [Fact]
        public void DataSelectGrids_ToggleByClickRangeAndSpace_AndSelectAllFromTopLeft()
        {
            DataSelectGridView a = new DataSelectGridView { Dock = DockStyle.Left, Width = 300 };
            DataSelectGridViewEX b = new DataSelectGridViewEX { Dock = DockStyle.Right, Width = 300 };
            int changed = 0, allChanged = 0;
            a.IsSelectedChanged += (s, e) => changed++;
            // IsSelectedAllChanged passes only the sender, unlike IsSelectedChanged.
            b.IsSelectedAllChanged += s => allChanged++;
            foreach (DataGridView g in new DataGridView[] { a, b })
            {
                g.Columns.Add("c", "c");
                for (int i = 0; i < 5; i++) g.Rows.Add("r" + i);
            }
            Form f = new Form { Size = new Size(700, 300) };
            f.Controls.AddRange(new Control[] { a, b });
            // Both grids stay inside BeginUpdate for the rest of the test.
            a.BeginUpdate(); b.BeginUpdate();
            f.Show();
            Application.DoEvents();
            try
            {
                // 行は選択済みで始まる。行 1 で押して行 3 で離す: 1-3 が反転
                Rectangle r1 = a.GetCellDisplayRectangle(0, 1, false), r3 = a.GetCellDisplayRectangle(0, 3, false);
                // Pressing in row 1 and releasing at a point inside row 3 flips rows 1 to 3 from
                // selected to not selected. Rows 0 and 4 stay selected, so the count is 2.
                Call(a, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(0, 1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, r1.X + 5, r1.Y + 5, 0)));
                Call(a, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, r3.X + 5, r3.Y + 5, 0));
                Assert.Equal(new[] { true, false, false, false, true }, a.Rows.Cast<DataSelectGridViewRow>().Select(r => r.IsSelected));
                Assert.Equal(2, a.GetSelectCount());
                Assert.True(changed > 0);
                // 左上セルの全選択・全解除は先に呼ぶ Mono の DataGridView.OnCellMouseDown が行 -1 を引いて止まる
                Assert.Throws<ArgumentOutOfRangeException>(() => Call(a, "OnCellMouseDown", new DataGridViewCellMouseEventArgs(-1, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0))));
                // The count is still 2, so nothing was toggled before the exception.
                Assert.Equal(2, a.GetSelectCount());

                // EX: 選択した行を Space で反転
                b.ClearSelection();
                // The chained assignment selects rows 2 and 3 in the EX grid.
                b.Rows[2].Selected = b.Rows[3].Selected = true;
                Exception e = Record.Exception(() => Call(b, "OnKeyDown", new KeyEventArgs(Keys.Space)));
                // Comparing the exception's text with null puts the whole exception in the failure
                // output.
                Assert.Null(e == null ? null : e.ToString());
                // Space flips only the selected rows 2 and 3. All five rows start checked, so
                // those two become false.
                Assert.Equal(new[] { true, true, false, false, true }, b.Rows.Cast<DataSelectGridViewRowEX>().Select(r => r.IsSelected));
                Assert.Equal(1, allChanged);
            }
            finally { Close(f); }
        }

        // 3. ツリーグリッド: 折りたたみ・展開のイベント、字下げ付きコピー、貼り付けの字下げ除去。
        //    階層・並びの変更は Mono の DataGridViewRowCollection.RemoveAt が仮想の Remove を呼び直すので止まる
        [Fact]
        public void DataTreeGridView_TogglesCopiesAndPastes_AndLevelMoveStopsOnMonoRemoveAt()
        {
            // With no placeholder row, Rows holds exactly the two data rows.
            DataTreeGridView t = new DataTreeGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
            t.Columns.Add(new DataTreeGridViewTreeColumn { Name = "a" });
            t.Columns.Add(new DataTreeGridViewLevelColumn { Name = "lv" });
            t.Rows.Add("土工", null);
            t.Rows.Add("舗装", null);
            List<string> events = new List<string>();
            t.UserRowCollapsed += (s, e) => events.Add("c " + e.Row.Cells[0].Value);
            t.UserRowExpanded += (s, e) => events.Add("e " + e.Row.Cells[0].Value);
            Form f = Show(t);
            try
            {
                DataTreeGridViewNodeRow top = (DataTreeGridViewNodeRow)t.Rows[0];
                // Each Toggle raises one user event: first a collapse, then an expand.
                top.Toggle();
                Assert.False(top.IsExpanded);
                top.Toggle();
                Assert.Equal(new[] { "c 土工", "e 土工" }, events);

                // Leading spaces are dropped from the pasted text, so "  舗装2" is stored as "舗装2".
                Assert.True(((DataGridViewEx.IDataGridViewExCell)t[0, 1]).OnPasteFromClipboard("  舗装2", false));
                Assert.Equal("舗装2", t[0, 1].Value);
                t.SelectAll();
                // Each copied line is the tree text, a tab and the level. The level column reads 1
                // for these top-level rows even though null was stored. The Where drops the empty
                // piece left by the trailing line break.
                Assert.Equal(new[] { "土工\t1", "舗装2\t1" }, t.GetClipboardContent().GetText().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l != ""));
                // 空のツリーセルも区切りを残し、後ろの列は左へずれない
                t[0, 1].Value = null;
                Assert.Equal(new[] { "土工\t1", "\t1" }, t.GetClipboardContent().GetText().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l != ""));

                Assert.Throws<ArgumentOutOfRangeException>(() => ((DataTreeGridViewNodeRow)t.Rows[1]).MoveLevelDown());
            }
            finally { Close(f); }
        }

        /// <summary>
        /// Traced: P[C0] T. Insert at 1 puts N1 in front of C0, under P. Insert at 3 puts N2 in
        /// front of T, at top level. Insert(1,1) puts N3 in front of N1, under P. InsertCopy(2,1)
        /// copies row N1 and places the copy N4 at index 1, under P.
        /// </summary>
        [Fact]
        public void DataTreeGridView_InsertedRowsJoinTheLevelOfTheRowBelowThem()
        {
            // There is no placeholder row, so the row indices below match the tree order.
            DataTreeGridView t = new DataTreeGridView { AllowUserToAddRows = false };
            t.Columns.Add(new DataTreeGridViewTreeColumn { Name = "a" });
            // Mono ではテンプレートから作った行が子リストを共有するので、親になる行は一つずつ作る
            t.Rows.Add(new DataTreeGridViewNodeRow(t, null));
            t.Rows.Add(new DataTreeGridViewNodeRow(t, null));
            ((DataTreeGridViewNodeRow)t.Rows[0]).Nodes.Add(new DataTreeGridViewNodeRow(t, null));
            // Values are written after the rows are built, and always by current row index.
            t[0, 0].Value = "P"; t[0, 1].Value = "C0"; t[0, 2].Value = "T";
            t.Rows.Insert(1, new DataTreeGridViewNodeRow(t, null)); t[0, 1].Value = "N1";   // 親の直下、最初の子の前
            t.Rows.Insert(3, new DataTreeGridViewNodeRow(t, null)); t[0, 3].Value = "N2";   // 子と次の親の間
            t.Rows.Insert(1, 1); t[0, 1].Value = "N3";
            t.Rows.InsertCopy(2, 1); t[0, 1].Value = "N4";
            Func<DataTreeGridViewNodeRowCollection, string> tree = null;
            // The lambda is declared as null first so that it can call itself for each child list.
            // Children are printed in brackets after their parent.
            tree = nodes => string.Join(" ", nodes.Cast<DataTreeGridViewNodeRow>().Select(r => t[0, r.Index].Value + (r.Nodes.Count > 0 ? "[" + tree(r.Nodes) + "]" : "")));
            Assert.Equal("P[N4 N3 N1 C0] N2 T", tree(((DataTreeGridViewRowCollection)t.Rows).Nodes));
        }

        // 4. 型付きセル: 電卓セルの丸め方 4 種、Enum セルと線種・塗りのセルの編集コントロール
        [Fact]
        public void TypedCells_RoundByDigitSetting_AndEditThroughTheirControls()
        {
            DataGridViewEx g = new DataGridViewEx { Dock = DockStyle.Fill, AllowUserToAddRows = false };
            // Columns 0 and 1 hold the line-style and fill-style cells. The four calculator
            // columns that follow get rounding modes 0 to 3, each with 有効桁 set to 1.
            g.Columns.Add(new DataGridViewKsDashStyleColumn());
            g.Columns.Add(new DataGridViewKsBrushStyleColumn());
            for (int i = 0; i < 4; i++)
            {
                DataGridViewCalculatorColumn c = new DataGridViewCalculatorColumn();
                c.DefaultCellStyle.Tag = new DataGridView桁設定CellStyle { 丸め方 = (DataGridView桁設定CellStyle.丸め方Type)i, 有効桁 = 1 };
                g.Columns.Add(c);
            }
            // These inputs give each mode an outcome of its own: 1.25 goes to 1.3 in mode 0 and to
            // 1.2 in mode 1. In mode 2, 1.27 drops to 1.2, and in mode 3, 1.21 rises to 1.3.
            g.Rows.Add(DashStyle.Dot, Valsano.Drawing.Style.KsBrushStyle.Solid, 1.25, 1.25, 1.27, 1.21);
            Form f = Show(g);
            try
            {
                Assert.Equal(new object[] { "1.3", "1.2", "1.2", "1.3" }, g.Rows[0].Cells.Cast<DataGridViewCell>().Skip(2).Select(c => c.FormattedValue));
                // 編集コントロールの書式化値 (名前) で選び、セルがその名前を値に戻す
                for (int i = 0; i < 2; i++)
                {
                    // The editing control is made directly from EditType and attached to the grid,
                    // without going through BeginEdit.
                    IDataGridViewEditingControl ec = (IDataGridViewEditingControl)Activator.CreateInstance(g[i, 0].EditType);
                    ec.EditingControlDataGridView = g;
                    // The formatted value is the value's name, and the control then selects the
                    // item equal to the cell value itself.
                    ec.EditingControlFormattedValue = g[i, 0].Value.ToString();
                    Assert.Equal(g[i, 0].Value, ((ComboBox)ec).SelectedItem);
                    ((ComboBox)ec).SelectedIndex = 0;
                    Assert.True(ec.EditingControlValueChanged);
                    // After index 0 is picked, the committed formatted value parses back to the
                    // same item through the cell.
                    Assert.Equal(((ComboBox)ec).Items[0], g[i, 0].ParseFormattedValue(ec.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Commit), g[i, 0].InheritedStyle, null, null));
                }
            }
            finally { Close(f); }
        }

        public class Setting
        {
            /// <summary>
            /// The undo check near the end of the property grid test expects these starting values,
            /// and the merge check expects 幅 to be the only property that differs between the two
            /// objects.
            /// </summary>
            public bool 表示 { get; set; } = true;
            public DashStyle 線種 { get; set; } = DashStyle.Dash;
            public int 幅 { get; set; } = 3;
        }

        /// <summary>
        /// Collects the undo operators in push order. The test undoes them from last to first.
        /// </summary>
        class Block : IUndoRedoBlock
        {
            public readonly List<IUndoRedoOperator> Ops = new List<IUndoRedoOperator>();
            public void PushOperator(IUndoRedoOperator op) { Ops.Add(op); }
        }

        /// <summary>
        /// Each call builds new items bound to the given object by property name: one collapsed
        /// category holding a two-choice bool, the DashStyle names and a width limited to 1 to 10.
        /// </summary>
        static IPropertyItem[] Items(object target)
        {
            BasePropertyCategoryItem cat = new BasePropertyCategoryItem("線", false);
            cat.Childs.Add(new BoolComboProperty(new BoolComboPropertySetting { Name = "表示", PropertyName = "表示", Items = new[] { "する", "しない" } }, target));
            cat.Childs.Add(new EnumComboProperty(new EnumComboPropertySetting { Name = "線種", PropertyName = "線種", Items = Enum.GetNames(typeof(DashStyle)) }, target, typeof(DashStyle)));
            cat.Childs.Add(new Int32InputProperty(new Int32InputPropertySetting { Name = "幅", PropertyName = "幅", MinValue = 1, MaxValue = 10 }, target));
            return new IPropertyItem[] { cat };
        }

        // 5. KsPropertyGrid: 読み込み、カテゴリ展開、その場で編集して確定 (PropertyChanging で Block を渡す)、元に戻す、MergeTools
        [Fact]
        public void KsPropertyGrid_EditsInPlaceThroughUndoBlock_AndMergesSelections()
        {
            Setting s1 = new Setting(), s2 = new Setting { 幅 = 5 };
            KsPropertyGrid grid = new KsPropertyGrid { Dock = DockStyle.Fill };
            Block block = new Block();
            List<string> seen = new List<string>();
            // Supplying Block here makes the grid push its undo operators into it. The log records
            // the property name before the change and the new value after it.
            grid.PropertyChanging += (s, e) => { e.Block = block; seen.Add("changing " + e.DataItem.Name); };
            grid.PropertyChanged += (s, e) => seen.Add("changed " + e.DataItem.GetValue());
            IPropertyItem[] items = Items(s1);
            IPropertyCategoryItem cat = (IPropertyCategoryItem)items[0];
            grid.LoadProperty(items);
            Form f = Show(grid);
            try
            {
                Assert.False(cat.Expanded);
                IPropertyDataItem width = cat.Childs.Cast<IPropertyDataItem>().Last();
                Call(grid, "SelectProperty", width);
                // Selecting a child property expands its collapsed category.
                Assert.True(cat.Expanded);
                // The only visible NumericUpDown is the in-place editor for 幅.
                NumericUpDown editor = Descendants(grid).OfType<NumericUpDown>().First(c => c.Visible);
                editor.Value = 7;
                grid.Commit();
                Assert.Equal(7, s1.幅);
                Assert.Equal(new[] { "changing 幅", "changed 7" }, seen);

                ((EnumComboProperty)cat.Childs.Cast<IPropertyItem>().ElementAt(1)).SetIndex((int)DashStyle.DashDot, block);
                Assert.Equal(DashStyle.DashDot, s1.線種);
                // Both the committed width and the style change went into the block, so undoing in
                // reverse order brings back 3 and Dash.
                for (int i = block.Ops.Count - 1; i >= 0; i--) block.Ops[i].Undo();
                Assert.Equal(new object[] { 3, DashStyle.Dash }, new object[] { s1.幅, s1.線種 });

                IPropertyItem[] merged = MergeTools.GetMergeProperty(Items(s1));
                Assert.True(MergeTools.MargePropertys(merged, Items(s2)));
                IPropertyDataItem[] m = ((IPropertyCategoryItem)merged[0]).Childs.Cast<IPropertyDataItem>().ToArray();
                // s1 and s2 differ only in 幅 (3 against 5), so only the third merged item reports
                // mixed data.
                Assert.Equal(new[] { true, true, false }, m.Select(i => ((MergePropertyDataItem)i).IsAllSameData()));
            }
            finally { Close(f); }
        }

        // 6. SizablePropertyForm: グリップを左下へドラッグすると右端と上端を残して広がり、型ごとに前回サイズを覚える
        [Fact]
        public void SizablePropertyForm_ResizesFromGrip_AndRemembersSize()
        {
            SizablePropertyForm f = new SizablePropertyForm { StartPosition = FormStartPosition.Manual, Location = new Point(300, 200) };
            f.Show();
            Application.DoEvents();
            try
            {
                // Searches all nested controls for the grip by name.
                Control grip = f.Controls.Find("pbxGrip", true)[0];
                int right = f.Right, top = f.Top;
                Point start = grip.PointToScreen(new Point(5, 5));
                Cursor.Position = start;
                Call(f, "pbxGrip_MouseDown", grip, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Cursor.Position = new Point(start.X - 60, start.Y + 40);
                // Both mouse events carry the same point (5,5), so the drag distance comes from
                // Cursor.Position, which moved 60 left and 40 down.
                Call(f, "pbxGrip_MouseMove", grip, new MouseEventArgs(MouseButtons.Left, 0, 5, 5, 0));
                Assert.Equal(new[] { right, top }, new[] { f.Right, f.Top });
                // Only lower bounds are checked, since the final size may be further limited by
                // the form.
                Assert.True(f.Width >= 210 && f.Height >= 190, f.Size.ToString());
                // The remembered size is already up to date during the drag, before any mouse-up.
                Assert.Equal(f.Size, f.LastOpenSize);
            }
            finally { f.Dispose(); }
        }

        /// <summary>
        /// Puts each element at column i, row 0, which is what the arrow keys use to move between
        /// cells.
        /// </summary>
        class Cell : IEntityCellInfo
        {
            public Rectangle Rect { get; set; }
            public int Index { get; set; }
        }

        /// <summary>
        /// Records the left-button events it is routed, to show that the manager passes mouse input
        /// to the active operator.
        /// </summary>
        class Op : BaseDrawEntitiesPreviewOperator
        {
            public readonly List<string> Seen = new List<string>();
            public override string GetName() { return "op"; }
            public override void OnLeftMouseDown(object sender, DrawEnitiesMouseEventArgs args) { Seen.Add("down"); }
            public override void OnLeftMouseUp(object sender, DrawEnitiesMouseEventArgs args) { Seen.Add("up"); }
        }

        // 7. 図面編集: マウスはオペレーターへ、クリックで当たり判定と選択、矢印・Shift でセル移動と範囲、
        //    矩形選択でグループ、リサイズハンドルを他の角へ吸着して EntityResized
        [Fact]
        public void DrawEntitiesEditor_RoutesSelectsNavigatesGroupsAndResizesWithSnap()
        {
            DrawEntitiesEditUserControl c = new DrawEntitiesEditUserControl { Dock = DockStyle.Fill };
            DrawDatas_WithLinkDraw datas = new DrawDatas_WithLinkDraw(DrawCondition.アプリケーション);
            IDrawElement[] cells = new IDrawElement[3];
            for (int i = 0; i < 3; i++)
                cells[i] = datas.Write(new Pen(Color.Black, 0.3f), new RectangleD(10 + i * 25, 10, 20, 10));
            for (int i = 0; i < 3; i++) cells[i].Tag = new Cell { Rect = new Rectangle(i, 0, 1, 1), Index = i };
            GroupElement group = new GroupElement { Tag = new DrawEntitiesGroupingInfo() };
            group.AddLast(new LineElement(new LineD(new PointD(20, 50), new PointD(60, 50))));
            datas.Write(group);
            c.AddDrawDatas(datas);
            Op op = new Op();
            DrawEntitiesPreviewOperateManager manager = new DrawEntitiesPreviewOperateManager(c);
            manager.AddOperator(op);
            // "op" is the name returned by Op.GetName.
            manager.SetActiveOperator("op");
            List<IDrawElement[]> selections = new List<IDrawElement[]>();
            c.EntitySelectChanged += (s, a, items) => selections.Add(items);
            DrawEntitiesResizeInfo[] resized = null;
            c.EntityResized += (s, infos) => resized = infos;
            Form f = Show(c);
            try
            {
                Func<double, double, MouseEventArgs> at = (x, y) =>
                {
                    using (Graphics gr = c.CreateGraphics())
                        return new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(x * gr.DpiX / 25.4), (int)Math.Round(y * gr.DpiY / 25.4), 0);
                };
                // The point (15,15) lies inside cell 0 (10 to 30 across, 10 to 20 down).
                Call(c, "OnMouseDown", at(15, 15));
                Call(c, "OnMouseUp", at(15, 15));
                Assert.Equal(new[] { "down", "up" }, op.Seen);
                Assert.Same(cells[0], selections.Last().Single());

                Call(c, "OnKeyDown", new KeyEventArgs(Keys.Right));
                Assert.Same(cells[1], selections.Last().Single());
                // Shift+Right keeps cell 1 and adds cell 2, so the selection is a range.
                Call(c, "OnKeyDown", new KeyEventArgs(Keys.Right | Keys.Shift));
                Assert.Equal(new[] { cells[1], cells[2] }, selections.Last());

                // 空いた所から矩形で囲むとグループ全体が選ばれ、外枠が選択の層に載る
                Call(c, "OnMouseDown", at(15, 45));
                // The box from (15,45) to (65,55) encloses the line from (20,50) to (60,50) and
                // touches no cell.
                Call(c, "OnMouseUp", at(65, 55));
                Assert.Same(group, selections.Last().Single());

                // セル 0 の右下ハンドルをセル 1 の左下 (35,20) の近くへ: 角に吸着して 25x10 へ
                Call(c, "OnMouseDown", at(15, 15));
                Call(c, "OnMouseUp", at(15, 15));
                // Cell 0 is selected again, then the drag starts at its bottom-right corner
                // (30,20).
                Call(c, "OnMouseDown", at(30, 20));
                Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, at(35.4, 20.6).X, at(35.4, 20.6).Y, 0));
                // Releasing near cell 1's bottom-left corner (35,20) snaps to it. Traced: the
                // width goes from 20 to 25, a zoom of 1.25, and the height stays 10, a zoom of
                // 1.0. The top-left corner (10,10) stays as the base point.
                Call(c, "OnMouseUp", at(35.4, 20.6));
                Assert.Equal(制御点Type.右下, resized[0].Type);
                Assert.Equal(new PointD(10, 10).ToString(), resized[0].BasePoint.ToString());
                Assert.Equal(1.25, resized[0].Zoom.X, 6);
                Assert.Equal(1.0, resized[0].Zoom.Y, 6);
            }
            finally { f.Dispose(); }
        }
    }
}
