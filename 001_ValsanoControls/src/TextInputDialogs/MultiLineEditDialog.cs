/*
 * A resizable popup editor whose multiline text box fills the main panel. Plain Enter and losing
 * activation hide the form with an OK result, Escape hides it without one, and Alt with Enter
 * inserts a line break instead. Text and ImeMode pass straight through to the text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Controls.PropertyGrid;

namespace TextInputDialogs
{
    internal class MultiLineEditDialog : SizablePropertyForm
    {
        #region 内部クラス

        // for alt + enter
        private class MultilineTextBox : TextBox
        {
            protected override void WndProc(ref Message m)
            {
                bool handled = false;
                switch (m.Msg)
                {
                    // altキー同時押下
                    case 0x0104:
                        // altキーの状態を取得
                        Keys Modifier = ModifierKeys;
                        // ModifierKeys reports the live keyboard state, so Alt is checked at the
                        // moment the message arrives.
                        bool isAlt = (Modifier & Keys.Alt) == Keys.Alt;
                        // altキー同時入力
                        if (isAlt && (int)m.WParam == 0x0D)
                        {
                            var text = "\r\n";
                            // Paste inserts the line break at the caret, replacing any selection,
                            // because plain Enter is taken as a commit in textBox_KeyPress.
                            this.Paste(text);
                            handled = true;
                        }
                        break;
                    // フリーズ対策
                    case 0x0112:
                        // Only this WParam is swallowed; other messages of this kind reach the
                        // base handler.
                        if ((int)m.WParam == 0xF100)
                        {
                            handled = true;
                        }
                        break;
                }
                if (handled)
                {
                    // A handled message gets a zero result and skips base.WndProc, so the default
                    // processing never sees it.
                    m.Result = IntPtr.Zero;
                }
                else
                    base.WndProc(ref m);
            }
        }

        #endregion

        public MultiLineEditDialog()
        {
            this.InitializeComponent();
        }

        #region プロパティ

        /// <summary>
        /// Hides the form's caption property when accessed through this type, so Text on this
        /// dialog reads and writes the edited content.
        /// </summary>
        public new string Text
        {
            get
            {
                return this.textBox.Text;
            }
            set
            {
                this.textBox.Text = value;
            }
        }

        public new ImeMode ImeMode
        {
            get
            {
                return this.textBox.ImeMode;
            }
            set
            {
                this.textBox.ImeMode = value;
            }
        }

        #endregion

        #region イベント定義

        void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // escapeはキャンセル
            if (e.KeyChar == 27)
            {
                this.Hide();
                return;
            }

            // enterは入力確定
            if (e.KeyChar == '\r')
            {
                // OK is set only for the duration of Hide, so code reacting to the hide sees OK,
                // and the form is left with None afterwards.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Hide();
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// Clicking elsewhere commits the edit in the same way as Enter.
        /// </summary>
        void TextForm_Deactivate(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Hide();
            this.DialogResult = System.Windows.Forms.DialogResult.None;
        }

        void TextForm_Shown(object sender, EventArgs e)
        {
            // Selecting all on show lets typing replace the previous content.
            this.textBox.SelectAll();
        }

        #endregion

        #region プライベート メソッド

        #region protected override void Dispose(bool disposing)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private void InitializeComponent()

        private void InitializeComponent()
        {
            this.textBox = new MultilineTextBox();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Location = new System.Drawing.Point(0, 145);
            this.pnlBottom.Size = new System.Drawing.Size(151, 20);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.textBox);
            this.pnlMain.Size = new System.Drawing.Size(151, 145);
            // 
            // textBox
            // 
            this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox.Location = new System.Drawing.Point(0, 0);
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox.Size = new System.Drawing.Size(151, 145);
            this.textBox.TabIndex = 0;
            this.textBox.WordWrap = false;
            this.textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox_KeyPress);
            // 
            // TextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(151, 165);
            this.Name = "TextForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MonthCalenderForm";
            this.Deactivate += new System.EventHandler(this.TextForm_Deactivate);
            this.Shown += new System.EventHandler(this.TextForm_Shown);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);
        }

        System.ComponentModel.IContainer components;

        MultilineTextBox textBox;

        #endregion

        #endregion
    }
}
