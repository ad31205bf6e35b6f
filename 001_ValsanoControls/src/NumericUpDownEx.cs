/*
 * Extends NumericUpDown with rules for blank text, per-key input masking, optional syncing of
 * Value to typed text, and an option to ignore the mouse wheel. NumericUpDownExDouble builds on it
 * and exposes Value, Increment, Minimum and Maximum as doubles. Blank text is governed by
 * EmptyMode together with mValueInputed. Empty clears the text and the flag, the next ValueChanged
 * sets the flag again, and OnLostFocus restores the text from Value when blank text is not
 * allowed. NumericUpDownExDouble converts each double through ToDecimal, which caps values outside
 * decimal's range, and its Value setter also clamps to Minimum and Maximum before passing the
 * result to NumericUpDownEx.Value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Valsano.Utils;

namespace Valsano.Controls
{
    /// <summary>
    /// ｶｽﾀﾑNumericUpDownｺﾝﾄﾛｰﾙ
    /// </summary>
    public class NumericUpDownEx : NumericUpDown
    {
        #region データ定義

        /// <summary>
        /// 空白時の扱い
        /// </summary>
        protected EmptyMode emptyMode;

        /// <summary>
        /// 使用キーマスクタイプ
        /// </summary>
        protected KeyMaskType fKeyMaskType;

        /// <summary>
        /// テキスト変更時に、ﾌﾟﾛﾊﾟﾃｨの値を変更するかどうか
        /// </summary>
        protected bool fTextChangeToValueChange;

        private IContainer components;

        /// <summary>
        /// 値が入力されたかどうか
        /// </summary>
        private bool mValueInputed = true;

        private bool fIsMouseWheelValueChange = true;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumericUpDownEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumericUpDownEx(IContainer container)
        {
            // The control is added to the given container before its own components are created.
            container.Add(this);

            InitializeComponent();
        }

        #endregion

        protected override void OnLostFocus(EventArgs e)
        {
            // When blank text is not allowed, leaving the control with blank text writes Value
            // back as text before the base handler runs.
            if (!isAllowEmpty() && this.Text.Trim() == "")
            {
                ValueToText();
            }
            base.OnLostFocus(e);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            // Any value change, whether from typing, spinning or code, marks the value as entered,
            // which ends an AllowEmptyFirst blank.
            mValueInputed = true;
        }

        protected void ValueToText()
        {
            this.Text = Value.ToString();
        }

        /// <summary>
        /// EmptyMode設定から空白許可を判断
        /// </summary>
        private bool isAllowEmpty()
        {
            // With AllowEmptyFirst, blank text survives focus loss after Empty, while the flag is
            // false, but is refilled once a value change sets the flag to true. Any mode other
            // than the two named here disallows blank text.
            return (emptyMode == EmptyMode.AllowEmptyAlways
                || (emptyMode == EmptyMode.AllowEmptyFirst && !mValueInputed));
        }


        /// <summary>
        /// 値
        /// </summary>
        [DefaultValue(0)]
        public new decimal Value
        {
            get { return base.Value; }
            set
            {
                // Rewriting the text when it is blank makes the assigned value show even if the
                // base setter left the box empty.
                base.Value = value;
                if (IsEmpty)
                    ValueToText();
            }
        }

        /// <summary>
        /// 空欄がどうかを求める
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(this.Text.Trim()); }
        }

        /// <summary>
        /// テキストを空にする
        /// </summary>
        public void Empty()
        {
            // The flag is cleared after the text is set, so it ends false whatever the text change
            // sets off.
            this.Text = "";
            mValueInputed = false;
        }


        /// <summary>
        /// 値が入力されていない時の動作を設定
        /// </summary>
        [Description("空白状態の扱いを設定します")]
        [Category("動作")]
        public virtual EmptyMode EmptyMode
        {
            get { return emptyMode; }
            set { emptyMode = value; }
        }


        /// <summary>
        /// キーマスク設定
        /// </summary>
        [Description("キーを押した際のマスクを指定します。")]
        [Category("動作")]
        public virtual KeyMaskType InputKeyMask
        {
            get { return fKeyMaskType; }
            set { fKeyMaskType = value; }
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            //キーマスクを設定した時の入力処理
            if (!KeyMask.CheckKeyMask(e.KeyChar, fKeyMaskType))
            {
                // The base runs first; a character that KeyMask.CheckKeyMask rejects for the
                // current mask is then marked handled, so it is not entered.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Textの値を入力するのと同時にオブジェクトのValueを変更するように設定
        /// 文字で数値指定をするときは便利
        /// </summary>
        [Category("動作")]
        [Description("Textの変更でValueChangedを発生させるかどうかを設定します")]
        public bool TextChangeToValueChange
        {
            get { return fTextChangeToValueChange; }
            set { fTextChangeToValueChange = value; }
        }

        /// <summary>
        /// テキストボックスのテキストが変わるとき
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected override void OnTextBoxTextChanged(object source, System.EventArgs e)
        {
            base.OnTextBoxTextChanged(source, e);

            if (TextChangeToValueChange)
            {
                // UpdateEditText parses the typed text into Value on every change instead of
                // waiting for the control to validate it.
                UpdateEditText();
            }
        }

        /// <summary>
        /// マウスホイールで増減させるかどうかを取得・設定
        /// </summary>
        [DefaultValue(true)]
        [Description("マウスホイールで増減させるかどうかを設定します")]
        [Category("動作")]
        public virtual bool IsMouseWheelValueChange
        {
            get { return fIsMouseWheelValueChange; }
            set { fIsMouseWheelValueChange = value; }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // When the option is off the base call is skipped, so the wheel neither steps the
            // value nor raises the MouseWheel event.
            if (IsMouseWheelValueChange)
            {
                base.OnMouseWheel(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Each class in this file keeps its own components container and disposes it before
            // calling the base.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }


    /// <summary>
    /// 数値項目専用NumericUpDownEx
    /// </summary>
    public class NumericUpDownExDouble : NumericUpDownEx
    {
        private IContainer components;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumericUpDownExDouble()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumericUpDownExDouble(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// These assignments go through this class's double properties: a 0.1 step, one decimal
        /// place shown, right-aligned text and the mkRealPlus key mask.
        /// </summary>
        private void InitializeComponent()
        {
            Increment = 0.1;                        //単位
            DecimalPlaces = 1;                      //小数点以下の表示桁数
            this.TextAlign = HorizontalAlignment.Right;
            InputKeyMask = KeyMaskType.mkRealPlus;  //実数

            this.InitializeProperty();
        }

        private void InitializeProperty()
        {
            components = new Container();
        }

        /// <summary>
        /// decimal→Doubleへ変換
        /// </summary>
        private double ToDouble(decimal value)
        {
            return System.Convert.ToDouble(value);
        }

        /// <summary>
        /// double→decimalへ変換
        /// </summary>
        private decimal ToDecimal(double value)
        {
            // Values outside decimal's range are capped here rather than passed to
            // Convert.ToDecimal, which throws OverflowException for them; double.MaxValue becomes
            // decimal.MaxValue.
            if (value > (double)decimal.MaxValue)
            {
                return decimal.MaxValue;
            }
            else if (value < (double)decimal.MinValue)
            {
                return decimal.MinValue;
            }

            return System.Convert.ToDecimal(value);
        }



        /// <summary>
        /// 値
        /// </summary>
        [DefaultValue(0)]
        public new double Value
        {
            get { return ToDouble(base.Value); }
            set
            {
                // NumericUpDown rejects a Value outside Minimum and Maximum with an exception, so
                // the value is clamped first: with Minimum 0.1, assigning 0 stores 0.1.
                decimal decValue = ToDecimal(value);
                //ﾌﾟﾛﾊﾟﾃｨ追加
                if (decValue > base.Maximum)
                    decValue = base.Maximum;
                else if (decValue < base.Minimum)
                    decValue = base.Minimum;

                // base.Value here is NumericUpDownEx.Value, which also refills blank text after
                // the assignment.
                base.Value = decValue;
            }
        }

        /// <summary>
        /// 増減値
        /// </summary>
        [DefaultValue(0.1)]
        public new double Increment
        {
            get { return ToDouble(base.Increment); }
            set { base.Increment = ToDecimal(value); }
        }

        /// <summary>
        /// 最大値
        /// </summary>
        [DefaultValue(100)]
        public new double Maximum
        {
            get { return ToDouble(base.Maximum); }
            // Maximum goes through ToDecimal, so assigning double.MaxValue, the cell's default
            // MaxValue, stores decimal.MaxValue.
            set { base.Maximum = ToDecimal(value); }
        }

        /// <summary>
        /// 最小値
        /// </summary>
        [DefaultValue(0)]
        public new double Minimum
        {
            get { return ToDouble(base.Minimum); }
            set { base.Minimum = ToDecimal(value); }
        }

        /// <summary>
        /// 最大値
        /// </summary>
        [Browsable(false)]
        public double MaxValue
        {
            // MaxValue and MinValue are aliases hidden from the property browser;
            // DataGridViewDoubleInputCell sets the editor's limits through them.
            get { return Maximum; }
            set { Maximum = value; }
        }

        /// <summary>
        /// 最小値
        /// </summary>
        [Browsable(false)]
        public double MinValue
        {
            get { return Minimum; }
            set { Minimum = value; }
        }

        /// <summary>
        /// キーマスクのデフォルト
        /// </summary>
        [DefaultValue(KeyMaskType.mkRealPlus)]
        public override KeyMaskType InputKeyMask
        {
            // The override only adds the mkRealPlus default for the designer; the value is still
            // stored in the base field.
            get
            {
                return base.InputKeyMask;
            }
            set
            {
                base.InputKeyMask = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
