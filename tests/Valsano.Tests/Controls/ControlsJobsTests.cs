/*
 * Drives the Valsano controls in real windows and checks what users would see. Each test builds
 * controls and shows them on a form through Show, so that handles exist and queued messages are
 * pumped. It then calls protected handlers such as OnKeyPress, OnKeyDown, WndProc and OnDragDrop
 * through reflection with Call, and asserts the resulting focus, text, value, event count or
 * pixel. Several tests touch process-wide state: the registry, an environment variable, a static
 * help hook and a static application key event. Each of them restores that state in a finally
 * block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using DevComponents.DotNetBar;
using Valsano.Controls;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Xunit;

namespace Valsano.Tests.Controls
{
    /// <summary>
    /// Both test classes join this collection by name, and DisableParallelization keeps it from
    /// running beside other collections. The tests share one message loop, the clipboard, the
    /// registry and static hooks.
    /// </summary>
    [CollectionDefinition("Controls", DisableParallelization = true)]
    public class ControlsCollection { }

    /// <summary>
    /// 001 Valsano.Controls の仕事 1-12 (Xvfb 上の実ウィンドウで動かす)
    /// </summary>
    [Collection("Controls")]
    public class ControlsJobsTests
    {
        /// <summary>
        /// Covers non-public and public instance members only, so Call cannot reach static methods.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Shows the given controls on a new form and returns it after pending messages have been
        /// handled. The caller owns the form and disposes it through using. A manual start position
        /// keeps any Location that was set. The random name keeps each form's Name distinct.
        /// </summary>
        static Form Show(params Control[] controls)
        {
            Form f = new Form { Name = "T" + Guid.NewGuid().ToString("N"), StartPosition = FormStartPosition.Manual };
            f.Controls.AddRange(controls);
            f.Show();
            // Pumps the queued creation, layout and activation messages, so focus and handles are
            // in place before the test calls handlers.
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// 基底クラスで宣言された protected メソッドを (仮想呼び出しで) 呼ぶ
        /// </summary>
        static object Call(object target, Type declaring, string name, params object[] args)
        {
            // Matches by name and argument count only, on the declaring type that is passed in.
            // Invoking a virtual method's MethodInfo dispatches to the target's override, so
            // typeof(Control) still runs a subclass's OnKeyPress. First throws if nothing matches,
            // and exceptions come back wrapped in TargetInvocationException.
            return declaring.GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        static void Type(Control c, char ch)
        {
            // Builds a character message for the control's own window handle with the character
            // code in WParam, then feeds it through WndProc as if it had been typed.
            Message m = Message.Create(c.Handle, 0x0102 /* WM_CHAR */, (IntPtr)ch, IntPtr.Zero);
            Call(c, typeof(Control), "WndProc", m);
        }

        // 1. 移動付き入力: Enter で次へ、マスクで拒否された文字は入らない、Shift-JIS のバイト数制限
        [Fact]
        public void MovEdit_MovesFocusOnEnter_AndDropsMaskedAndTooLongCharacters()
        {
            // With the numeric key mask, a letter press is expected to come back Handled, which
            // means it is swallowed.
            MovEdit a = new MovEdit { InputKeyMask = KeyMaskType.mkNumeric };
            MaxByteLengthTextBox b = new MaxByteLengthTextBox { MaxByteLength = 3, Top = 30 };
            // ExitByEnter names the control that should receive focus when Enter is pressed in a.
            a.ExitByEnter = b;
            using (Form f = Show(a, b))
            {
                a.Focus();
                KeyPressEventArgs kp = new KeyPressEventArgs('x');
                Call(a, typeof(Control), "OnKeyPress", kp);
                Assert.True(kp.Handled);
                KeyEventArgs ke = new KeyEventArgs(Keys.Enter);
                Call(a, typeof(Control), "OnKeyDown", ke);
                Assert.True(ke.Handled);
                Assert.True(b.Focused);

                // Byte count in Shift-JIS: "ab" is 2 bytes and 'あ' adds 2, which gives 4 > 3, so
                // it is rejected. 'c' adds 1, which gives exactly 3, so it is accepted.
                b.Text = "ab";
                KeyPressEventArgs wide = new KeyPressEventArgs('あ');
                // OnChar is looked up on MaxByteLengthTextBox itself, because it is declared there
                // and not on Control.
                Call(b, typeof(MaxByteLengthTextBox), "OnChar", wide);
                Assert.True(wide.Handled);       // 2 + 2 > 3 バイト
                KeyPressEventArgs narrow = new KeyPressEventArgs('c');
                Call(b, typeof(MaxByteLengthTextBox), "OnChar", narrow);
                Assert.False(narrow.Handled);
            }
        }

        // 2. 数値入力: キーマスク、ホイール無効 (空白モードは Mono の NumericUpDown が空の Text に値を書き戻すため見ない)
        [Fact]
        public void NumericUpDownEx_MasksKeysAndIgnoresWheelWhenOff()
        {
            NumericUpDownExInt n = new NumericUpDownExInt { Maximum = 100, IsMouseWheelValueChange = false };
            using (Show(n))
            {
                n.Value = 5;
                // A wheel delta of 120 is one notch. With IsMouseWheelValueChange false, Value
                // must stay at 5.
                Call(n, typeof(Control), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal(5, n.Value);
                // 'a' is not a digit, so the numeric key mask marks the press Handled.
                KeyPressEventArgs kp = new KeyPressEventArgs('a');
                Call(n, typeof(Control), "OnKeyPress", kp);
                Assert.True(kp.Handled);
            }
        }

        // 3. 日付: カレンダーで日を選ぶと SelectedDateChanged が起き、画面は閉じる
        [Fact]
        public void CalendarForm_RaisesSelectedDateChangedOnPick()
        {
            using (CalendarForm f = new CalendarForm())
            {
                // The selection is set before Show, and the handler is attached after Show, so the
                // first display cannot count as a pick.
                f.SelectionDate = new DateTime(2019, 5, 1);
                f.Show();
                Application.DoEvents();
                int raised = 0;
                f.SelectedDateChanged += (s, e) => raised++;
                // The private monthCalendar field is read so that its protected OnDateSelected can
                // be raised directly for 3 May.
                object cal = typeof(CalendarForm).GetField("monthCalendar", Any).GetValue(f);
                Call(cal, typeof(MonthCalendar), "OnDateSelected", new DateRangeEventArgs(new DateTime(2019, 5, 3), new DateTime(2019, 5, 3)));
                // A single pick must raise exactly one event and hide the form.
                Assert.Equal(1, raised);
                Assert.False(f.Visible);
            }
        }

        // 3. 日付: 閏年の 2 月 29 日のまま年を平年に変えると、日は 28 日に寄る (和暦の年でも、入力中の西暦年でも)
        [Fact]
        public void DateTimeSelectorEx_ClampsFebruary29WhenTheYearChangesToACommonYear()
        {
            // The first half never shows the selector. The clamp is checked on the inner calendar
            // object alone.
            DateTimeSelectorEx d = new DateTimeSelectorEx(null);
            object cal = typeof(DateTimeSelectorEx).GetField("_企業カレンダ", Any).GetValue(d);
            PropertyInfo value = cal.GetType().GetProperty("Value", Any);
            // 2008 is a leap year, so 29 February is valid here.
            value.SetValue(cal, new DateTime(2008, 2, 29));
            // Setting the Japanese-era year to 21 must move the date to 2009, as the assertion
            // shows. 2009 has no 29 February, so the day falls back to 28.
            cal.GetType().GetProperty("和Year", Any).SetValue(cal, new Valsano.Utils.和暦年("平成", 21));
            Assert.Equal(new DateTime(2009, 2, 28), value.GetValue(cal));
            using (Show(d))
            {
                // The date is reset to the leap day, so the second path starts from the same
                // state.
                value.SetValue(cal, new DateTime(2008, 2, 29));
                IntMovEditEx year = (IntMovEditEx)typeof(DateTimeSelectorEx).GetField("integerInput西暦", Any).GetValue(d);
                // The western-year box is focused as if the user were typing in it. 値補正 is then
                // called directly, so the correction must take the year from that box.
                year.Focus();
                year.Value = 2009;
                Call(d, typeof(DateTimeSelectorEx), "値補正");
                Assert.Equal(new DateTime(2009, 2, 28), value.GetValue(cal));
            }
        }

        // 4. スタイル選択: 列挙の並び、「色なし」、日本語フォント名
        [Fact]
        public void StylePickers_ListTheirValues_AndColorPickerOffersNoColor()
        {
            // Built without a form: the list must hold one item for each LineWidth value.
            Assert.Equal(Enum.GetValues(typeof(LineWidth)).Length, new LineWidthComboBox().Items.Count);
            HorizonalStringAlignComboBox h = new HorizonalStringAlignComboBox();
            using (Show(h))
            {
                Assert.Equal(5, h.Items.Count);
                // Index 4 is the last of the five alignments and must map to
                // JustifyAndSpaceEqually.
                h.SelectedIndex = 4;
                Assert.Equal(StringAlignmentEx.JustifyAndSpaceEqually, h.SelectedAlignFx);
            }
            ColorPickerDropDownEx d = new ColorPickerDropDownEx();
            // InitializeColorDropDown is protected on the base class. Calling it builds the sub
            // items without opening the drop-down.
            Call(d, typeof(ColorPickerDropDown), "InitializeColorDropDown");
            Assert.Contains(d.SubItems.Cast<BaseItem>(), i => i.Text == "色なし");
            // フォント名: 日本語のあるファミリーだけ（gdi32 EnumFontFamiliesEx のスタンドイン）
            FontNameComboBox f = new FontNameComboBox();
            // FontNameComboBox fills its items on construction. The list must include a family
            // with Japanese glyphs and leave out a Latin-only one.
            Assert.Contains("IPAGothic", f.Items.Cast<string>());
            Assert.DoesNotContain("DejaVu Sans", f.Items.Cast<string>());
        }

        // 5. 配置の保存: 閉じて開き直すと位置と大きさが戻る
        [Fact]
        public void FormProvider_RestoresBoundsAfterReopen()
        {
            // One unique name serves as the form name and as the last registry key segment, so
            // cleanup removes exactly this entry.
            string name = "T" + Guid.NewGuid().ToString("N");
            // Builds two identical forms at 10,10 with size 300x200, each registered through
            // SetRegistWinPos(f, true). The second form can only end up elsewhere if the saved
            // bounds are restored.
            Func<Form> make = () =>
            {
                Form f = new Form { Name = name, StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), Size = new Size(300, 200) };
                new FormProvider().SetRegistWinPos(f, true);
                return f;
            };
            try
            {
                using (Form f = make())
                {
                    f.Show();
                    // SetBounds after Show changes both position and size. Close is expected to
                    // store them.
                    f.SetBounds(120, 90, 420, 260);
                    Application.DoEvents();
                    f.Close();
                }
                using (Form f = make())
                {
                    f.Show();
                    Application.DoEvents();
                    Assert.Equal(new Rectangle(120, 90, 420, 260), f.Bounds);
                }
            }
            finally
            {
                string exe = Path.GetFileName(Application.ExecutablePath);
                // Deletes the per-user key that the test expects for this executable and form
                // name. Passing false means no exception is thrown if the key was never written.
                Registry.CurrentUser.DeleteSubKeyTree(@"SoftWare\Lormedor\" + exe + @"\WinPos\" + name, false);
            }
        }

        // 6. 入力補助: タブ順を画面上の位置 (上から、左から) に並べ替える
        [Fact]
        public void FormLayouter_SortsTabIndexByPosition()
        {
            // TabIndex is given in reverse of visual order. The expected order is the top row
            // first (Top 10, left before right), then the box at Top 80.
            TextBox low = new TextBox { Top = 80, Left = 0, TabIndex = 0 };
            TextBox right = new TextBox { Top = 10, Left = 150, TabIndex = 1 };
            TextBox left = new TextBox { Top = 10, Left = 0, TabIndex = 2 };
            using (Form f = Show(low, right, left))
            {
                FormLayouter.SortChildrensTabIndex(f);
                Assert.True(left.TabIndex < right.TabIndex && right.TabIndex < low.TabIndex);
            }
        }

        // 7. 埋め込み画像とカーソル
        [Fact]
        public void KsImagesAndCursors_LoadFromTheEmbeddedResources()
        {
            foreach (KsImages.IMAGE_TYPE t in Enum.GetValues(typeof(KsImages.IMAGE_TYPE)))
                if (t >= 0) Assert.NotNull(KsImages.GetKsImage(t));
            Assert.NotNull(CursorsEx.Hand);
            Assert.NotNull(CursorsEx.Loope_Rectangle);
        }

        // 7. ボタン画像: 部品に載らない BitButton は種類ごとの画像を透過処理なしで縮尺し（Graphics.FromImage）描く
        [Fact]
        public void BitButton_PaintsTheImageOfEachButtonType()
        {
            // The button gets a null argument and is never put on a form. It is painted straight
            // onto a bitmap for each button type, and the test passes if no paint throws.
            using (Bitmap bmp = new Bitmap(90, 30))
            using (Graphics g = Graphics.FromImage(bmp))
            using (BitButton button = new BitButton(null) { Size = new Size(90, 30) })
            {
                foreach (BitButton.BUTTON_TYPE t in Enum.GetValues(typeof(BitButton.BUTTON_TYPE)))
                {
                    button.ImageButtonType = t;
                    Call(button, typeof(Control), "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 90, 30)));
                }
            }
        }

        // 8. 待機ダイアログは処理を走らせ、終わると OK で閉じる
        [Fact]
        public void BackgroundWorkerForm_RunsItsWorkerAndClosesWithOk()
        {
            // Argument 21 reaches the DoWork handler, which doubles it to 42 and returns it
            // through Result.
            using (BackgroundWorkerForm f = new BackgroundWorkerForm { Argument = 21 })
            {
                object result = null;
                f.OnDoWork += (s, e) => e.Result = (int)e.Argument * 2;
                f.OnRunWorkerCompleted += (s, e) => result = e.Result;
                // Mono の WindowsFormsSynchronizationContext は最初の UI スレッドへ送るため、完了をこのスレッドで受ける
                f.Load += (s, e) => System.Threading.SynchronizationContext.SetSynchronizationContext(new OwnThread(f));
                // ShowDialog blocks until the form closes itself after the work ends.
                Assert.Equal(DialogResult.OK, f.ShowDialog());
                Assert.Equal(42, result);
            }
            // 処理が例外で終わり、完了を受ける者がいなければ Cancel で閉じる
            using (BackgroundWorkerForm f = new BackgroundWorkerForm())
            {
                // The work throws and there is no completion handler, so the dialog must close
                // with Cancel.
                f.OnDoWork += (s, e) => { throw new InvalidOperationException("work failed"); };
                f.Load += (s, e) => System.Threading.SynchronizationContext.SetSynchronizationContext(new OwnThread(f));
                Assert.Equal(DialogResult.Cancel, f.ShowDialog());
            }
        }

        /// <summary>
        /// Sends every Post to the control's thread through BeginInvoke. Send is not overridden and
        /// keeps the base behaviour.
        /// </summary>
        class OwnThread : System.Threading.SynchronizationContext
        {
            readonly Control c;
            public OwnThread(Control c) { this.c = c; }
            public override void Post(System.Threading.SendOrPostCallback d, object state) { c.BeginInvoke(d, state); }
        }

        // 9. ツリー: ドロップしたノードがドロップ先の子に移る (BeforeTreeNodeMove で取り消せる)
        [Fact]
        public void TreeViewEx_MovesTheDroppedNodeUnderTheTarget()
        {
            TreeViewEx tv = new TreeViewEx { Size = new Size(200, 200), AllowDrop = true };
            // a and b are both root nodes. a is the node being dragged, and b is the drop target.
            TreeNode a = tv.Nodes.Add("a"), b = tv.Nodes.Add("b");
            using (Show(tv))
            {
                Func<DragDropEffects, DragEventArgs> drop = effect =>
                {
                    // DragEventArgs carries screen coordinates, so a point just inside b's bounds
                    // is converted with PointToScreen.
                    Point p = tv.PointToScreen(new Point(b.Bounds.X + 2, b.Bounds.Y + 2));
                    // The dragged data is node a itself, and the allowed effect equals the
                    // requested one.
                    return new DragEventArgs(new DataObject(a), 0, p.X, p.Y, effect, effect);
                };
                // Setting Effect to None vetoes the move, so a must stay a root node.
                TreeNodeMoveEventHandler cancel = (s, e) => e.Effect = DragDropEffects.None;
                tv.BeforeTreeNodeMove += cancel;
                Call(tv, typeof(Control), "OnDragDrop", drop(DragDropEffects.Move));
                Assert.Null(a.Parent);
                tv.BeforeTreeNodeMove -= cancel;
                // Copy はノードを残し、複製をドロップ先の子に加える
                Call(tv, typeof(Control), "OnDragDrop", drop(DragDropEffects.Copy));
                Assert.Null(a.Parent);
                // Copy leaves a at the root and adds a clone with text "a" under b. Single with n
                // != a picks out the clone.
                Assert.Equal("a", b.Nodes.Cast<TreeNode>().Single(n => n != a).Text);
                // Once the veto handler is removed, Move must reparent a under b.
                Call(tv, typeof(Control), "OnDragDrop", drop(DragDropEffects.Move));
                Assert.Same(b, a.Parent);
            }
        }

        // 9. 履歴コンボ: 離れた時に先頭へ入れ、閉じると histories.xml に書き、次に開くと読む
        [Fact]
        public void HistoryComboBox_KeepsHistoriesInItsFile()
        {
            // The test relies on the history file living under XDG_CONFIG_HOME. Pointing it at a
            // new temp folder keeps the run isolated and lets cleanup remove everything.
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string dir = Path.Combine(Path.GetTempPath(), "hist-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            try
            {
                string form = "T" + Guid.NewGuid().ToString("N");
                // Both boxes share the control name "h" and the form name, so the second box reads
                // the file the first one wrote.
                HistoryComboBox c = new HistoryComboBox { Name = "h" };
                using (Form f = new Form { Name = form })
                {
                    f.Controls.Add(c);
                    f.Show();
                    c.Text = "one";
                    // Each OnLeave puts the current text first. After "one" and then "two", the
                    // order is two, one.
                    Call(c, typeof(Control), "OnLeave", EventArgs.Empty);
                    c.Text = "two";
                    Call(c, typeof(Control), "OnLeave", EventArgs.Empty);
                    // Closing the form is the step expected to write the history file.
                    f.Close();
                }
                Assert.True(File.Exists(c.HistoriesFilename));
                HistoryComboBox c2 = new HistoryComboBox { Name = "h" };
                using (Form f = new Form { Name = form })
                {
                    f.Controls.Add(c2);
                    f.Show();
                    Assert.Equal(new[] { "two", "one" }, c2.Items.Cast<string>().ToArray());
                }
            }
            finally
            {
                // The variable is restored before the temp folder is deleted recursively.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // 10. 印刷プレビュー: 文書がなければ幅合わせは倍率を変えない
        [Fact]
        public void PrintPreviewControlEx_KeepsItsZoomWhenAdjustingWidthWithoutADocument()
        {
            PrintPreviewControlEx pv = new PrintPreviewControlEx { Size = new Size(200, 180) };
            using (Show(pv))
            {
                double zoom = pv.Zoom;
                // No document is assigned, so AdjustWidth must leave Zoom unchanged.
                pv.AdjustWidth();
                Assert.Equal(zoom, pv.Zoom);
            }
        }

        // 10. 描画データのプレビュー: mm 座標と画面座標が往復し、描画データが線を描く
        [Fact]
        public void PictureDrawDatasPreview_MapsMillimetresAndDrawsTheDatas()
        {
            DrawDatas d = new DrawDatas(DrawCondition.アプリケーション);
            d.Write(new PolyLineElement(new PolyLineD(new RectangleD(10, 10, 80, 40))) { Pen = new Pen(Color.Red, 1) });
            d.Write(new Pen(Color.Blue), new LineD(new PointD(0, 60), new PointD(100, 60)));
            // Worked bounds: the polyline covers x 10..90 and y 10..50, and the line runs from
            // (0,60) to (100,60). Their union is x 0..100 and y 10..60, which is RectangleD(0, 10,
            // 100, 50).
            Assert.Equal(new RectangleD(0, 10, 100, 50), d.GetMaxRectangle());

            PictureDrawDatasPreview pv = new PictureDrawDatasPreview { Size = new Size(300, 200) };
            using (Show(pv))
            {
                // Assigning the datas gives the preview the scale and offset that both
                // translations use.
                pv.DrawDatas = new[] { d };
                Point px = pv.TranslateMilliPointToPoint(new PointD(50, 30));
                PointD mm = pv.TranslatePointToMilliPoint(px);
                // The round trip goes through integer pixels, so up to about one millimetre can be
                // lost.
                Assert.InRange(mm.X, 49, 51);
                Assert.InRange(mm.Y, 29, 31);
            }
            using (Bitmap bmp = new Bitmap(120, 80))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The checks assume element units land one to one on bitmap pixels. (50,10) lies
                // on the rectangle's top edge, (50,60) lies on the blue line, and (50,30) lies
                // inside the rectangle, which is not filled.
                d.Draw(g);
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(50, 10).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 60).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(50, 30).ToArgb());
            }
        }

        // 「依存」の描画データは要素の形を一時色で描く
        [Fact]
        public void DependentDrawDatas_DrawInTheirTempColor()
        {
            // Under the 依存 condition, the red pen must be replaced by TempColor. (10,5) lies on
            // the line from (0,5) to (20,5).
            DrawDatas d = new DrawDatas(DrawCondition.依存) { TempColor = Color.Lime };
            d.Write(new Pen(Color.Red), new LineD(new PointD(0, 5), new PointD(20, 5)));
            using (Bitmap bmp = new Bitmap(20, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                d.Draw(g);
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(10, 5).ToArgb());
            }
        }

        // 11. 分割コンテナ: 利用者がスプリッタをドラッグして動かした時だけ UserSplitterMoved
        [Fact]
        public void SplitContainerEx_RaisesUserSplitterMovedWhenDragged()
        {
            // The splitter starts at distance 100, so x = 102 lies on the splitter bar.
            SplitContainerEx sc = new SplitContainerEx { Size = new Size(300, 100), SplitterDistance = 100 };
            using (Show(sc))
            {
                int raised = 0;
                sc.UserSplitterMoved += (s, e) => raised++;
                Func<int, MouseEventArgs> at = x => new MouseEventArgs(MouseButtons.Left, 1, x, 50, 0);
                // A mouse-up without a preceding mouse-down is not a drag and must raise nothing.
                Call(sc, typeof(Control), "OnMouseUp", at(102));
                Assert.Equal(0, raised);
                // Pressing at 102, moving to 142 and releasing is a drag of 40 pixels, so the
                // distance goes from 100 to 140 and the event fires once.
                Call(sc, typeof(Control), "OnMouseDown", at(102));
                Call(sc, typeof(Control), "OnMouseMove", at(142));
                Call(sc, typeof(Control), "OnMouseUp", at(142));
                Assert.Equal(1, raised);
                Assert.Equal(140, sc.SplitterDistance);
            }
        }

        // 12. 待機画面: 表示して閉じる
        [Fact]
        public void WaitAnimation_ShowsAndClosesItsDialog()
        {
            // Finds a BackgroundWorkerForm with the given caption among the open forms.
            Func<bool> shown = () => Application.OpenForms.Cast<Form>().Any(f => f is BackgroundWorkerForm && f.Text == "確認中");
            WaitAnimation.ShowWaitAnimation("確認中");
            // The dialog is shown asynchronously, so the test polls up to 50 × 100 ms, which is 5
            // seconds.
            for (int i = 0; i < 50 && !shown(); i++) System.Threading.Thread.Sleep(100);
            Assert.True(shown());
            WaitAnimation.CloseWaitAnimation();
            Assert.False(shown());
            // A second close with no dialog open must not throw.
            WaitAnimation.CloseWaitAnimation();
        }

        // 8. 電卓: BitButton が user32 SystemParametersInfo を、描画が uxtheme IsAppThemed（テーマ無し＝従来の描画）を呼ぶ。キーで 12+30= は 42
        [Fact]
        public void CalculatorForm_PaintsItsButtons_AndComputesFromKeys()
        {
            using (CalculatorForm calc = new CalculatorForm())
            using (Bitmap bmp = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                calc.Show();
                Application.DoEvents();
                Func<Control, BitButton> find = null;
                // Depth-first search for the first BitButton. The lambda is declared as null first
                // so that it can call itself.
                find = c => c as BitButton ?? c.Controls.Cast<Control>().Select(find).FirstOrDefault(b => b != null);
                BitButton button = find(calc);
                Call(button, typeof(Control), "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 200, 100)));
                // Keys 1, 2, +, 3, 0 and Enter compute 12 + 30 = 42. The display shows "42." with
                // a trailing point.
                foreach (Keys k in new[] { Keys.D1, Keys.D2, Keys.Add, Keys.D3, Keys.D0, Keys.Enter })
                    Call(calc, typeof(Control), "OnKeyDown", new KeyEventArgs(k));
                Assert.Equal("42.", calc.GetDisplayValue());
            }
        }

        // 6. 入力補助: アプリ全体のメッセージフィルタがキーを押したことを知らせる（user32 GetKeyState: 修飾キーは押されていない）
        [Fact]
        public void AppKeyDown_ReportsTheKeyFromTheMessageFilter()
        {
            Keys got = Keys.None;
            AppKeyEventHandler h = e => got = e.KeyData;
            ApplicationMessageHandler.AppKeyDown += h;
            try
            {
                // MessageFilter is a non-public nested type. Passing true to Activator allows its
                // non-public constructor.
                object filter = Activator.CreateInstance(typeof(ApplicationMessageHandler).GetNestedType("MessageFilter", Any), true);
                object[] args = { Message.Create(IntPtr.Zero, 0x0100 /* WM_KEYDOWN */, (IntPtr)(int)Keys.A, IntPtr.Zero) };
                // Invokes through the IMessageFilter interface method, so an explicit interface
                // implementation is reached too. WParam carries the key code for A.
                typeof(IMessageFilter).GetMethod("PreFilterMessage").Invoke(filter, args);
                Assert.Equal(Keys.A, got);
            }
            finally
            {
                // AppKeyDown is static, so the handler is removed to keep it from firing in later
                // tests.
                ApplicationMessageHandler.AppKeyDown -= h;
            }
        }

        // ヘルプ: フォームのヘルプ要求が KsApplication のヘルプ表示へ話題 ID を渡す
        [Fact]
        public void HelpTopicProvider_PassesTheFormsTopicToKsApplication()
        {
            string topic = null;
            // The static help hook records the topic and marks the request handled, and it is
            // cleared in finally.
            Valsano.Utils.KsApplication.OnShowHelp = (sender, e) => { topic = e.TopicID; e.Handled = true; };
            try
            {
                using (Form f = Show())
                using (HelpTopicProvider provider = new HelpTopicProvider())
                {
                    // The topic is tied to the form. Raising the form's OnHelpRequested must pass
                    // T100 on to the hook.
                    provider.SetHelpTopicID(f, "T100");
                    Call(f, typeof(Control), "OnHelpRequested", new HelpEventArgs(Point.Empty));
                    Assert.Equal("T100", topic);
                }
            }
            finally
            {
                Valsano.Utils.KsApplication.OnShowHelp = null;
            }
        }
    }
}
