/*
 * Save variant of FileDialogEx that, on OK, rejects names over 256 characters and test-opens the
 * chosen file for writing. A name that cannot be opened does not cancel the dialog. Instead its
 * message is left in IsOpenFileMessage for the caller to read after ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

namespace Valsano.Controls
{
	/// <summary>
	/// SaveFileDialogを拡張したクラスです
	/// </summary>
	public class SaveFileDialogEx : FileDialogEx
	{
		/// <summary>ctor</summary>
		public SaveFileDialogEx()
		{
		}

		/// <summary>
		/// 本クラスで使うべきFileDialogのインスタンスを作成して返します
		/// </summary>
		/// <returns>本クラスで使用するべきFileDialogのサブクラス</returns>
		protected override FileDialog CreateDialogInstance()
		{
			SaveFileDialog dialog = new SaveFileDialog();
			// This handler is attached before the base class's FileOk handler, so the length and
			// open checks run before the extension check.
			dialog.FileOk += OnOkButtonClicked;
			return dialog;
		}

		string retFileName = "";

		void OnOkButtonClicked(Object o, CancelEventArgs e)
		{
			bool bTooLongName = false;
			try
			{
				string str = FileName;

				if (str.Length > 256)
				{
					bTooLongName = true;
				}
			}
			catch (Exception ex)
			{
				// Reading FileName can throw PathTooLongException for an overlong path. Other
				// exceptions are ignored, and the name is then treated as short enough.
				if (ex is System.IO.PathTooLongException)
				{
					bTooLongName = true;
				}
			}

			if (bTooLongName)
			{
				m_LocalDialog.GetType().InvokeMember("MessageBoxWithFocusRestore",
					BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
					null,
					m_LocalDialog,
					new object[]{MessageBoxIcon.Warning,
							MessageBoxButtons.OK,
							"警告",
							"ファイル名が長すぎます。"},
					null,
					null,
					new String[] {"icon", "buttons", "caption", "message"});
				e.Cancel = true;
				return;
			}
			else
			{
				retFileName = "";
			}
			try
			{
				bool bFileExist = System.IO.File.Exists(this.FileName);
				// Append mode creates a missing file without truncating an existing one. Any
				// failure, such as a file held open elsewhere, lands in the catch.
				System.IO.FileStream fs = System.IO.File.Open(this.FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
				fs.Close();
				if (!bFileExist)
				{
					// 元々はなかったファイルをゴミとして残さない
					System.IO.File.Delete(this.FileName);
				}
			}
			catch
			{
				Utils.PathString path = new Utils.PathString(this.FileName);
				retFileName = path.GetFileName(false) + "は既に開いているため、保存できません。";
			}
		}

		/// <summary>他のアプリケーションで使われているファイル名をFileNameに設定した時のメッセージ</summary>
		public string IsOpenFileMessage
		{
			get
			{
				return retFileName;
			}
		}

		/// <summary>プロパティ。ファイルが上書きされる際に警告ダイアログを表示するか(デフォルト：True)</summary>
		public bool OverWritePrompt 
		{ 
			set
			{
				(m_LocalDialog as SaveFileDialog).OverwritePrompt = value; 
			}
			get
			{
				return (m_LocalDialog as SaveFileDialog).OverwritePrompt; 
			}
		}
	}
}
