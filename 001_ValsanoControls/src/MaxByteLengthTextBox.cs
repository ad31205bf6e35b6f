/*
 * A MovEdit text box that limits input by its Shift_JIS byte count rather than its character
 * count, so a double-byte character uses two bytes of the limit. WndProc sends typed characters to
 * OnChar, which rejects any character that would push the text past MaxByteLength. It sends pastes
 * to OnPaste, which cuts the clipboard text down to the bytes still free. A MaxByteLength of 0 or
 * less turns all of these checks off.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Valsano.Win32;

namespace Valsano.Controls
{
	/// <summary>
	/// 文字数指定機能拡張付テキストボックスです。
	/// （半角、全角を指定した文字数に対応しているコントロールです。）
	/// </summary>
	public class MaxByteLengthTextBox : Valsano.Controls.MovEdit
	{
		/// <summary>
		/// The default of 0 leaves byte counting off.
		/// </summary>
		const int entDataMaxByteLengthDefault = 0;
		private int entDataMaxByteLength=0; /* 入力可能な文字列の最大バイト数です。*/

		public MaxByteLengthTextBox()
		{
            InitializeComponent();

			MaxByteLength = entDataMaxByteLengthDefault;
		}

        public MaxByteLengthTextBox(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();

            MaxByteLength = entDataMaxByteLengthDefault;
        }

		/// <summary>
		/// 入力可能な文字列の最大バイト数を 取得／設定 します。
		/// </summary>
		[
		    System.ComponentModel.Description("エディット コントロールに入力できる最大文字バイト数を指定します。"),
		    System.ComponentModel.DefaultValue(entDataMaxByteLengthDefault),
		    System.ComponentModel.Category("動作")
		]
		public virtual int MaxByteLength
		{
			get
			{
				return entDataMaxByteLength;
			}
			set
			{
				if (entDataMaxByteLength != value)
				{
					entDataMaxByteLength = value;
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		//  イベント

        protected override void WndProc(ref Message m)
        {
            // With no byte limit, every message goes straight to the base class.
            if (this.MaxByteLength > 0)
            {
                switch (m.Msg)
                {
                    case Win32Api.WM_CHAR:  //文字列入力ハンドラ
                    {
                        KeyPressEventArgs e = new KeyPressEventArgs((char)m.WParam.ToInt32());
                        this.OnChar(e);
                        // Returning without calling base.WndProc drops the character, so it never
                        // reaches the text.
                        if (e.Handled) return;
                        break;
                    }
                    case Win32Api.WM_PASTE: //貼り付けハンドラ
                    {
                        // Pastes are intercepted only when MaxLength times 2 exceeds
                        // MaxByteLength. Otherwise the default paste runs and only MaxLength
                        // limits it.
                        if (this.MaxLength * 2 > MaxByteLength)
                        {
                            this.OnPaste(new EventArgs());
                            return;
                        }
                        break;
                    }
                }
            }

            base.WndProc(ref m);
        }

		/// <summary>
		/// 文字入力イベント
		/// </summary>
		/// <remarks>
		/// 入力文字列のバイト数をチェックし、指定バイト数より大きくなる場合は文字列を破棄します。
		/// </remarks>
		protected virtual void OnChar( KeyPressEventArgs e )
		{
			// Encoding.Default で東芝ノートパソコンで動かない
			System.Text.Encoding entEncoding = System.Text.Encoding.GetEncoding("Shift_JIS");

			// Backspace and other control characters always pass, so the user can still delete
			// text when at the limit.
			if (char.IsControl(e.KeyChar)) return; // コントロール文字ならばチェック不要

			int entTextByteLength = entEncoding.GetByteCount(this.Text); 
			int entKeyCharLength = entEncoding.GetByteCount(e.KeyChar.ToString());
			int entSelBytedLength = entEncoding.GetByteCount(this.SelectedText); //選択部文字列のバイト数

            // The selected bytes are subtracted because a typed character replaces the selection.
            // For example, with a limit of 10, 8 bytes of text and nothing selected, a double-byte
            // character makes 10 and is accepted; the next one would make 12 and is rejected.
            if ((entTextByteLength + entKeyCharLength - entSelBytedLength) > MaxByteLength)
            {
                e.Handled = true;
            }
        }

		/// <summary>
		/// クリップボードの内容貼り付けイベント
		/// 指定バイト数より大きくなる文字列は破棄されます。
		/// </summary>
		/// <remarks>
		/// 現在のテキストボックスにクリップ ボードの内容を貼り付けます。
		/// 入力文字列のバイト数をチェックし、指定バイト数より大きくなる場合はオーバーする文字列を破棄して切り捨てます。
		/// 
		/// ■動作チェック■
		/// 正常動作する事。クリップボードが文字列以外の場合は無効になる事。
		/// </remarks>
		protected virtual void OnPaste( EventArgs e )
		{
			// クリップボードの内容を取得して textStr に格納
			System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
                        object textObj = data.GetData(System.Windows.Forms.DataFormats.Text);//テキストのデータ
			if( textObj == null )
				return;

            System.Text.Encoding entEncoding = System.Text.Encoding.GetEncoding("Shift_JIS");
            string entTextStr = textObj.ToString();

            int entCurTextByteLength = entEncoding.GetByteCount( this.Text );          /* 現在の文字列バイト数 */
            int entPStateByteLength = entEncoding.GetByteCount( entTextStr );          /* 貼り付ける文字列バイト数 */
            int entSelBytedLength = entEncoding.GetByteCount( this.SelectedText );     /* 選択部文字列バイト数 */

            // For example, with a limit of 10 and 6 bytes of text of which 2 are selected, 10 - (6
            // - 2) = 6 bytes are free. A 4-byte clipboard string goes in whole, while an 8-byte
            // one is cut to 6. If IsLeadChar reports the last character of the cut as a lead byte,
            // the cut is redone one byte shorter.
            int entFreeByteLength = MaxByteLength - ( entCurTextByteLength - entSelBytedLength );  /* 文字入力可能なバイト数 */
            if( entFreeByteLength <= 0 ){
                /* 文字は入力できない */
                return;
            } else if( entFreeByteLength >= entPStateByteLength ) {
                /* そのまままるごと入力できる */
                this.SelectedText = entTextStr;
                return;
            }
            /* entTextStr より entFreeByteLength バイト分の文字列を切り出す */
            string entCutTextStr = Valsano.Utils.StringUtility.LeftB(entTextStr, entFreeByteLength);

            /*
             * LeftB にて MID$ 機能を使っているため entCutTextStr が
             * 2バイト文字の前半になっている可能性がある。
             */
            if (Valsano.Utils.StringUtility.IsLeadChar((byte)entCutTextStr[entCutTextStr.Length - 1]))
            {
                /*
                 * entTextStr より entFreeByteLength - 1 バイト分の文字列を切り出す
                 */
                entCutTextStr = Valsano.Utils.StringUtility.LeftB(entTextStr, entFreeByteLength - 1);
            }

            /* 文字列を貼り付けて表示 */
            this.SelectedText = entCutTextStr;
        }
        #region /windows フォームデザイナで生成されたコード /

        //フォームデザイナで指定する
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
