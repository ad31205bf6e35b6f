/*
 * Text box that moves focus to configured controls on Enter and arrow keys, and filters input
 * through KeyMask using InputKeyMask. Typed characters that fail the mask are dropped in
 * OnKeyPress, and a paste is blocked whole in WndProc if any character fails. Entering selects all
 * text and leaving collapses the selection, which sets up the caret tests used by the Shift arrow
 * moves.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Valsano.Controls {
    public class MovEdit : TextBox {
        /// <summary>
        /// Focus targets per key. The getters hide a target that is being disposed, while the key
        /// handlers read these fields directly and rely on CanFocus instead.
        /// </summary>
        private Control _ExitByEnter;
        private Control _ExitByUp;
        private Control _ExitByDown;
        private Control _ExitByLeft;
        private Control _ExitByRight;
        private KeyMaskType _InputKeyMask;
        private IContainer components;
        public MovEdit() {
            InitializeComponent();
        }

        public MovEdit(IContainer container) {
            ///
            /// Windows.Forms クラス コンポーネント デザイナ サポートに必要です。
            ///
            if (container != null) {
                container.Add(this);
            }
            InitializeComponent();
        }
        [Description("Enterキーを押した際の移動先を指定します。")]
        [Category("KeyMove")]
        public Control ExitByEnter {
            get {
                return searchActiveControl(_ExitByEnter);
            }
            set {
                _ExitByEnter = value;
            }
        }

        [Description("↑キーを押した際の移動先を指定します。")]
        [Category("KeyMove")]
        public Control ExitByUp {
            get {
                return searchActiveControl(_ExitByUp);
            }
            set {
                _ExitByUp = value;
            }
        }

        [Description("↓キーを押した際の移動先を指定します。")]
        [Category("KeyMove")]
        public Control ExitByDown {
            get {
                return searchActiveControl(_ExitByDown);
            }
            set {
                _ExitByDown = value;
            }
        }

        [Description("←キーを押した際の移動先を指定します。")]
        [Category("KeyMove")]
        public Control ExitByLeft {
            get {
                return searchActiveControl(_ExitByLeft);
            }
            set {
                _ExitByLeft = value;
            }
        }

        [Description("→キーを押した際の移動先を指定します。")]
        [Category("KeyMove")]
        public Control ExitByRight {
            get {
                return searchActiveControl(_ExitByRight);
            }
            set {
                _ExitByRight = value;
            }
        }

        private Control searchActiveControl(Control c) {
            // Returns null while the target's Disposing flag is set.
            if (c != null && !c.Disposing) {
                return c;
            }
            return null;
        }

        [Description("キーを押した際のマスクを指定します。")]
        [Category("動作")]
        public KeyMaskType InputKeyMask {
            get {
                return _InputKeyMask;
            }
            set {
                _InputKeyMask = value;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            int code = e.KeyValue;
            // Enter, Up and Down move focus whenever their target can take it, and mark the key
            // handled. Left and Right move only with Shift held: Shift+Left at the start of the
            // text, and Shift+Right at the end or when the whole text is selected, e.g. right
            // after entering the box. Without Shift, or for other keys, nothing happens here.
            switch (code) {
                case 13: // Return
                    if (SetFocusSafely(_ExitByEnter)) {
                        e.Handled = true;
                    }
                    break;
                case 38: // Up
                    if (SetFocusSafely(_ExitByUp)) {
                        e.Handled = true;
                    }
                    break;
                case 40: // Down
                    if (SetFocusSafely(_ExitByDown)) {
                        e.Handled = true;
                    }
                    break;
                case 39: // Right
                default:
                    if (e.Shift) {
                        switch (e.KeyValue) {
                            case 38: // Up
                            default:
                                return;
                            case 37:
                                if (this.SelectionStart == 0) { // Left
                                    if (SetFocusSafely(_ExitByLeft)) {
                                        e.Handled = true;
                                    }
                                    return;
                                }
                                break;
                            case 39:
                                if (this.SelectionStart == this.TextLength || (this.SelectionStart == 0 && this.SelectionLength == this.TextLength)) { // Right
                                    if (SetFocusSafely(_ExitByRight)) {
                                        e.Handled = true;
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData) {
            // Enter is also caught here, where dialog keys are processed. Masking with KeyCode
            // means Shift+Enter or Ctrl+Enter count too. Returning true consumes the key, so the
            // base dialog handling does not see it.
            if ((keyData & Keys.KeyCode) == Keys.Return) {
                if (SetFocusSafely(_ExitByEnter)) {
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        protected bool SetFocusSafely(Control ctrl) {
            // Reports whether focus was moved, so callers can mark the key handled.
            if (ctrl != null && ctrl.CanFocus) {
                ctrl.Focus();
                return true;
            }
            return false;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
            // Characters the mask rejects are dropped, and carriage return, tab and line feed are
            // always dropped, so they never reach the text.
            if (!KeyMask.CheckKeyMask(e.KeyChar, _InputKeyMask)) {
                e.Handled = true;
            }
            if (e.KeyChar == '\r' || e.KeyChar == '\t' || e.KeyChar == '\n') {
                e.Handled = true;
            }
        }

        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            // Selecting everything on entry is what lets Shift+Right leave at once.
            this.SelectAll();
        }

        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
            // Collapsing the selection to the start clears the highlight left by SelectAll.
            this.SelectionStart = 0;
            this.SelectionLength = 0;
        }

        protected override void WndProc(ref Message m) {

            // WM_PASTE = 0x0302
            if (m.Msg == 0x0302) {
                // Only text pastes are checked. If any character fails the mask, the message is
                // swallowed and nothing is pasted, e.g. 12a when the mask rejects a. Non-text
                // clipboard data goes to the base handler.
                IDataObject iData = Clipboard.GetDataObject();

                // 文字列の場合のみ
                if (iData != null && iData.GetDataPresent(DataFormats.Text)) {
                    string str = (string)iData.GetData(DataFormats.Text);
                    foreach (char c in str) {
                        if (!KeyMask.CheckKeyMask(c, _InputKeyMask)) {
                            return;
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
