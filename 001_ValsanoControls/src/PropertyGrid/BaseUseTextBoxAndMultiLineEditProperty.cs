/*
 * Adds a multi-line editing dialog to a text-box-and-button property item. The button opens a
 * modeless MultiLineEditDialog with the current text. When that dialog is hidden with OK, its text
 * is sent back through the ITextCommitable passed with the click.
 */
using System;
using Valsano.Controls.PropertyGrid.Interface;
using TextInputDialogs;

namespace Valsano.Controls.PropertyGrid
{
	/// <summary>
	/// テキストボックスと別ダイアログでのマルチラインでのテキスト入力の両方を実装した機能のための基本クラスです
	/// </summary>
	public abstract class BaseUseTextBoxAndMultiLineEditProperty : BaseUseTextBoxAndButtonProperty
	{
		/// <summary>
		/// Kept from the latest button click, so the VisibleChanged handler, which runs later,
		/// knows where to commit.
		/// </summary>
		ITextCommitable commitable;

		/// <summary>
		/// ctor
		/// </summary>
		public BaseUseTextBoxAndMultiLineEditProperty()
		{
		}

		/// <summary>
		/// マルチラインの際に出す大き目なテキストボックスの高さ
		/// </summary>
		protected virtual int TextEditHeight
		{
			get{return 100;}
		}

		/// <summary>
		/// ボタンが押された時
		/// </summary>
		/// <param name="editControl">ダイアログが出てくるのに適していそうなコントロール</param>
		/// <param name="text">テキスト</param>
		/// <param name="commitable">編集結果反映用コマンド</param>
		public override void OnButtonClick( System.Windows.Forms.Control editControl , string text , ITextCommitable commitable )
		{
			MultiLineEditDialog frm = new MultiLineEditDialog();
			SetDialogBoundsFitWidth( frm , editControl );

			frm.Text = text;
			frm.ImeMode = this.IMEMode;
			frm.VisibleChanged += new EventHandler( frm_VisibleChanged );

			// Show is modeless, so this method returns at once and the result arrives through
			// frm_VisibleChanged.
			frm.Show();
			frm.BringToFront();

			this.commitable = commitable;
		}

		void  frm_VisibleChanged( object sender , EventArgs e )
		{
			MultiLineEditDialog form = sender as MultiLineEditDialog;
			// VisibleChanged also fires when the form is shown, so only the hide is acted on. Any
			// result other than OK discards the edit.
			if ( form.Visible )
				return;
			if ( form.DialogResult == System.Windows.Forms.DialogResult.OK )
			{
				this.commitable.CommitText( form.Text );
			}
		}

		/// <summary>
		/// ボタン上に表示する画像
		/// </summary>
		public override System.Drawing.Image ButtonImage
		{
			get 
			{
				// A new Image is read from the embedded resource on every get. The getter returns
				// null when the resource is not found.
				System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				System.IO.Stream myStream = myAssembly.GetManifestResourceStream( "Valsano.Controls.PropertyGrid.Image.MultiLineEditIcon.bmp" );
				if ( myStream == null )
				{
					return null;
				}
				return System.Drawing.Image.FromStream( myStream );
			}
		}
	}
}
