/*
 * Integer edit control layered on MovEdit that keeps an int Value, and its text, within Minimum
 * and Maximum. Typed text is parsed and clamped into Value, and the text is rewritten from Value.
 * This happens on focus loss, on Return, whenever Text is assigned or Value is read, and on each
 * text change when TextChangeToValueChange is set. Up and Down keys step by one. Between BeginInit
 * and EndInit the range check in the Value setter is skipped; EndInit then clamps the stored value
 * and redisplays it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Valsano.Controls
{
	/// <summary>
	/// ISupportInitializeの実装をデフォルトとしてインスタンスに与えます。
	/// </summary>
	public class IntMovEdit : MovEdit, ISupportInitialize
	{
		private bool initializing;

		/// <summary>
		/// Committed integer value; the displayed text may lag behind it until the text is parsed.
		/// </summary>
		private int setValue;
		public IntMovEdit():this(null)
		{
		}
			
		// コンストラクタ
		public IntMovEdit(System.ComponentModel.IContainer container) : base(container)
		{
			Text = "0";
			InputKeyMask = KeyMaskType.mkInteger;
			this.TextAlign = HorizontalAlignment.Right;
		}

		#region ISupportInitializeの実装
		// 初期化の開始
		public void BeginInit()
		{
			this.initializing = true;
		}

		// 初期化の終了
		public void EndInit()
		{
			this.initializing = false;

			// Values assigned during initialization are clamped here, once the final Minimum and
			// Maximum are known.
			this.Value = MaxMinLimit(setValue);
			string newText = ValueToText(setValue);
			if( newText != this.Text )
			{
				this.Text	= ValueToText(setValue);
			}
		}
		#endregion

		private int maxValue = int.MaxValue;
		private int minValue = int.MinValue;
		public int Maximum
		{
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value;
				// Minimum is pulled down to a new smaller Maximum, and the current value is
				// clamped. For example, with Maximum set to 10 while the value is 15, Value
				// becomes 10 and ValueChanged fires.
				if (minValue > maxValue) minValue = maxValue;
				Value = MaxMinLimit(setValue);
			}
		}
		public int Minimum
		{
			get
			{
				return minValue;
			}
			set
			{
				minValue = value;
				if (minValue > maxValue) maxValue = value;
				Value = MaxMinLimit(setValue);
			}
		}

		/// <summary>
		/// この制御の数値を取得または設定します。
		/// </summary>
		public int Value
		{
			get
			{
				// Pending typed text is committed first, so the getter returns what the user sees.
				ValidateEditText();
				return setValue;
			}
			set
			{
				if (value != setValue)
				{
					if (initializing == false)
					{
						// Outside initialization, assigning a value outside the range throws
						// instead of clamping.
						if (value < minValue || value > maxValue)
						{
							throw new System.ArgumentOutOfRangeException("Value が範囲外です。" );
						}
					}
					
					setValue = value;

					string newText = ValueToText(setValue);
					if( newText != this.Text )
					{
						this.Text	= ValueToText(setValue);
					}

					OnValueChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// inputBox に書き込まれた値を確定値として扱います。
		/// </summary>
		protected void ValidateEditText()
		{
			ParseEditText();
			UpdateEditText();
		}

		protected void ParseEditText()
		{
			try
			{
                if (!string.IsNullOrEmpty(Text))
                {
                    // 「-」のみの入力中は変換しない
                    if (Text.Length != 1 || Text != "-")
                    {
                        // Parsed text is clamped rather than rejected. For example, "150" with
                        // Maximum 100 sets Value to 100, and the setter rewrites the text to
                        // "100".
                        Value = MaxMinLimit(System.Int32.Parse(Text));
                    }
                }
			}
			catch
			{
				// クラッシュ解消
				// 数値と判断されない文字列をそのまま放置。UpdateEditText メソッドで書き換える。
			}
		}

		/// <summary>
		/// Maximum,Minimumを超えないように修正
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		private int MaxMinLimit(int v)
		{
			if (v < minValue) v = minValue;
			if (v > maxValue) v = maxValue;
			return v;
		}


		/// <summary>
		/// 入力値を確認し、表示を整えます。
		/// </summary>
		protected void UpdateEditText()
		{
			if( !this.initializing )
			{
				// ユーザー入力値を確認する
				ParseEditText();

				// 入力値を再表示する（表示を整える）
				string newText = ValueToText(setValue);
				if( newText != this.Text )
				{
					this.Text	= ValueToText(setValue);
				}
			}
		}

		private string ValueToText(int value)
		{
			return value.ToString();
		}

        /// <summary>
        /// down ボタンをクリックした帳の挙動を定義します。
        /// </summary>
		public void DownButton()
		{
			// 区切り文字を取り除く等
			ParseEditText();
			int newValue = setValue;
			try
			{
				// 増加量を一時的な値に反映
				newValue -= 1;
                // Stepping down below Minimum stops at Minimum.
                if (newValue < minValue)
                {
                    newValue = minValue;
                }
			}
			catch(System.OverflowException)
			{
				newValue = minValue;
			}

			// 数値の反映
			this.Value = newValue;
		}

        /// <summary>
        /// up ボタンをクリックした帳の挙動を定義します。
        /// </summary>
		public void UpButton()
		{
			// 区切り文字を取り除く等
			ParseEditText();
			int newValue = setValue;
			try
			{
				// 増加量を一時的な値に反映
                newValue += 1;
                if (newValue > maxValue)
                {
                    newValue = maxValue;
                }
			}
			catch(System.OverflowException)
			{
				newValue = maxValue;
			}

			// 数値の反映
			this.Value = newValue;
		}
		
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			UpdateEditText();
		}


		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			return;
		}

		public event System.EventHandler ValueChanged;

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Arrow keys step the value only when ExitByUp or ExitByDown is null; otherwise they
			// pass through to the base handler.
			if( e.KeyData == Keys.Up  && ExitByUp == null  )
			{
				UpButton();
				e.Handled = true;
			}
			else if( e.KeyData == Keys.Down && ExitByDown == null )
			{
				DownButton();
				e.Handled = true;
			}
			if(e.KeyCode == Keys.Return)
			{
				ValidateEditText();
			}
			base.OnKeyDown( e );
		}

		protected bool fTextChangeToValueChange = false;

        [System.ComponentModel.Category("動作")]
        [System.ComponentModel.Description("Textの変更でValueChangedを発生させるかどうかを設定します")]
		public bool TextChangeToValueChange
		{
			get
			{
				return fTextChangeToValueChange;
			}
			set
			{
				fTextChangeToValueChange = value;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);

			// When enabled, every keystroke parses the text, so ValueChanged can fire while the
			// user types.
			if (this.TextChangeToValueChange == true)
			{
				UpdateEditText();
			}
		}

		//object ValueChanged change notification
		protected virtual void OnValueChanged( EventArgs e )
		{
			if (ValueChanged != null) ValueChanged(this, e);
		}
		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
				// Every text assignment is committed at once, so Value follows Text.
				ValidateEditText();
			}
		}
	}

}
