/*
 * Lets the user enter a date either as a Gregorian year or as an era name plus era year, followed
 * by month and day, or pick it from a pop-up calendar. The date itself lives in the
 * WarekiDatePicker held in _企業カレンダ, which also holds MinDate/MaxDate and does the era conversions;
 * the numeric inputs only display it. 表示更新 copies the picker into the inputs, with 値設定中 set so the
 * input handlers ignore those writes. Leave, Enter and era-combo handlers write the inputs back
 * into the picker, clamped to the range. The picker's OnChangedDate runs 成功時処理, which refreshes
 * the inputs and raises ValueChangedEvent. IntegerInput文字数設定 re-lays out the controls whenever the
 * mode, range or short notation changes.
 */
namespace Valsano.Controls {
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using DevComponents.DotNetBar;

    using Valsano.Utils.Drawing;
    using Valsano.Utils;
    using Valsano.Win32;
    using DevComponents.DotNetBar.Controls;

    /// <summary>
    /// 日付を西暦または和暦で入力するコントロールです。
    /// </summary>
    public partial class DateTimeSelectorEx : System.Windows.Forms.UserControl {
        /// <summary>
        /// Backing delegate for ValueChangedEvent; OnValueChanged invokes it, and it stays null
        /// until something subscribes.
        /// </summary>
        private DateTimeSelecterValueChangedEventHandler _ValueChangedEvent = null;

        [Description("値が変更した直後のイベント")]
        [Category("動作")]
        public event DateTimeSelecterValueChangedEventHandler ValueChangedEvent
        {
            // Lock-free add: read the current list, combine the new handler into it, and store the
            // result only if the field still holds the list that was read; otherwise another
            // thread changed it in between, so the loop retries and no subscription is lost.
            add
            {
                DateTimeSelecterValueChangedEventHandler old;
                DateTimeSelecterValueChangedEventHandler current;
                do {
                    old = this._ValueChangedEvent;
                    System.Delegate newValue = System.Delegate.Combine(old, value);
                    current = System.Threading.Interlocked.CompareExchange(
                     ref this._ValueChangedEvent, (DateTimeSelecterValueChangedEventHandler)newValue, old);
                } while (current != old);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that
            // was never added leaves the list unchanged.
            remove
            {
                DateTimeSelecterValueChangedEventHandler old;
                DateTimeSelecterValueChangedEventHandler current;
                do {
                    old = this._ValueChangedEvent;
                    System.Delegate newValue = System.Delegate.Remove(old, value);
                    current = System.Threading.Interlocked.CompareExchange(
                     ref this._ValueChangedEvent, (DateTimeSelecterValueChangedEventHandler)newValue, old);
                } while (current != old);
            }
        }

        /// <summary>
        /// Chooses which year field is shown and committed: 西暦 uses integerInput西暦, 和暦 uses
        /// integerInput和暦 together with the era combo or the single-era label.
        /// </summary>
        public enum 日付入力タイプ {
            西暦,
            和暦
        }

        /// <summary>
        /// Standard Win32 clipboard messages that WndProc intercepts and forwards to the focused
        /// inner input.
        /// </summary>
        private const int WM_COPY = 0x0301;
        private const int WM_PASTE = 0x0302;

        /// <summary>
        /// コンポーネント デザイナ変数です。
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.Panel panel月日;
        private LabelX label年;
        private BitButton bitButton1;
        private LabelX label日;
        private LabelX label月;
        private IntMovEditEx integerInput月;
        private IntMovEditEx integerInput日;
        private System.Windows.Forms.Panel panel年;
        private LabelX lbl平成;
        private System.Windows.Forms.ComboBox cbx元号;
        private IntMovEditEx integerInput西暦;
        private IntMovEditEx integerInput和暦;


        /// <summary>
        /// True only while 表示更新 writes picker values into the inputs; 元号Changed, 西暦Leave, 和暦Leave
        /// and 更新回避処理 return early while it is set, so those programmatic writes are not fed back
        /// into the picker.
        /// </summary>
        private bool 値設定中;
        /// <summary>
        /// Backing field for 空白モード; it is false when the constructor runs, so construction starts
        /// in non-blank mode.
        /// </summary>
        private bool 空白可能;
        /// <summary>
        /// Backing field for IsShort; true selects short era names and "/" separators.
        /// </summary>
        private bool _平成表記 = false;
        /// <summary>
        /// Set only inside the Value getter, so committing pending input during a read does not
        /// raise ValueChangedEvent.
        /// </summary>
        private bool _値Changedイベント抑制中 = false;

        /// <summary>
        /// Pop-up calendar; bitButton1_Click creates a new one on each click and 選択完了イベント sets this
        /// back to null.
        /// </summary>
        private CalendarForm カレンダフォーム = null;
        /// <summary>
        /// Holds the current date, MinDate/MaxDate, and the Gregorian/era conversions; every input
        /// commit ends by assigning its Value or one of its date parts.
        /// </summary>
        private WarekiDates.WarekiDatePicker _企業カレンダ;
        private 日付入力タイプ _日付モード;
        /// <summary>
        /// Era that blank mode uses to pick the initial combo entry; see 和暦初期値元号文字列.
        /// </summary>
        private 和暦元号 _和暦初期値;

        /// <summary>
        /// 日付モードを取得／設定する。
        /// 日付モードにかかわらず、Value には値をセットしてください。
        /// </summary>
        public 日付入力タイプ 日付モード
        {
            get
            {
                return this._日付モード;
            }
            // Only changes visibility and layout; the date is not converted, which is why Value
            // should be set whatever the mode.
            set
            {
                this._日付モード = value;
                this.IntegerInput文字数設定();
            }
        }



        /// <summary>
        /// The order matters: the picker must exist before SetComboBox, because that reads
        /// MinDate/MaxDate from it. The 空白モード assignment passes false at this point, so the picker
        /// is seeded with 2008-01-01. OnChangedDate is hooked up last, so none of these setup steps
        /// reach 成功時処理.
        /// </summary>
        public DateTimeSelectorEx(IContainer container) {
            if (container != null) {
                container.Add(this);
            }

            this.InitializeComponent();
            this._企業カレンダ = new WarekiDates.WarekiDatePicker(new DateTime(2008, 01, 01));
            this.SetComboBox();
            this.空白モード = this.空白可能;
            this.日付モード = 日付入力タイプ.西暦;
            this.表示更新();
            this._企業カレンダ.OnChangedDate += new WarekiDates.DateChangedHandler(成功時処理); 
        }



        /// <summary>
        /// 実際に変更があったとき、発生する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Skipped while the Value getter is committing input, and when nobody has subscribed.
            if (!this._値Changedイベント抑制中 && this._ValueChangedEvent != null)
            {
                this._ValueChangedEvent(e);
            }
        }

        /// <summary>
        /// Runs as the picker's OnChangedDate handler: the inputs are refreshed first, so
        /// subscribers see the display already showing the new date.
        /// </summary>
        private void 成功時処理() {
            this.表示更新();
            this.OnValueChanged(new EventArgs());
        }

        /// <summary>
        /// Writes both year fields and the era whatever the mode, so switching 日付モード later shows a
        /// consistent date; the flag keeps the Leave and combo handlers from treating these writes
        /// as user input.
        /// </summary>
        private void 表示更新()
        {
            this.値設定中 = true;
            DateTime d = this._企業カレンダ.Value;
            和暦年 年 = this._企業カレンダ.和Year;

            this.cbx元号.SelectedItem = KsWarekiManager.Instance.ConvertName(年.元号, this.IsShort);
            this.integerInput和暦.Value = 年.Year;
            this.integerInput西暦.Value = this._企業カレンダ.Year;
            this.integerInput月.Value = this._企業カレンダ.Month;
            this.integerInput日.Value = this._企業カレンダ.Day;
            this.値設定中 = false;
        }

        /// <summary>
        /// コンボボックスからの入力のチェックを行う。
        /// </summary>
        private void 元号Changed(object sender, EventArgs e) {
            // Ignores index changes made by 表示更新.
            if (this.値設定中) {
                return;
            }
            // Converts the possibly short display name back to the full era name; an unknown name
            // gives an empty result and the change is ignored.
            string 元号 = KsWarekiManager.Instance.ConvertName(this.cbx元号.SelectedItem.ToString(), false);
            if (string.IsNullOrEmpty(元号)) {
                return;
            }
            // Valid range of the selected era, narrowed to MinDate..MaxDate; if the era lookup
            // fails nothing is changed.
            DateTime[] 有効範囲 = new DateTime[2];
            if (!KsWarekiManager.Instance.GetStartEnd(元号, out 有効範囲[0], out 有効範囲[1])) {
                return;
            }

            if (有効範囲[0] < this.MinDate) {
                有効範囲[0] = new DateTime(this.MinDate.Ticks);
            }
            if (有効範囲[1] > this.MaxDate) {
                有効範囲[1] = new DateTime(this.MaxDate.Ticks);
            }


            // 年の範囲
            if (this.integerInput和暦.Value.HasValue) {
                // Pulls the typed era year into the clipped range: if the range begins in era year
                // 5 and 3 was typed, it becomes 5; if it ends in era year 20 and 25 was typed, it
                // becomes 20.
                和暦年 a = KsWarekiManager.Instance.GetWarekiYear(有効範囲[0]);
                if (a.Year > (int)this.integerInput和暦.Value) {
                    this.integerInput和暦.Value = a.Year;
                }
                
                和暦年 b = KsWarekiManager.Instance.GetWarekiYear(有効範囲[1]);
                if (b.Year < (int)this.integerInput和暦.Value) {
                    this.integerInput和暦.Value = b.Year;
                }
            }
            
            // Runs only when year, month and day are all present: the era year is converted to a
            // Gregorian year and clamped with the typed month and day. A date still outside the
            // era range makes every input snap to the nearer range boundary before the picker is
            // updated.
            if(日入力済()) {
                int year = this._企業カレンダ.ToGregorianYear(new 和暦年(元号, (int)this.integerInput和暦.Value));
                DateTime dt = this._企業カレンダ.ClampDate(year, (int)this.integerInput月.Value, (int)this.integerInput日.Value);
                if(dt < 有効範囲[0] || dt > 有効範囲[1]) {
                    // 範囲外の場合は有効範囲内に強制変更する
                    DateTime tmp = dt < 有効範囲[0] ? new DateTime(有効範囲[0].Ticks) : new DateTime(有効範囲[1].Ticks);
                    this.integerInput和暦.Value = KsWarekiManager.Instance.GetWarekiYear(tmp).Year;
                    this.integerInput西暦.Value = tmp.Year;
                    this.integerInput月.Value = tmp.Month;
                    this.integerInput日.Value = tmp.Day;

                    dt = this._企業カレンダ.ClampDate(year, (int)this.integerInput月.Value, (int)this.integerInput日.Value);
                }
                // Hands the result to the picker; the inputs are refreshed through 成功時処理 rather
                // than here.
                this._企業カレンダ.Value = dt;
            }
        }

        /// <summary>
        /// Reading has side effects: an incomplete entry returns null, otherwise the focused
        /// field's pending edit is committed, with ValueChangedEvent suppressed, before the date is
        /// read.
        /// </summary>
        public System.DateTime? Value { 
            get {
                if(!日入力済()) {
                    return null;
                }
                this._値Changedイベント抑制中 = true;
                try {
                    更新回避処理();
                    値補正();
                    // Builds the result from the picker's year, month and day, so any time of day
                    // is dropped.
                    return new DateTime(this._企業カレンダ.Year, this._企業カレンダ.Month, this._企業カレンダ.Day);
                } finally {
                    this._値Changedイベント抑制中 = false;
                }
            }
            set {
                // A non-null value goes only to the picker. Null clears the four inputs but leaves
                // the picker's date in place, so the getter returns null until the fields are
                // filled again.
                if(value != null) {
                    this._企業カレンダ.Value = (DateTime)value;
                } else {
                    this.integerInput月.Value = null;
                    this.integerInput西暦.Value = null;
                    this.integerInput日.Value = null;
                    this.integerInput和暦.Value = null;
                }
            }
        }

        /// <summary>
        /// 入力可能な最大日付を設定／取得する。デフォルトはDateTime.MaxValue
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTime MaxDate
        {
            get
            {
                return this._企業カレンダ.MaxDate;
            }
            set
            {
                // Dates before the start of the Showa era are ignored silently. If the new maximum
                // falls below MinDate, MinDate is pulled down to it so that Min <= Max always
                // holds.
                if (value < WarekiDates.EraStartDates.昭和の開始日) {
                    // 昭和より前はサポートしない。
                    return;
                }
                this._企業カレンダ.MaxDate = value;
                if (this._企業カレンダ.MinDate > this._企業カレンダ.MaxDate) {
                    this._企業カレンダ.MinDate = this._企業カレンダ.MaxDate;
                }

                // The range decides the era list, so the combo or label and the widths have to be
                // recomputed.
                this.IntegerInput文字数設定();
            }
        }


        /// <summary>
        /// 入力可能な最低日付を設定／取得する。デフォルトはDateTime.MinValue
        /// </summary>
        public DateTime MinDate
        {
            get
            {
                return this._企業カレンダ.MinDate;
            }
            set
            {
                // Same rules as MaxDate in reverse: an earlier-than-Showa value is ignored, and a
                // minimum above MaxDate pushes MaxDate up to it.
                if (value < WarekiDates.EraStartDates.昭和の開始日) {
                    // 昭和より前はサポートしない。
                    return;
                }
                this._企業カレンダ.MinDate = value;
                if (this._企業カレンダ.MinDate > this._企業カレンダ.MaxDate) {
                    this._企業カレンダ.MaxDate = this._企業カレンダ.MinDate;
                }
                this.IntegerInput文字数設定();
            }
        }

        /// <summary>
        /// 表示文字列の元号表示を短縮表示するかどうかを設定します。
        /// </summary>
        public bool IsShort
        {
            get
            {
                return this._平成表記;
            }
            set
            {
                // Short notation changes the era names, label widths and separators, so the layout
                // is redone.
                this._平成表記 = value;
                this.IntegerInput文字数設定();
            }
        }

        [Description("空白モードの場合の元号初期値を設定します。")]
        public 和暦元号 元号初期値
        {
            get
            {
                return this._和暦初期値;
            }
            set
            {
                // In blank mode the combo is reselected at once; otherwise the value is only used
                // the next time blank mode is entered.
                this._和暦初期値 = value;
                if (this.空白モード)
                {
                    this.cbx元号.SelectedItem = this.和暦初期値元号文字列();
                }
            }
        }

        /// <summary>
        /// 昭和 is used as named; for any other value the era comes from today's date clamped into
        /// MinDate..MaxDate (a MinDate in the future gives MinDate's era). The name is returned in
        /// short or long form to match the combo items.
        /// </summary>
        private string 和暦初期値元号文字列()
        {
            string 元号文字列 = this._和暦初期値.ToString();
            if (this._和暦初期値 != 和暦元号.昭和)
            {
                System.DateTime today = System.DateTime.Today;
                if (this.MinDate > today)
                {
                    today = this.MinDate;
                }
                else if (this.MaxDate < today)
                {
                    today = this.MaxDate;
                }

                元号文字列 = KsWarekiManager.Instance.GetWarekiYear(today).元号;
            }
            return KsWarekiManager.Instance.ConvertName(元号文字列, this.IsShort);
        }

        /// <summary>
        /// Min、Max値、短縮表示度の変更時に行われる文字数計算を行います。
        /// 日付モードの変更もSetComboBoxはここで呼ばれます。
        /// </summary>
        private void IntegerInput文字数設定()
        {
            // Visibility follows the mode; in era mode, a range that spans more than one era shows
            // the combo, otherwise the fixed label shows the single era name.
            bool 西暦 = (this.日付モード == 日付入力タイプ.西暦);
            bool 短縮表記 = this.IsShort;
            List<string> 元号 = KsWarekiManager.Instance.GetNameList(this.MinDate, this.MaxDate, this.IsShort);
            bool 複数元号あり = (元号.Count > 1);

            this.integerInput西暦.Visible = 西暦;
            this.integerInput和暦.Visible = !西暦;
            this.cbx元号.Visible = (西暦 ? false : 複数元号あり);
            this.lbl平成.Visible = (!西暦 && !複数元号あり);

            // Widths are designer pixel sizes multiplied by the DPI scale and rounded up: at scale
            // 1.5 the long-form combo becomes ceil(49 × 1.5) = 74 pixels, and the gap after it
            // ceil(2 × 1.5) = 3.
            float scale = GraphicUtility.GetDpiScaleX();
            // 年のコントロールが占める範囲を適正化する。
            if (西暦) {
                // Each panel and control is placed at the previous one's Right, so the year panel
                // shrinks to fit exactly what it shows.
                this.panel年.Width = this.integerInput西暦.Right;
            } else {
                if (複数元号あり) {
                    // Rebuilds the combo items so they match the current range and short or long
                    // names before its width is set.
                    this.SetComboBox();
                    this.cbx元号.Width = (int)Math.Ceiling(((短縮表記) ? 37 : 49) * scale);
                    this.integerInput和暦.Left = this.cbx元号.Right + (int)Math.Ceiling(2f * scale);
                } else {
                    //　単一元号の年占拠範囲を決定する。
                    this.lbl平成.Text = 元号[0];
                    this.lbl平成.Width = (int)Math.Ceiling(((短縮表記) ? 14 : 31) * scale);
                    this.integerInput和暦.Left = this.lbl平成.Right;
                }
                this.panel年.Width = this.integerInput和暦.Right;
            }

            // 月日のコントロールが占める位置を適正化する。
            this.panel月日.Left = this.panel年.Right;
            // 文字列の表示は日も年月右だけの方が見やすいので、そのように
            if (短縮表記) {
                // Short notation uses "/" after the year and month and hides the day label; long
                // notation shows 年, 月 and 日.
                this.label年.Text = "/";
                this.label年.Width = (int)Math.Ceiling(13f * scale);
                this.label月.Text = "/";
                this.label月.Width = (int)Math.Ceiling(13f * scale);
                this.label日.Visible = false;
            } else {
                this.label年.Text = "年";
                this.label年.Width = (int)Math.Ceiling(19f * scale);
                this.label月.Text = "月";
                this.label月.Width = (int)Math.Ceiling(19f * scale);
                this.label日.Visible = true;
            }

            // 位置と年時日のコントロールを調整する。
            this.integerInput月.Left = this.label年.Right;
            // Chains month input, month label and day input left to right starting from the year
            // label's Right.
            this.label月.Left = this.integerInput月.Right;
            this.integerInput日.Left = this.label月.Right;
            if (短縮表記) {
                // With no day label shown, the calendar button sits right after the day input.
                this.bitButton1.Left = this.integerInput日.Right;
            } else {
                //　日付更新の際に、bitButton1はハミ出るため、移動してやる
                this.label日.Left = this.integerInput日.Right;
                // The day label comes first and the button after it, so the button is not left
                // overlapping after the widths change.
                this.bitButton1.Left = this.label日.Right;
            }
        }


        /// <summary>
        /// 「空欄が有効か無効か」を設定／取得する。
        /// </summary>
        public bool 空白モード
        {
            get
            {
                return this.空白可能;
            }
            set
            {
                // Pushes the flag to all four inputs. Blank mode clears them and selects the
                // initial era; non-blank mode resets the picker to 2008-01-01 and shows that date
                // in all four fields.
                this.空白可能 = value;
                this.integerInput月.空白モード = this.空白可能;
                this.integerInput西暦.空白モード = this.空白可能;
                this.integerInput日.空白モード = this.空白可能;
                this.integerInput和暦.空白モード = this.空白可能;
                if (this.空白可能)
                {
                    // defaultの場合は空白で。
                    integerInput月.Value = null;
                    integerInput西暦.Value = null;
                    integerInput日.Value = null;
                    integerInput和暦.Value = null;
                    this.cbx元号.SelectedItem = this.和暦初期値元号文字列();
                }
                else
                {
                    // 空白不可の場合は2008年1月1日を初期値とする
                    this._企業カレンダ.Value = new DateTime(2008, 1, 1);
                    this.integerInput月.Value = this._企業カレンダ.Month;
                    this.integerInput西暦.Value = this._企業カレンダ.Year;
                    this.integerInput日.Value = this._企業カレンダ.Day;
                    this.integerInput和暦.Value = this._企業カレンダ.和Year.Year;
                }
            }
        }

        /// <summary>
        /// カレンダのクリックイベント
        /// </summary>
        private void bitButton1_Click(object sender, System.EventArgs e)
        {
            // Opens a non-modal calendar at the button, showing the current Value (reading it
            // commits any pending edit) or today if empty, limited to the picker's range; 選択完了イベント
            // picks up the choice.
            this.カレンダフォーム = new CalendarForm();
            this.フォーム表示位置調整(this.カレンダフォーム, this.bitButton1, true);
            if (this.Value != null) {
                this.カレンダフォーム.DisplayMonth = (DateTime)this.Value;
                this.カレンダフォーム.SelectionDate = (DateTime)this.Value;
            } else {
                this.カレンダフォーム.DisplayMonth = DateTime.Today;
                this.カレンダフォーム.SelectionDate = DateTime.Today;
            }
            this.カレンダフォーム.MaxDate = this._企業カレンダ.MaxDate;
            this.カレンダフォーム.MinDate = this._企業カレンダ.MinDate;
            this.カレンダフォーム.SelectedDateChanged += new System.EventHandler(this.選択完了イベント);
            this.カレンダフォーム.Show();
            this.カレンダフォーム.BringToFront();
        }

        /// <summary>
        /// 最上位の親コントロールを取得する
        /// </summary>
        private Control GetWindow(Control control)
        {
            // Walks up the Parent chain recursively and returns the control that has no parent.
            if (control.Parent == null) {
                return control;
            }
            return GetWindow(control.Parent);
        }


        /// <summary>
        /// カレンダフォームの表示位置を設定する
        /// </summary>
        /// <param name="form">表示するフォーム</param>
        /// <param name="base_control">基準とするコントロール</param>
        /// <param name="isMax">コントロールの最大幅を利用する</param>
        private void フォーム表示位置調整(System.Windows.Forms.Control form, System.Windows.Forms.Control base_control, bool isMax) {
            // The form's right edge is lined up with the bottom-right of base_control in screen
            // coordinates and its top with that bottom edge; the left edge is kept at 1 or more,
            // and maxnumX is the right edge of the topmost parent's client area.
            System.Drawing.Rectangle sizerect = base_control.DisplayRectangle;
            // 画面で書いたところをスクリーン座標に変換する
            Point screenPoint = base_control.PointToScreen(new Point(sizerect.Right, sizerect.Bottom));
            // カレンダーウインドウの左側の座標を右側を基準として作成する
            int screenX = screenPoint.X - form.Width + 1;
            int minnumX = 1;
            // カレンダーウインドウの右端位置
            int maxnumX = this.GetWindow(base_control).ClientRectangle.Right;

            // 表示の左端位置、
            // カレンダ表示は画面をハミ出して表示してはいけない
            if (screenX < minnumX) {
                screenX = minnumX;
            }

            // テストによる調整
            int width = form.Width;
            // Overflow correction: for example screenX 301, width 200 gives test 502; with maxnumX
            // 450 the form moves left by 52 to 249, and if that drops below 1 the width shrinks by
            // the shortfall and screenX becomes 1.
            int test = screenX + form.Width + 1;
            if (form.Right > maxnumX) {
                if (screenX == minnumX) {
                    width -= test - maxnumX;
                } else {
                    screenX -= test - maxnumX;
                    if (screenX < minnumX) {
                        width -= minnumX - screenX;
                        screenX = minnumX;
                    }
                }
            }

            // Only isMax uses the possibly reduced width; otherwise only the position changes.
            if(isMax) {
                form.Bounds = new System.Drawing.Rectangle(screenX, screenPoint.Y,
                width,  form.Height);
            } else {
                // 位置を指定してやる。
                form.Bounds = new System.Drawing.Rectangle(screenX, screenPoint.Y,
                    form.Width,  form.Height);
            }
        }

        /// <summary>
        /// Copies the chosen date without its time into Value, then unhooks the handler (a new
        /// delegate for the same method compares equal, so it is removed) and drops the form
        /// reference.
        /// </summary>
        private void 選択完了イベント(object sender, System.EventArgs e)
        {
            if (this.DesignMode) {
                return;
            }

            // 解除処理
            this.Value = new DateTime(
                this.カレンダフォーム.SelectionDate.Year,
                this.カレンダフォーム.SelectionDate.Month,
                this.カレンダフォーム.SelectionDate.Day);
            カレンダフォーム.SelectedDateChanged -= new EventHandler(this.選択完了イベント);
            this.カレンダフォーム = null;
        }

        /// <summary>
        /// Exposes the day input's ExitByEnter; the designer chains the year inputs to month and
        /// month to day, so this is where focus goes after the last field.
        /// </summary>
        [Category("KeyMove")]
        [Description("Enterキーを押した際の移動先を指定します。")]
        public System.Windows.Forms.Control ExitByEnter
        {
            get
            {
                return this.integerInput日.ExitByEnter;
            }
            set
            {
                this.integerInput日.ExitByEnter = value;
            }
        }

        //////////////////////////////////////////////////////////////////////////////////
        // コントロールのメッセージ処理
        /// <summary>
        /// このユーザーコントロールで受け取ったメッセージを処理する
        /// </summary>
        protected override void WndProc(ref Message m) {
            // While an inner input has focus, copy and paste are forwarded to it and marked
            // handled. Paste is forwarded only when the clipboard text parses as an int: "12" is
            // pasted, "1/2" is swallowed. Messages arriving with no inner input focused go to
            // base.WndProc.
            bool 処理済 = false;
            switch (m.Msg) {
            case WM_PASTE:
                // アクティブなコントロールへ貼り付けメッセージを送る
                if (this.ItemFocusd) {
                    // テキストの場合はverify
                    if (Clipboard.ContainsText()) {
                        int test;
                        string str = Clipboard.GetText();
                        if (int.TryParse(str, out test)) {
                            if (this.integerInput和暦.Focused) {
                                User32DLL.SendMessage(this.integerInput和暦.Handle,
                                    WM_PASTE, 0, IntPtr.Zero);
                            } else if (this.integerInput西暦.Focused) {
                                User32DLL.SendMessage(this.integerInput西暦.Handle,
                                    WM_PASTE, 0, IntPtr.Zero);
                            } else if (this.integerInput月.Focused) {
                                User32DLL.SendMessage(this.integerInput月.Handle,
                                    WM_PASTE, 0, IntPtr.Zero);
                            } else if (this.integerInput日.Focused) {
                                User32DLL.SendMessage(this.integerInput日.Handle,
                                    WM_PASTE, 0, IntPtr.Zero);
                            }
                        }
                    }
                    処理済 = true;
                }
                break;
            case WM_COPY:
                // アクティブなコントロールへコピーメッセージを送る
                if (this.ItemFocusd) {
                    if (this.integerInput和暦.Focused) {
                        User32DLL.SendMessage(this.integerInput和暦.Handle,
                            WM_COPY, 0, IntPtr.Zero);
                    } else if (this.integerInput西暦.Focused) {
                        User32DLL.SendMessage(this.integerInput西暦.Handle,
                            WM_COPY, 0, IntPtr.Zero);
                    } else if (this.integerInput月.Focused) {
                        User32DLL.SendMessage(this.integerInput月.Handle,
                            WM_COPY, 0, IntPtr.Zero);
                    } else if (this.integerInput日.Focused) {
                        User32DLL.SendMessage(this.integerInput日.Handle,
                            WM_COPY, 0, IntPtr.Zero);
                    }
                    処理済 = true;
                }
                break;
            }

            if (処理済)
            {
                m.Result = System.IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref m);
            }
        }


        /// <summary>
        /// 各種入力処理のフォーカスがフォーカスを持っているかどうかの検知用
        /// </summary>
        public bool ItemFocusd
        {
            // Only the four numeric inputs count; the era combo and the calendar button do not.
            get
            {
                return (this.integerInput和暦.Focused ||
                    this.integerInput西暦.Focused ||
                    this.integerInput月.Focused ||
                    this.integerInput日.Focused);
            }
        }



//////////////////////////////////////////////////////////////////////////////////
//
// 各入力コントロールの確定処理。
//
/// <summary>
/// フォーカスを持つ入力コントロールの値をカレンダへ反映し、補正後の値を表示する。
/// </summary>
        private void 値補正() {
            // Commits just the focused field: its value is written into the matching picker
            // property and read back, so the input shows whatever the picker holds afterwards. An
            // empty field leaves the picker unchanged.
            if (this.integerInput和暦.Focused) {
                if (this.DesignMode){
                    return;
                }

                和暦年 年;
                if (this.integerInput和暦.Value.HasValue) {
                    // Builds the era year from the combo's full era name, then shows the picker's
                    // resulting era year and era, which may differ from what was typed.
                    年 = new 和暦年(KsWarekiManager.Instance.ConvertName(this.cbx元号.SelectedItem.ToString(), false), this.integerInput和暦.Value.Value);
                    this._企業カレンダ.和Year = 年;
                    this.integerInput和暦.Value = this._企業カレンダ.和Year.Year;
                    this.cbx元号.SelectedItem = KsWarekiManager.Instance.ConvertName(this._企業カレンダ.和Year.元号, this.IsShort);
                }
                
            }
            else if (this.integerInput西暦.Focused)
            {
                if (this.integerInput西暦.Value.HasValue)
                {
                    this._企業カレンダ.Year = (int)this.integerInput西暦.Value;
                    this.integerInput西暦.Value = this._企業カレンダ.Year;
                }
            }
            else if (this.integerInput月.Focused)
            {
                if (this.integerInput月.Value.HasValue)
                {
                    this._企業カレンダ.Month = (int)this.integerInput月.Value;
                    this.integerInput月.Value = this._企業カレンダ.Month;
                }
            }
            else if (this.integerInput日.Focused)
            {
                if (this.integerInput日.Value.HasValue)
                {
                    this._企業カレンダ.Day = (int)this.integerInput日.Value;
                    this.integerInput日.Value = this._企業カレンダ.Day;
                }
            }
           
        }

        /// <summary>
        /// Leaveの場合の処理
        /// </summary>
        private void 西暦Leave(object sender, System.EventArgs e) {
            // Ignores the Leave event while 表示更新 is writing the inputs.
            if (this.値設定中) {
                return;
            }
            this.上限下限チェック更新();
        }

        /// <summary>
        /// []に関して、[範囲指定][指定された範囲での日付補正]
        /// をして、画面表示を行う
        /// </summary>
        private void 上限下限チェック更新() {
            // 上下限チェック
            DateTime dt;
            // Clamps only the year to MinDate.Year..MaxDate.Year: with MinDate 2000-04-01, 1990
            // becomes 2000. Month and day are left to the picker's ClampDate, which runs only once
            // all three fields are filled.
            if (this.integerInput西暦.Value.HasValue) {
                DateTime min = this.MinDate;
                if (min.Year > (int)this.integerInput西暦.Value) {
                    this.integerInput西暦.Value = MinDate.Year;
                } else if (this.integerInput西暦.Value > MaxDate.Year) {
                    this.integerInput西暦.Value = MaxDate.Year;
                }
            }
            if (this.日入力済()) {
                dt = this._企業カレンダ.ClampDate((int)this.integerInput西暦.Value, (int)this.integerInput月.Value, (int)this.integerInput日.Value); 
                this._企業カレンダ.Value = dt;
            }
        }

        /// <summary>
        /// 元号から日付を設定
        /// 元号選択で表示を更新するかしないか。
        /// </summary>
        private void 和暦Leave() {
            // The era year is raised to MinDate's era year only when the selected era is MinDate's
            // era, and lowered to MaxDate's era year only when it is MaxDate's era; a year in any
            // other era is not checked here.
            if (this.integerInput和暦.Value.HasValue) {
                和暦年 s年 = this._企業カレンダ.ToWareki(this.MinDate);
                if (s年.元号 == KsWarekiManager.Instance.ConvertName(this.cbx元号.SelectedItem.ToString(), false)) {
                    if (s年.Year > (int)this.integerInput和暦.Value) {
                        this.integerInput和暦.Value = s年.Year;
                    }
                }

                和暦年 l年 = this._企業カレンダ.ToWareki(this.MaxDate);
                if (l年.元号 == KsWarekiManager.Instance.ConvertName(this.cbx元号.SelectedItem.ToString(), false)) {
                    if (this.integerInput和暦.Value > l年.Year) {
                        this.integerInput和暦.Value = l年.Year;
                    }
                }
            }

            // Once complete, the era year is converted to Gregorian, clamped with month and day,
            // and stored; the era and era year are then recomputed from the picker's year, so the
            // combo can move to another era when the year falls in it.
            if (this.日入力済()) {
                和暦年 年 = new 和暦年(KsWarekiManager.Instance.ConvertName(this.cbx元号.SelectedItem.ToString(), false), (Int32)this.integerInput和暦.Value);
                int num = this._企業カレンダ.ToGregorianYear(年);
                DateTime dt = this._企業カレンダ.ClampDate(num, (Int32)this.integerInput月.Value, (Int32)this.integerInput日.Value);
                this._企業カレンダ.Value = dt;

                //表示の更新
                年 = this._企業カレンダ.ToWarekiYear(this._企業カレンダ.Year);
                this.integerInput和暦.Value = 年.Year;
                this.cbx元号.SelectedItem = KsWarekiManager.Instance.ConvertName(年.元号, this.IsShort);
            }
        }

        /// <summary>
        /// Event wrapper for the Japanese-calendar commit, ignored while 表示更新 is writing the
        /// inputs.
        /// </summary>
        private void 和暦Leave(object sender, System.EventArgs e) {
            if (this.値設定中) {
                return;
            }

            this.和暦Leave();
        }

        /// <summary>
        /// Leave handler for the month and day inputs; they commit through whichever path the
        /// current mode uses.
        /// </summary>
        private void commonLeave(object sender, EventArgs e) {
            更新回避処理();
        }

        /// <summary>
        /// 年月日のいずれかが未入力のままフォーカスを離れた場合、入力値をクリアする
        /// </summary>
        private void 全体Leave(object sender, EventArgs e) {
            // Leaving the whole control with any required field empty clears all four inputs, so a
            // half-entered date is not kept; the picker's date stays as it was.
            if (!this.日入力済()) {
                this.integerInput和暦.Value = null;
                this.integerInput西暦.Value = null;
                this.integerInput月.Value = null;
                this.integerInput日.Value = null;
            }
        }


        /// <summary>
        /// Attached only to the day input, so Enter there commits the date.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                更新回避処理();
            }
        }
        
        /// <summary>
        /// 日付モードに応じて範囲チェックと日付の確定を行う
        /// </summary>
        private void 更新回避処理() {
            // Dispatches the commit by mode: Gregorian uses the year-range check, Japanese
            // calendar uses the era-year check; nothing happens while 表示更新 is running.
            if (this.値設定中) {
                return;
            }
            if (this.日付モード == 日付入力タイプ.西暦) {
                上限下限チェック更新(); 
            } else {
                和暦Leave();
            }
        }

        /// <summary>
        /// Complete means the current mode's year field plus month and day all have values; the
        /// other mode's hidden year field is ignored.
        /// </summary>
        private bool 日入力済()
        {
            if (this.日付モード == 日付入力タイプ.和暦 && !this.integerInput和暦.Value.HasValue)
            {
                return false;
            }
            if (this.日付モード == 日付入力タイプ.西暦 && !this.integerInput西暦.Value.HasValue)
            {
                return false;
            }
            if (!this.integerInput月.Value.HasValue)
            {
                return false;
            }
            return this.integerInput日.Value.HasValue;
        }

        
        /// <summary>
        /// 元号選択のセットする
        /// DateTimeSelectorでは、和暦指定の際のみこのコンボボックスがある
        /// </summary>
        private void SetComboBox() {
            // Rebuilds the era list for the current range and name form, keeping the previous
            // index if it is still valid and otherwise picking the last item: an old index of 3
            // with two items gives 1, and the initial -1 also gives the last item.
            try {
                int current = this.cbx元号.SelectedIndex;

                this.cbx元号.BeginUpdate();
                this.cbx元号.Items.Clear();
                foreach (String 文字列 in KsWarekiManager.Instance.GetNameList(this.MinDate, this.MaxDate, IsShort)) {
                    this.cbx元号.Items.Add(文字列);
                }

                //初期値の処理
                if (0 > current || current >= this.cbx元号.Items.Count) {
                    current = this.cbx元号.Items.Count - 1;
                }
                // Changing the index raises SelectedIndexChanged, so 元号Changed may re-clamp the
                // era year here.
                this.cbx元号.SelectedIndex = current;
            } finally {
                // Runs in finally so the combo always resumes drawing, even if filling it throws.
                this.cbx元号.EndUpdate();
            }
        }
    }
}
