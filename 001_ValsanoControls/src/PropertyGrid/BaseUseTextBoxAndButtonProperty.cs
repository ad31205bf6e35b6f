/*
 * Base for text properties edited in a text box with a side button; subclasses supply the text,
 * the write-back and the button action. The nested editor forwards key presses, button clicks and
 * label mouse-downs to the data item it was set up with. It receives results back through
 * ITextCommitable.CommitText, which sets the text and ends the edit. Helper methods position a
 * popup so that its right edge meets the edit control's right edge and its top sits at the
 * control's bottom.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valsano.Data.UndoRedo;
using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    /// <summary>
    /// テキストボックスとボタンを使用する用の継承クラス
    /// </summary>
    public abstract class BaseUseTextBoxAndButtonProperty : BasePropertyDataItem
    {
        /// <summary>
        /// 現在のテキストを取得
        /// </summary>
        public abstract String GetText();

        /// <summary>
        /// 表示値を確定し、アイテムにセットしてください。
        /// </summary>
        public abstract void SetText(String text, IUndoRedoBlock block);

        /// <summary>
        /// 値選択時の挙動(テキストを変更するなら変えてやる)
        /// </summary>
        public abstract void OnButtonClick(Control editControl, String text, ITextCommitable commitable);

        //非抽象

        public virtual void OnLabelMouseDown(Control editControl, String text, ITextCommitable commitable)
        {
            // By default, a mouse-down on the label acts exactly like a button click.
            OnButtonClick(editControl, text, commitable);
        }

        /// <summary>
        /// 該当するボタンの画像
        /// </summary>
        public abstract Image ButtonImage { get; }

        public override string GetValue()
        {
            // GetValue returns the raw text, so IsSameData already requires equal text before
            // IsSameDataProtected compares it again.
            return GetText();
        }

        /// <summary>
        /// Returning false for a character makes the editor discard that key press.
        /// </summary>
        public virtual bool IsValidKey(char c)
        {
            return true;
        }

        /// <summary>
        /// テキストを書き換えないか。(リードオンリー)
        /// </summary>
        public virtual bool TextBoxReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// IMEの設定
        /// </summary>
        public virtual ImeMode IMEMode
        {
            get { return ImeMode.NoControl; }
        }

        /// <summary>
        /// ボタンの非表示
        /// </summary>
        public virtual bool ButtonVisible
        {
            get { return true; }
        }

        /// <summary>
        /// テキストボックスの編集開始後、文字列を全選択するか
        /// </summary>
        public virtual Boolean EditStartSelectAll
        {
            get { return true; }
        }

        /// <summary>
        /// このオブジェクトを管理するPropertyGridに、テキストを編集する
        /// コントロールを作成させます
        /// </summary>
        /// <returns></returns>
        public override IPropertyEditingControl CreateEditingControl()
        {
            return new TextBoxAndButtonEditingControl();
        }

        protected override bool IsSameDataProtected(IPropertyDataItem item)
        {
            String t1 = ((BaseUseTextBoxAndButtonProperty)item).GetText();
            String t2 = GetText();

            return (t1 == t2);
        }

        protected override bool IsSameControlProtected(IPropertyDataItem item)
        {
            BaseUseTextBoxAndButtonProperty p;
            p = (BaseUseTextBoxAndButtonProperty)item;

            // Items share an editor only when IME mode, read-only state and button visibility all
            // match, since the editor applies these settings at setup.
            return (IMEMode == p.IMEMode &&
                     TextBoxReadOnly == p.TextBoxReadOnly &&
                     ButtonVisible == p.ButtonVisible);
        }

        protected void SetDialogBoundsFix(Control dlg, Control targetCtrl)
        {
            // Keeps the dialog's current width and height and only moves it.
            SetDialogBounds(dlg, targetCtrl, false, dlg.Height);
        }

        protected void SetDialogBoundsFitWidth(Control dlg, Control targetCtrl)
        {
            // The width follows the target control with a minimum of 135, and the height starts at
            // 100.
            SetDialogBounds(dlg, targetCtrl, true, 100);//高さのデフォルトは100
        }

        protected void SetDialogBounds(Control dlg, Control targetCtrl,
            bool fitWidth, int height)
        {
            //表示矩形から画面上の座標にして、それを設定、
            Rectangle r = targetCtrl.DisplayRectangle;
            // The bottom-right corner of the target's display area is converted to screen
            // coordinates and used as the anchor.
            Point p = targetCtrl.PointToScreen(new Point(r.Right, r.Bottom));

            //幅を指定
            int dlgW = dlg.Width;
            if (fitWidth)
            {
                // For example, a target 120 wide with no saved size gives a width of 135. With a
                // saved 200×150 size, the width becomes 200 and the height max(150, 100) = 150. A
                // saved size can only enlarge the dialog.
                dlgW = Math.Max(targetCtrl.Width, 135);

                //ウィンドウの前回のサイズを考慮
                if (dlg is SizablePropertyForm)
                {
                    SizablePropertyForm f = (SizablePropertyForm)dlg;
                    if (f.LastOpenSize != null)
                    {
                        dlgW = Math.Max(f.LastOpenSize.Value.Width, dlgW);
                        height = Math.Max(((SizablePropertyForm)dlg).LastOpenSize.Value.Height, height);
                    }
                }
            }

            // With the anchor at screen (500, 300) and a width of 135, the dialog lands at (365,
            // 300): right edges aligned, directly below the target.
            dlg.Width = dlgW;
            //高さは指定した値で固定
            dlg.Height = height;

            //右下を合わせるため、位置をずらす
            dlg.Location = new Point(p.X - dlgW, p.Y);
        }

        protected class TextBoxAndButtonEditingControl : BasePropertyEditingControl, ITextCommitable
        {
            TextBoxAndButtonControl m_TextBoxAndButton = new TextBoxAndButtonControl();

            /// <summary>
            /// Set by SetUpControlProtected; the event handlers throw until it is set.
            /// </summary>
            BaseUseTextBoxAndButtonProperty m_TextDataItem;

            String m_BeforeText;

            /// <summary>
            /// True while CommitText writes the text, so that write is not reported as user typing.
            /// </summary>
            Boolean m_ManualCommitText;

            public TextBoxAndButtonEditingControl()
            {
                m_TextBoxAndButton.OnTextBoxKeyPress += new KeyPressEventHandler(m_TextBoxAndButton_OnTextBoxKeyPress);
                m_TextBoxAndButton.OnButtonClick += new EventHandler(m_TextBoxAndButton_OnButtonClick);
                m_TextBoxAndButton.OnLabelMouseDown += new EventHandler(m_TextBoxAndButton_OnLabelMouseDown);
                m_TextBoxAndButton.OnTextBoxTextChanged += new EventHandler(m_TextBoxAndButton_OnTextBoxTextChanged);
            }

            void m_TextBoxAndButton_OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
            {
                if (m_TextDataItem == null)
                {
                    throw new Exception("SetUp前の処理です");
                }

                //使用できない文字はここでカットする
                if (m_TextDataItem.IsValidKey(e.KeyChar) == false)
                {
                    // Marking the key as handled drops the character before it reaches the text
                    // box.
                    e.Handled = true;
                }
            }

            void m_TextBoxAndButton_OnButtonClick(object sender, EventArgs e)
            {
                if (m_TextDataItem == null)
                {
                    throw new Exception("SetUp前の処理です");
                }

                // The item gets the composite control for positioning, the current text, and this
                // editor to call back with a result.
                m_TextDataItem.OnButtonClick(m_TextBoxAndButton, m_TextBoxAndButton.Text, this);
            }

            void m_TextBoxAndButton_OnLabelMouseDown(object sender, EventArgs e)
            {
                if (m_TextDataItem == null)
                {
                    throw new Exception("SetUp前の処理です");
                }

                m_TextDataItem.OnLabelMouseDown(m_TextBoxAndButton, m_TextBoxAndButton.Text, this);
            }

            void m_TextBoxAndButton_OnTextBoxTextChanged(object sender, EventArgs e)
            {
                if (m_ManualCommitText == false)
                {
                    SendValueChangedEvent();
                }
            }

            public override Control GetControl()
            {
                return m_TextBoxAndButton;
            }

            public override bool NeedCommit
            {
                get
                {
                    // Compares with the text recorded at setup. A blanked merged mix holds "", so
                    // it counts as changed once anything is typed.
                    return (m_BeforeText != m_TextBoxAndButton.Text);
                }
            }

            protected override bool UseableItemProtected(IPropertyDataItem dataItem)
            {
                return (dataItem is BaseUseTextBoxAndButtonProperty);
            }

            protected override void SetEmpty()
            {
                m_TextBoxAndButton.Text = "";
            }

            protected override void SetUpControlProtected(IPropertyDataItem dataItem)
            {
                m_TextDataItem = (BaseUseTextBoxAndButtonProperty)dataItem;

                // Setting Text here raises the text-changed event, but the base's setup flag keeps
                // it from reaching OnUserTextChanged.
                m_TextBoxAndButton.Text = m_TextDataItem.GetText();
                m_TextBoxAndButton.ImeMode = m_TextDataItem.IMEMode;
                m_TextBoxAndButton.TextBoxReadOnly = m_TextDataItem.TextBoxReadOnly;
                m_TextBoxAndButton.ButtonImage = m_TextDataItem.ButtonImage;
                m_TextBoxAndButton.ButtonVisible = m_TextDataItem.ButtonVisible;
                // The undo history is cleared after loading, so undo in the box cannot bring back
                // the text of an item edited earlier.
                m_TextBoxAndButton.TextBoxClearUndo();

                //文字入力開始時(アイテムのセットアップ時)にすべて選択するか
                m_TextBoxAndButton.TextBoxSetSelect(m_TextDataItem.EditStartSelectAll);
            }

            protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
            {
                ((BaseUseTextBoxAndButtonProperty)dataItem).SetText(m_TextBoxAndButton.Text, block);
            }

            protected override void UpDateBackUp()
            {
                m_BeforeText = m_TextBoxAndButton.Text;
            }

            #region ITextCommitable メンバー

            public void CommitText(string text)
            {
                m_ManualCommitText = true;

                // The text is written first, so NeedCommit already reflects it when OnEndEdit
                // fires.
                m_TextBoxAndButton.Text = text;

                m_ManualCommitText = false;

                DoEndEdit();
            }

            #endregion
        }
    }
}
