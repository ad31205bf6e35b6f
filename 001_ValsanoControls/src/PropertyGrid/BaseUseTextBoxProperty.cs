/*
 * Provides an abstract property item whose value is edited as free text in a WinForms TextBox.
 * Subclasses supply GetText and SetText. The nested editing control loads the text and IME mode in
 * SetUpControlProtected, filters keystrokes through the item's IsValidKey, and raises a
 * value-changed event on every text edit. It writes the text back through SetText with the
 * caller's undo/redo block in CommitControlProtected. NeedCommit compares the current text with
 * the snapshot taken by UpDateBackUp.
 */
using System;
using System.Windows.Forms;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;
using Valsano.Utils;

namespace Valsano.Controls.PropertyGrid
{
	public abstract class BaseUseTextBoxProperty : BasePropertyDataItem
	{

		public abstract string GetText();
		public abstract void SetText(string text,IUndoRedoBlock block);

		/// <summary>
		/// Accepts every character by default. An override returns false to reject a key, and the
		/// KeyPress handler then sets Handled so the character never reaches the box.
		/// </summary>
		public virtual bool IsValidKey(char c)
		{
			return true;
		}

		/// <summary>
		/// Applied to the text box at setup and compared in IsSameControlProtected, so items with
		/// different IME modes never share one editing control.
		/// </summary>
		public virtual ImeMode IMEMode
		{
			get
			{
				return ImeMode.NoControl;
			}
		}

		public override string GetValue()
		{
			return GetText();
		}

		public override IPropertyEditingControl CreateEditingControl()
		{
			return new TextBoxEditingControl();
		}

		private class TextBoxEditingControl : BasePropertyEditingControl
		{
			public TextBoxEditingControl()
			{
				// Both handlers are attached once here, because the same TextBox instance is
				// reused for every item set up on this control.
				m_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnTextBox_KeyPress);
				m_TextBox.TextChanged += new EventHandler(OnTextBox_TextChanged);
			}


			private void OnTextBox_TextChanged(object sender, EventArgs e)
			{
				SendValueChangedEvent();
			}

			/// <summary>
			/// m_TargetItem is assigned only in SetUpControlProtected, so a key press before setup
			/// throws instead of filtering.
			/// </summary>
			private void OnTextBox_KeyPress(object sender, KeyPressEventArgs e)
			{
				if (m_TargetItem == null)
				{
					throw new Exception("SetUp前の処理です");
				}
				if (!m_TargetItem.IsValidKey(e.KeyChar))
				{
					e.Handled = true;
				}
			}


			public override Control GetControl()
			{
				return m_TextBox;
			}

			public override bool NeedCommit
			{
				get {
					// Until UpDateBackUp has run, m_BackupText is null, so any text, even "",
					// compares as changed.
					return m_BackupText != m_TextBox.Text;
				}
			}

			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseTextBoxProperty;
			}

			private BaseUseTextBoxProperty m_TargetItem = null;
			private string m_BackupText;

			protected override void SetEmpty()
			{
				m_TextBox.Text = "";
			}

			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				m_TargetItem = (BaseUseTextBoxProperty)dataItem;

				m_TextBox.Text = m_TargetItem.GetText();
				m_TextBox.ImeMode = m_TargetItem.IMEMode;
				// Clearing the TextBox's own undo history after loading keeps Ctrl+Z from bringing
				// back text from a previously edited item; SelectAll lets the first keystroke
				// replace the whole value.
				m_TextBox.ClearUndo();
				m_TextBox.SelectAll();
			}

			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				((BaseUseTextBoxProperty)dataItem).SetText(m_TextBox.Text, block);
			}
			private TextBox m_TextBox = new TextBox();

			protected override void UpDateBackUp()
			{
				m_BackupText = m_TextBox.Text;
			}
		}

		/// <summary>
		/// Casts without checking, so callers must pass a BaseUseTextBoxProperty; two items match
		/// when their texts are equal by string ==.
		/// </summary>
		protected override bool  IsSameDataProtected(IPropertyDataItem item)
		{
			return ((BaseUseTextBoxProperty)item).GetText() == GetText();
		}

		protected override bool IsSameControlProtected(IPropertyDataItem item)
		{
			BaseUseTextBoxProperty bitem = (BaseUseTextBoxProperty)item;
			return IMEMode == bitem.IMEMode;
		}

	}
}
