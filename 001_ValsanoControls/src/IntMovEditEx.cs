/*
 * Integer edit box on top of MovEdit that keeps a nullable value and its text in step. Each Text
 * assignment re-parses into Value, clamped to Minimum and Maximum. Each Value change rewrites the
 * text and raises ValueChanged. Up and Down step the value when no exit target is set for them. In
 * blank mode empty text means null, and BeginInit and EndInit defer the range check.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Valsano.Drawing;

namespace Valsano.Controls {
    public class IntMovEditEx : MovEdit, ISupportInitialize {
        /// <summary>
        /// While true, the Value setter skips its range check and UpdateEditText does nothing.
        /// </summary>
        private bool _Initializing;
        private EventHandler ValueChangedEvent;
        private bool _空白モード;
        public IntMovEditEx() : this(null) {
        }
        public IntMovEditEx(IContainer container) : base(container) {
            空白モード = _空白モード;
            this.InputKeyMask = KeyMaskType.mkInteger;
            this.TextAlign = HorizontalAlignment.Right;
        }
        public void BeginInit() {
            this._Initializing = true;
        }
        /// <summary>
        /// Clamps whatever value was set during initialization and rewrites the text to match.
        /// </summary>
        public void EndInit() {
            this._Initializing = false;
            this.Value = this.constrainValue(this._Value);
            string text = getDecimalString(this._Value);
            if (text != this.Text) {
                this.Text = getDecimalString(this._Value);
            }
        }
        private int _Maximum = 2147483647;
        public int Maximum {
            get {
                return this._Maximum;
            }
            set {
                // Keeps Minimum at or below Maximum, then clamps the value: with Value 50, setting
                // Maximum to 10 sets Value to 10 and raises ValueChanged.
                this._Maximum = value;
                if (this._Minimum > this._Maximum) {
                    this._Minimum = this._Maximum;
                }
                this.Value = constrainValue(this._Value);
            }
        }
        private int _Minimum = -2147483648;
        public int Minimum {
            get {
                return this._Minimum;
            }
            set {
                this._Minimum = value;
                if (this._Minimum > this._Maximum) {
                    this._Maximum = value;
                }
                this.Value = constrainValue(this._Value);
            }
        }

        public int? Value {
            get {
                // Parses the current text first, so typed text not yet committed is reflected.
                ValidateEditText();
                return this._Value;
            }
            set {
                if (value != this._Value) {
                    // A null value compares false with both bounds, so null always passes this
                    // check.
                    if (!this._Initializing && ((value < this._Minimum) || (value > this._Maximum))) {
                        throw new ArgumentOutOfRangeException("Value が範囲外です。");
                    }
                    this._Value = value;
                    // Setting Text re-enters parsing, but the parsed value equals the one just
                    // stored, so the setter returns without recursing.
                    string text = getDecimalString(this._Value);
                    if (text != this.Text) {
                        this.Text = getDecimalString(this._Value);
                    }
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        protected void ValidateEditText() {
            ParseEditText();
            UpdateEditText();
        }

        /// <summary>
        /// A lone minus sign is left alone so a negative number can be typed. Empty text becomes
        /// null only in blank mode and otherwise leaves the value unchanged. Text that int.Parse
        /// rejects, such as 12a or a number beyond the int range, is ignored.
        /// </summary>
        protected void ParseEditText() {
            try {
                if (空白モード) {
                    if (Text != "-") {
                        if (Text == "") {
                            Value = null;
                        } else {
                            Value = constrainValue(int.Parse(Text));
                        }
                    }
                } else if (!string.IsNullOrEmpty(Text)) {
                    if (!(Text.Length == 1 && Text == "-")) {
                        Value = constrainValue(int.Parse(Text));
                    }
                }
            } catch {
            }
        }

        private int? constrainValue(int? v) {
            // Null passes through; with bounds 0 and 100, 150 becomes 100 and -5 becomes 0.
            if (v < this.Minimum) {
                v = this.Minimum;
            }
            if (v > this.Maximum) {
                v = this.Maximum;
            }
            return v;
        }

        /// <summary>
        /// Rewrites the text in canonical form, e.g. 007 becomes 7.
        /// </summary>
        protected void UpdateEditText() {
            if (!this._Initializing) {
                ParseEditText();
                string text = getDecimalString(this._Value);
                if (text != this.Text) {
                    Text = getDecimalString(this._Value);
                }
            }
        }

        /// <summary>
        /// A null value yields an empty string.
        /// </summary>
        private string getDecimalString(int? v) {
            return v.ToString();
        }

        private int? _Value = 0;
        public void DownButton() {
            // Parses first so the step starts from the typed text. A null value stays null, and
            // with Minimum 0 a value of 0 stays 0.
            ParseEditText();
            int? n = this._Value;
            try {
                n = n - 1;
                if (n < this._Minimum) {
                    n = this._Minimum;
                }
            } catch (OverflowException) {
                n = this._Minimum;
            }
            Value = n;
        }

        public void UpButton() {
            ParseEditText();
            int? n = this._Value;
            try {
                n = n + 1;
                if (n > this._Maximum) {
                    n = this._Maximum;
                }
            } catch (OverflowException) {
                n = this._Maximum;
            }
            Value = n;
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            UpdateEditText();
        }
        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
        }
        public event EventHandler ValueChanged {
            add {
                this.ValueChangedEvent += value;
            }
            remove {
                this.ValueChangedEvent -= value;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            // The arrow keys step the value only when no exit target is set; otherwise MovEdit
            // moves focus. Enter commits the text before the base handler may move focus.
            if ((e.KeyData == Keys.Up) && (this.ExitByUp == null)) {
                this.UpButton();
                e.Handled = true;
            } else if ((e.KeyData == Keys.Down) && (this.ExitByDown == null)) {
                this.DownButton();
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Enter) {
                ValidateEditText();
            }

            base.OnKeyDown(e);
        }
        protected override void OnTextChanged(System.EventArgs e) {
            base.OnTextChanged(e);
        }
        protected virtual void OnValueChanged(EventArgs e) {
            if (ValueChangedEvent != null) {
                ValueChangedEvent(this, e);
            }
        }

        public override string Text {
            get {
                return base.Text; ;
            }
            set {
                // Every assignment, including the one from the Value setter, re-parses the text.
                base.Text = value;
                // 有効データ判別
                ValidateEditText();
            }
        }

        public bool 空白モード {
            get {
                return _空白モード;
            }
            set {
                _空白モード = value;
            }
        }
    }
}
