/*
 * Date entry made of separate year, month and day boxes, with either a western year box or an era
 * label plus era-year box. The date itself lives in one DateSelector; a box writes into it when it
 * loses focus, or on each change in real-time mode, and then reads back what the selector holds.
 * When the selector reports a change, every box is refreshed and ValueChangedEvent is raised. A
 * calendar button opens a CalendarForm whose selection is written back when it hides, and WndProc
 * routes cut and paste to whichever box has focus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Valsano.Utils;
using WarekiDates;
using Valsano.Data;

namespace Valsano.Controls
{
    /// <summary>
    /// ユーザー選択日付データの変更通知イベント
    /// </summary>
    /// <param name="e">引数オブジェクト</param>
    public delegate void DateTimeSelecterValueChangedEventHandler(EventArgs e);
    /// <summary>
    /// DateTimeSelecterクラスを格納
    /// </summary>
    [System.ComponentModel.Description("西暦のみで使用してください")]
    public partial class DateTimeSelector : UserControl
    {
        #region インスタンス変数
        /// <summary>
        /// 値変更通知イベント用デリゲート
        /// </summary>
        private DateTimeSelecterValueChangedEventHandler DateTimeSelecterValueChanged;

        /// <summary>
        /// Single holder of the date and its allowed range; the four boxes only show and feed it.
        /// Starts at 2008-01-01.
        /// </summary>
        private DateSelector m_Date;

        /// <summary>
        /// Starts as the enum's first member, 西暦.
        /// </summary>
        private 日付入力タイプ _Kind;

        /// <summary>
        /// Starts false, so the constructor's assignment only removes handlers that were never
        /// added, which changes nothing.
        /// </summary>
        private bool _IsRemTime = false;

        /// <summary>
        /// Standard Win32 message ids for cut and paste, checked in WndProc.
        /// </summary>
        private const int WM_CUT = 0x0301;
        private const int WM_PASTE = 0x0302;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// DateTimeSelecter コンストラクタ
        /// </summary><param name="container"></param>
        public DateTimeSelector(System.ComponentModel.IContainer container)
        {
            // Registering with a container lets the container dispose this control along with its
            // other components.
            if (container != null)
            {
                container.Add(this);
            }
            // Must run before the lines below, because the 日付モード and リアルタイムモード setters touch the
            // boxes and panels it creates.
            InitializeComponent();
            //内部日付データを作る
            m_Date = new DateSelector(new KsDateData(2008, 1, 1));
            // From here on, every date change inside m_Date refreshes the boxes through
            // changeDate.
            m_Date.OnChangedDate += new DateChangedHandler2(changeDate);
            // Runs the setter with the default value so the panel widths and box visibility match
            // the current mode.
            日付モード = _Kind;
            リアルタイムモード = _IsRemTime;
        }
        #endregion

        #region イベント定義

        /// <summary>
        /// 値が変更した直後のイベント
        /// </summary>
        [System.ComponentModel.Description("値が変更した直後のイベント")]
        [System.ComponentModel.Category("動作")]
        public event DateTimeSelecterValueChangedEventHandler ValueChangedEvent
        {
            // Lock-free add: read the current delegate, build the combined one, and store it only
            // if nobody replaced the field in between; on a race the loop retries with the newer
            // delegate.
            add
            {
                DateTimeSelecterValueChangedEventHandler backup;
                DateTimeSelecterValueChangedEventHandler prev;
                do
                {
                    backup = DateTimeSelecterValueChanged;
                    var target = (DateTimeSelecterValueChangedEventHandler)Delegate.Combine(backup, value);
                    prev = System.Threading.Interlocked.CompareExchange
                                    (ref DateTimeSelecterValueChanged, target, backup);
                } while (prev != backup);
            }
            // Same retry loop as add, using Delegate.Remove.
            remove
            {
                DateTimeSelecterValueChangedEventHandler backup;
                DateTimeSelecterValueChangedEventHandler prev;
                do
                {
                    backup = DateTimeSelecterValueChanged;
                    var target = (DateTimeSelecterValueChangedEventHandler)Delegate.Remove(backup, value);
                    prev = System.Threading.Interlocked.CompareExchange
                                    (ref DateTimeSelecterValueChanged, target, backup);
                }
                while (prev != backup);
            }
        }
        #endregion

        #region Evnentハンドラ
        /// <summary>
        /// 外部ユーザーが入力した際のイベントハンドラ
        /// </summary>
        private void changeDate()
        {
            //以下、動作変更によってモニタする
            if (this.DesignMode) { return; }

            //以下ユーザー入力の内容で更新
            和年.Value = m_Date.和Year;
            // Both year boxes are filled even though one is hidden, so switching 日付モード later shows
            // a matching year.
            西暦.Value = m_Date.Year;
            月.Value = m_Date.Month;
            日.Value = m_Date.Day;

            // Raised only after all boxes hold the new date, so handlers reading the boxes or
            // Value see consistent data.
            OnValueChanged(new EventArgs());
        }

        /// <summary>
        /// 値が変更した場合に呼び出されます。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Null means no handler is attached.
            if (DateTimeSelecterValueChanged != null)
            {
                DateTimeSelecterValueChanged(e);
            }
        }

        /// <summary>
        /// Only the era-year handlers skip work in design mode.
        /// </summary>
        private void 和年_Leave(object sender, EventArgs e)
        {
            if (this.DesignMode) { return; }

            // Writing and then reading back leaves the box showing whatever m_Date holds after
            // accepting the typed year.
            m_Date.和Year = 和年.Value;
            和年.Value = m_Date.和Year;
        }

        private void 西暦_Leave(object sender, EventArgs e)
        {

            m_Date.Year = 西暦.Value;
            西暦.Value = m_Date.Year;
        }

        private void 月_Leave(object sender, EventArgs e)
        {
            m_Date.Month = 月.Value;
            月.Value = m_Date.Month;
        }

        private void 日_Leave(object sender, EventArgs e)
        {
            m_Date.Day = 日.Value;
            日.Value = m_Date.Day;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 年月日を指定します。
        /// </summary>
        public DateTime Value
        {
            // Leave has not fired for a box that still has focus, so changeCondition commits that
            // box before the date is read.
            get 
            {
                //フォーカスが外部に無くなる場合 FocusedChanged を呼び出さないので
                //念のため、入力オブジェクトよりデータを得る
                changeCondition();//現在のアクティブなオブジェクトから値を得る
                // The result always has a time of midnight.
                return new DateTime(m_Date.Year, m_Date.Month, m_Date.Day);
            }
            set
            {
                // No box is updated here; the boxes follow through changeDate when m_Date raises
                // OnChangedDate.
                m_Date.Value = new KsDateData(value);
            }
        }

        /// <summary>
        /// 選択できる年月日の最大日付を指定します。
        /// </summary>
        public DateTime MaxDate
        {
            get { return (DateTime)m_Date.MaxDate; }
            set
            {
                // If the new maximum falls below the current minimum, the minimum is pulled down
                // to it: with a minimum of 2020-01-01, setting 2019-06-30 makes both 2019-06-30.
                m_Date.MaxDate = new KsDateData(value);
                if (m_Date.MinDate > m_Date.MaxDate) m_Date.MinDate = m_Date.MaxDate;
            }
        }

        /// <summary>
        /// 選択できる年月日の最小日付を指定します。
        /// </summary>
        public DateTime MinDate
        {
            get { return (DateTime)m_Date.MinDate; }
            set
            {
                m_Date.MinDate = new KsDateData(value);
                // If the new minimum is above the maximum, the maximum is raised to the same date
                // through the MaxDate setter, whose own check then finds them equal.
                if (MinDate > MaxDate) MaxDate = value;
            }
        }

        /// <summary>
        /// 日付入力タイプを取得、設定します。
        /// </summary>
        public 日付入力タイプ 日付モード
        {
            get
            {
                return _Kind;
            }
            set
            {
                // Only layout and visibility change; the date in m_Date stays the same.
                _Kind = value;
                if (value == 日付入力タイプ.西暦)
                {
                    //整形
                    桁部.Location = new Point(49, 桁部.Location.Y);
                    // Western mode gives the year panel 49 px and starts the month/day panel
                    // there; era mode below uses 59 px for the label plus era-year box.
                    panel2.Width = 49;
                    西暦.Visible = true;
                    lbl和暦.Visible = false;
                    和年.Visible = false;
                }//以上
                else
                {
                    //整形
                    桁部.Location = new Point(59, 桁部.Location.Y);
                    panel2.Width = 59;
                    西暦.Visible = false;
                    lbl和暦.Visible = true;
                    和年.Visible = true;
                }
            }
        }

        /// <summary>
        /// リアルタイムに値を変更し、ValueChangeイベントを発生させます。
        /// </summary>
        public bool リアルタイムモード
        {
            get
            {
                return _IsRemTime;
            }
            set
            {
                // Each true assignment adds one more ValueChanged subscription per box, and each
                // false removes one.
                _IsRemTime = value;
                //追加処理
                if (value)
                {
                    西暦.ValueChanged += new EventHandler(西暦_ValueChanged);
                    和年.ValueChanged += new EventHandler(和年_ValueChanged);
                    月.ValueChanged += new EventHandler(月_ValueChanged);
                    日.ValueChanged += new EventHandler(日_ValueChanged);
                }//以上
                else
                {
                    西暦.ValueChanged -= new EventHandler(西暦_ValueChanged);
                    和年.ValueChanged -= new EventHandler(和年_ValueChanged);
                    月.ValueChanged -= new EventHandler(月_ValueChanged);
                    日.ValueChanged -= new EventHandler(日_ValueChanged);
                }
            }
        }

        #region リアルタイムモード伝播イベント処理
        private void 和年_ValueChanged(object sender, EventArgs e)
        {
            if (this.DesignMode) { return; }

            // Real-time handlers write into m_Date without reading back; the boxes are refreshed
            // only if m_Date raises OnChangedDate.
            m_Date.和Year = 和年.Value;
        }

        private void 西暦_ValueChanged(object sender, EventArgs e)
        {
            m_Date.Year = 西暦.Value;
        }

        private void 月_ValueChanged(object sender, EventArgs e)
        {
            m_Date.Month = 月.Value;
        }

        private void 日_ValueChanged(object sender, EventArgs e)
        {
            m_Date.Day = 日.Value;
        }
        #endregion
        #region カレンダーイベント
        /// <summary>
        /// カレンダーを表示する
        /// </summary>
        private void カレンダー表示イベント(object sender, EventArgs e)
        {
            // A new calendar form is made on every click and shown without blocking; its result
            // comes back through allform_VisibleChanged.
            CalendarForm allform = new Valsano.Controls.CalendarForm();
            //組込関数で位置調整
            カレンダー表示調整(allform, カレンダー表示ボタン, true);

            // Reading Value commits any box that still has focus first.
            allform.DisplayMonth = this.Value;
            allform.SelectionDate = this.Value;
            allform.MaxDate = (DateTime)m_Date.MaxDate;
            allform.MinDate = (DateTime)m_Date.MinDate;
            allform.VisibleChanged += new EventHandler(allform_VisibleChanged);
            allform.Show();
            allform.BringToFront();
        }

        /// <summary>
        /// カレンダーの表示位置を調整する  演出用に Widthを変化させることができる
        /// </summary>
        /// <param name="displayForm"></param>
        /// <param name="displayItem"></param>
        /// <param name="MaintainApperance">画面内に収まるよう幅を調整する</param>
        private void カレンダー表示調整(Control displayForm, Control displayItem, bool MaintainApperance)
        {
            // Sets the bounds of displayForm. Its top sits at the button's bottom, and its right
            // edge lines up with the button's right edge, counted in the button's client
            // coordinates.
            Rectangle display = displayItem.DisplayRectangle;
            //表示したいアイテムの 表示＝＞絶対位置 変換
            Point pos = displayItem.PointToScreen(new Point(display.Right, display.Bottom));
            //実位置を推定(右を合わせる 位置調整含み)
            int XPos = pos.X - displayForm.Width + 1;

            //画面左
            int GAP_Left = 1;
            //画面右
            int GAP_Right = displayItem.TopLevelControl.ClientRectangle.Right;
            //計算
            if (XPos < GAP_Left)  //左に非表示補正
            {
                XPos = GAP_Left;
            }

            int adjustedWidth = displayForm.Width;
            int NewEdge = XPos + displayForm.Width + 1;
            // If the form's right edge passes the top-level client width, then a form already at
            // the left gap is narrowed by the overhang. Otherwise it is moved left, and any part
            // pushed past the left gap is taken off its width. With XPos 1, width 200 and
            // GAP_Right 180: NewEdge 202, width becomes 178.
            if (displayForm.Right > GAP_Right)
            {
                if (XPos == GAP_Left)
                {
                    adjustedWidth -= NewEdge - GAP_Right;
                }//以上
                else
                {
                    XPos -= NewEdge - GAP_Right; //移動して解決できるか
                    if (XPos < GAP_Left)
                    {
                        adjustedWidth -= GAP_Left - XPos;
                        XPos = GAP_Left;
                    }//以上
                }
            }


            // Only when MaintainApperance is true does the computed width apply; otherwise the
            // form keeps its width and just moves.
            if (MaintainApperance)
            {
                displayForm.Bounds = new Rectangle(XPos, pos.Y,
                        adjustedWidth, displayForm.Height);
            }//以上
            else
            {
                displayForm.Bounds = new Rectangle(XPos, pos.Y,
                        displayForm.Width, displayForm.Height);
            }

        }

        /// <summary>
        /// カレンダーの削除通知
        /// </summary>
        private void allform_VisibleChanged(object sender, EventArgs e)
        {
            //以下、動作変更によってモニタする
            if (this.DesignMode) { return; }
            CalendarForm cf = sender as CalendarForm;
            // The handler also runs when the form becomes visible; only hiding carries a result.
            if (cf.Visible) return;     //非表示の情報のみ処理

            //カレンダから値を取得できた
            this.Value = new DateTime(cf.SelectionDate.Year, cf.SelectionDate.Month, cf.SelectionDate.Day);
        }
        #endregion
        #region ユーザー編集支援

        /// <summary>
        /// 入力可能なコントロール内にフォーカスが存在するか
        /// </summary>
        public bool ItemFocusd
        {
            get
            {
                // Counts hidden boxes as well, though a hidden box cannot normally hold focus.
                return 和年.Focused || 西暦.Focused || 月.Focused || 日.Focused;
            }
        }

        /// <summary>
        /// Enterキーを押した際の移動先を指定します。
        /// </summary>
        [System.ComponentModel.Description("Enterキーを押した際の移動先を指定します。")]
        [System.ComponentModel.Category("KeyMove")]
        public Control ExitByEnter
        {
            get
            {
                // Enter moves from a year box to month, then day (set up in InitializeComponent),
                // so the control's exit target is the day box's.
                return 日.ExitByEnter;
            }
            set
            {
                日.ExitByEnter = value;
            }
        }


        //クリップボード取得用
        protected override void WndProc(ref Message m)
        {
            // When a box has focus, paste and cut are always marked handled and never reach
            // base.WndProc. Paste is forwarded only when the clipboard text parses as an int, so
            // "12" reaches the box while "abc" is dropped; cut is forwarded in every such case.
            bool IsTryAction = false;
            //paste操作の場合は先にデータを予め保存しておく
            switch (m.Msg)
            {
                case WM_PASTE:
                    if (ItemFocusd)
                    {
                        if (Clipboard.ContainsText())
                        {
                            string paste = Clipboard.GetText();
                            int val;
                            if (int.TryParse(paste, out val))
                            {
                                //転送
                                if (和年.Focused)
                                {
                                    Valsano.Win32.User32DLL.SendMessage(和年.Handle, WM_PASTE, 0, IntPtr.Zero);
                                }//以上
                                else if (西暦.Focused)
                                {
                                    Valsano.Win32.User32DLL.SendMessage(西暦.Handle, WM_PASTE, 0, IntPtr.Zero);
                                }//以上
                                else if (月.Focused)
                                {
                                    Valsano.Win32.User32DLL.SendMessage(月.Handle, WM_PASTE, 0, IntPtr.Zero);
                                }//以上
                                else if (日.Focused)
                                {
                                    Valsano.Win32.User32DLL.SendMessage(日.Handle, WM_PASTE, 0, IntPtr.Zero);
                                }
                            }//以上確認
                        }//以上

                        IsTryAction = true;
                    }
                    break;
                case WM_CUT:
                    if (ItemFocusd)
                    {
                        //転送
                        if (和年.Focused)
                        {
                            Valsano.Win32.User32DLL.SendMessage(和年.Handle, WM_CUT, 0, IntPtr.Zero);
                        }//以上
                        else if (西暦.Focused)
                        {
                            Valsano.Win32.User32DLL.SendMessage(西暦.Handle, WM_CUT, 0, IntPtr.Zero);
                        }//以上
                        else if (月.Focused)
                        {
                            Valsano.Win32.User32DLL.SendMessage(月.Handle, WM_CUT, 0, IntPtr.Zero);
                        }//以上
                        else if (日.Focused)
                        {
                            Valsano.Win32.User32DLL.SendMessage(日.Handle, WM_CUT, 0, IntPtr.Zero);
                        }

                        IsTryAction = true;
                    }//以上
                    break;
            }

            if (IsTryAction)
            {
                // A zero result reports the message as handled.
                m.Result = IntPtr.Zero;
            }
            else
            {

                // Any other message, or cut/paste with no box focused, goes through the normal
                // UserControl handling.
                base.WndProc(ref m);
            }
        }
        #endregion


        /// <summary>
        /// Does what the matching Leave handler does, but for the box that currently has focus;
        /// with no box focused nothing happens. Only the era-year branch stops in design mode.
        /// </summary>
        private void changeCondition()
        {
            if (和年.Focused)
            {
                if (this.DesignMode) { return; }

                m_Date.和Year = 和年.Value;
                和年.Value = m_Date.和Year;
            }
            else if (西暦.Focused)
            {

                m_Date.Year = 西暦.Value;
                西暦.Value = m_Date.Year;
            }
            else if (月.Focused)
            {
                m_Date.Month = 月.Value;
                月.Value = m_Date.Month;
            }
            else if (日.Focused)
            {
                m_Date.Day = 日.Value;
                日.Value = m_Date.Day;
            }
        }
        #endregion
    }
}
