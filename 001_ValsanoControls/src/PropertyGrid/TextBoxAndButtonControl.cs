/*
 * A composite editor made of a text box, a label that shows the first line of the same text, and a
 * button on the right that never takes focus. TextBoxReadOnly hides the text box so the label
 * shows in its place. The private handlers re-raise the inner controls' events as the public
 * events, passing the inner control as sender, and only when someone has subscribed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Valsano.Utils.Drawing;

namespace Valsano.Controls.PropertyGrid
{
	/// <summary>
	/// テキストボックスとボタンがくっついた形のコントロールを提供するクラスです
	/// </summary>
	public class TextBoxAndButtonControl : UserControl
	{
		/// <summary>
		/// ctor
		/// </summary>
		public TextBoxAndButtonControl()
		{
			InitializeComponent();
		}

		#region ValueChanged
		/// <summary>
		/// テキストボックスでキーが押された時のイベント<br/>
		/// ControlState.Editの度に呼ばれるので複数回KeyDownされうる
		/// </summary>
		public event KeyEventHandler OnTextBoxKeyDown;
		/// <summary>
		/// テキストボックスでキーが押され、文字が入力された時のイベント<br/>
		/// なお、ControlState.Editの度に呼ばれるので複数回KeyDownされうる
		/// </summary>
		public event KeyPressEventHandler OnTextBoxKeyPress;
		
		/// <summary>
		/// ボタンが押された時のイベント
		/// </summary>
		public event EventHandler OnButtonClick;


		/// <summary>
		/// ラベルがクリックされた時のイベント
		/// </summary>
		public event EventHandler OnLabelMouseDown;


		/// <summary>
		/// テキストボックスのテキストが変化した時のイベント
		/// </summary>
		public event EventHandler OnTextBoxTextChanged;

		void OnTextBoxKeyDownEvent( object sender , KeyEventArgs e )
		{
			if ( OnTextBoxKeyDown != null )
				OnTextBoxKeyDown( sender , e );
		}

		void OnTextBoxKeyPressEvent( object sender , KeyPressEventArgs e )
		{
			if ( OnTextBoxKeyPress != null )
				OnTextBoxKeyPress( sender , e );
		}

		void OnTextBoxTextChangedEvent( object sender , EventArgs e )
		{
			if ( OnTextBoxTextChanged != null )
				OnTextBoxTextChanged( sender , e );
		}

		void button_Click( object sender , EventArgs e )
		{
			if ( OnButtonClick != null )
				OnButtonClick( sender , e );
		}
		void label_MouseDown( object sender, MouseEventArgs e )
		{
			if ( OnLabelMouseDown != null )
				OnLabelMouseDown( sender , e );
		}
		#endregion

		/// <summary>
		/// テキストボックスのテキスト
		/// </summary>
		public string Text
		{
			get
			{
				return this.textBox.Text;
			}
			set
			{
				this.textBox.Text = value;
				string validText = value;
				// Splitting on "\r\n" before "\n" keeps a stray '\r' out of the label. For
				// "abc\r\ndef" the label shows "abc", while the text box keeps both lines.
				string[] separatedText = validText.Split( new string[] { "\r\n" , "\n" } , StringSplitOptions.None );
				if ( separatedText.Length > 0 )
					validText = separatedText[0];
				this.label.Text = validText;
			}
		}

		/// <summary>
		/// テキストを直接入力させるか否か
		/// </summary>
		public bool TextBoxReadOnly
		{
			get{return !this.textBox.Visible;}
			// The text box and the label both fill the client area, so hiding the text box leaves
			// the label visible.
			set{this.textBox.Visible = !value;}
		}

		/// <summary>
		/// ボタンを見せるか否か
		/// </summary>
		public bool ButtonVisible
		{
			get{return this.button.Visible;}
			set{this.button.Visible = value;}
		}

		/// <summary>
		/// テキストボックスのImeMode
		/// </summary>
		public ImeMode ImeMode
		{
			get{return textBox.ImeMode;}
			set{textBox.ImeMode = value;}
		}

		/// <summary>
		/// ボタン上に表示する画像
		/// </summary>
		public Image ButtonImage
		{
			get{return button.Image;}
			set
			{
				// Outside the designer, a Bitmap is passed through BitmapUtility.KsMakeTransparent
				// before it is put on the button.
				if ( !this.DesignMode && value is Bitmap )
				{
					BitmapUtility.KsMakeTransparent( (Bitmap)value );
				}
				button.Image = value;
			}
		}

		/// <summary>
		/// テキストボックスの操作履歴をクリアします
		/// </summary>
		public void TextBoxClearUndo()
		{
			this.textBox.ClearUndo();
		}

		/// <summary>
		/// テキストボックスのテキストを選択状態にします
		/// </summary>
		/// <param name="selectAll">
		/// True:テキスト全体を選択状態にする
		/// False:テキストの最後にキャレットを持っていく
		/// </param>
		public void TextBoxSetSelect( bool selectAll )
		{
			if ( selectAll )
			{
				textBox.SelectAll();
			}
			else
			{
				textBox.SelectionStart = textBox.Text.Length;
			}
		}

		// ラベルにフォーカスが当たらないため、普通のButtonでは
		// ButtonにFocusが当たって、漢字でShift+SpaceをしてもImeModeがOFFにならない
		// ため、フォーカスを獲得出来ないbuttonを自前で作った
		class NonSelectableButton : Button
		{
			public NonSelectableButton()
			{
				// Turning off Selectable stops a click from moving focus from the text box to the
				// button.
				this.SetStyle( ControlStyles.Selectable , false );
			}
		};

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components = null;
		private TextBox textBox;
		private NonSelectableButton button;
		private LabelX label;

		/// <summary>
		/// The sizes add up: the 135-pixel text box or label plus the 19-pixel button make the
		/// 154x19 control. The button has TabStop off, so tabbing skips it.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox = new TextBox();
			this.button = new NonSelectableButton();
			this.label = new LabelX();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Dock = DockStyle.Fill;
			this.textBox.Location = new Point( 0 , 0 );
			this.textBox.Name = "textBox";
			this.textBox.Size = new Size( 135 , 19 );
			this.textBox.TabIndex = 0;
			this.textBox.TextChanged += new EventHandler( this.OnTextBoxTextChangedEvent );
			this.textBox.KeyDown += new KeyEventHandler( this.OnTextBoxKeyDownEvent );
			this.textBox.KeyPress += new KeyPressEventHandler( this.OnTextBoxKeyPressEvent );
			// 
			// button
			// 
			this.button.BackColor = SystemColors.Control;
			this.button.Dock = DockStyle.Right;
			this.button.FlatAppearance.BorderColor = Color.LightSlateGray;
			this.button.FlatStyle = FlatStyle.Flat;
			this.button.Location = new Point( 135 , 0 );
			this.button.Name = "button";
			this.button.Size = new Size( 19 , 19 );
			this.button.TabIndex = 1;
			this.button.TabStop = false;
			this.button.UseVisualStyleBackColor = false;
			this.button.Click += new EventHandler( this.button_Click );
			// 
			// label
			// 
			this.label.BackgroundImageLayout = ImageLayout.None;
			this.label.BackgroundStyle.BorderBottom = eStyleBorderType.Solid;
			this.label.BackgroundStyle.BorderBottomWidth = 1;
			this.label.BackgroundStyle.BorderColor = Color.LightSlateGray;
			this.label.BackgroundStyle.BorderGradientAngle = 0;
			this.label.BackgroundStyle.BorderLeft = eStyleBorderType.Solid;
			this.label.BackgroundStyle.BorderLeftWidth = 1;
			this.label.BackgroundStyle.BorderLightGradientAngle = 0;
			this.label.BackgroundStyle.BorderRight = eStyleBorderType.Solid;
			this.label.BackgroundStyle.BorderRightWidth = 1;
			this.label.BackgroundStyle.BorderTop = eStyleBorderType.Solid;
			this.label.BackgroundStyle.BorderTopWidth = 1;
			this.label.Dock = DockStyle.Fill;
			this.label.Location = new Point( 0 , 0 );
			this.label.Name = "label";
			this.label.Size = new Size( 135 , 19 );
			this.label.TabIndex = 2;
			this.label.MouseDown += new MouseEventHandler( this.label_MouseDown );
			// 
			// TextBoxAndButtonControl
			// 
			this.AutoScaleDimensions = new SizeF( 6F , 12F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.Controls.Add( this.textBox );
			this.Controls.Add( this.label );
			this.Controls.Add( this.button );
			this.Name = "TextBoxAndButtonControl";
			this.Size = new Size( 154 , 19 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
