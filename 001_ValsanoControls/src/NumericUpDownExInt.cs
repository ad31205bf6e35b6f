/*
 * Presents the decimal numeric spinner as an integer control. Value, Increment, Maximum and
 * Minimum hide the base decimal properties with int ones that convert on each access: they round
 * on read and widen on write. Code that holds a NumericUpDownEx reference still sees the decimal
 * members. The Value setter clamps to the base range before storing, and construction right-aligns
 * the text and sets the key mask to mkNumeric.
 */
using System;
using System.ComponentModel;

namespace Valsano.Controls
{
    /// <summary>
    /// 整数値用のNumericUpDownEx.
    /// 詳細はNumericUpDownExに準拠する.
    /// 
    /// 本来は0未満の値を与えられるものの, intが与えられた場合は0以上を推奨しているが, ユーザーが0以上にすることを保障することを責務とします.
    /// </summary>
    public class NumericUpDownExInt : NumericUpDownEx
    {
        private IContainer components = null;

        /// <summary>
        /// intableにするため, バインド対象のプロパティから外す.
        /// 別適用する際にはMinus = false, DecimalPlaces = 0とすること.
        /// </summary>
        [Browsable(false)]
        public int DecimalPlaces = 0;

        /// <summary>
        /// NumericUpDownEx(int)を生成する.
        /// 別適用する際にはMinus = false, DecimalPlaces = 0とすること.
        /// </summary>
        public NumericUpDownExInt()
        {
            InitState();
        }

        /// <summary>
        /// NumericUpDownEx(int)を生成する.
        /// 別適用する際にはMinus = false, DecimalPlaces = 0とすること.
        /// </summary>
        public NumericUpDownExInt(IContainer container)
        {
            // The container must not be null, because it is used without a check.
            container.Add(this);
            InitState();
        }

        private void InitState()
        {
            this.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;

            //基底クラスの動作を明示的に変換する.
            InputKeyMask = KeyMaskType.mkNumeric;

            InitializeComponent();
        }

        /// <summary>
        /// decimalからintへ変換する.
        /// </summary>
        /// <param name="d">変換対象のdecimal値</param>
        /// <returns>変換後のint値</returns>
        private int DecimalRound(decimal d)
        {
            // Math.Round rounds halves to even, so 2.5 reads as 2 and 3.5 as 4. decimal.ToInt32
            // throws OverflowException for values outside the int range.
            return decimal.ToInt32(Math.Round(d));
        }

        /// <summary>
        /// intからdecimalへ変換する.
        /// </summary>
        /// <param name="d">変換対象のint値</param>
        /// <returns>変換後のdecimal値</returns>
        private decimal DecimalConvert(int d)
        {
            return Convert.ToDecimal(d);
        }

        #region プロパティ

        /// <summary>
        /// 値を取得・設定する.
        /// </summary>
        [DefaultValue(0)]
        public int Value
        {
            get { return DecimalRound(base.Value); }
            set
            {
                decimal newValue = DecimalConvert(value);
                // Clamping happens before the base assignment, so out-of-range input never reaches
                // base.Value. For example, with Maximum 100, setting 150 stores 100, and with
                // Minimum 0, setting -5 stores 0.
                if (newValue > base.Maximum)
                {
                    newValue = base.Maximum;

                }
                else if (newValue < base.Minimum)
                {
                    newValue = base.Minimum;
                }

                base.Value = newValue;
            }
        }

        /// <summary>
        /// 増減値を取得設定する.
        /// </summary>
        [DefaultValue(1)]
        public int Increment
        {
            get { return DecimalRound(base.Increment); }
            // Writes are exact, since every int fits in a decimal. Reads round, so a fractional
            // Increment set through the base type reads back rounded.
            set { base.Increment = DecimalConvert(value); }
        }

        /// <summary>
        /// 最大値を取得設定する.
        /// </summary>
        [DefaultValue(100)]
        public int Maximum
        {
            get { return DecimalRound(base.Maximum); }
            set { base.Maximum = DecimalConvert(value); }
        }

        /// <summary>
        /// 最小値を取得設定する.
        /// </summary>
        [DefaultValue(0)]
        public int Minimum
        {
            get { return DecimalRound(base.Minimum); }
            set { base.Minimum = DecimalConvert(value); }
        }

        /// <summary>
        /// 最大値を取得設定する.
        /// </summary>
        [Browsable(false)]
        public int MaxValue
        {
            // Alias of Maximum hidden from the property grid; both names share one stored value.
            get { return Maximum; }
            set { Maximum = value; }
        }

        /// <summary>
        /// 最小値を取得設定する.
        /// </summary>
        [Browsable(false)]
        public int MinValue
        {
            get { return Minimum; }
            set { Minimum = value; }
        }

        /// <summary>
        /// 入力キーマスクを取得設定する. 既定値はmkNumeric.
        /// </summary>
        [DefaultValue(KeyMaskType.mkNumeric)]
        public override KeyMaskType InputKeyMask
        {
            // Passes straight through to the base. The DefaultValue(mkNumeric) attribute matches
            // the value InitState assigns, so the designer treats mkNumeric as unchanged.
            get { return base.InputKeyMask; }
            set { base.InputKeyMask = value; }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion コンポーネント デザイナで生成されたコード
    }
}
