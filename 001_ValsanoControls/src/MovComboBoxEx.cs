/*
 * A combo box that moves focus to other controls on certain keys. Enter, Up and Down go to their
 * target controls, and Shift+Left or Shift+Right go to neighbours when the caret is at the
 * matching end of the text. A key is consumed only when its target exists and can take focus;
 * otherwise the combo box behaves as usual. Typed characters are filtered by InputKeyMask through
 * KeyMask.CheckKeyMask. For editable styles the inner edit window is subclassed, so a paste
 * containing any rejected character is dropped whole. The text is fully selected on entry and
 * deselected on leaving.
 */
using System;
using System.Windows.Forms;
using Valsano.Utils;
using System.Runtime.InteropServices;
using Valsano.Win32;

namespace Valsano.Controls
{
    /// <summary>
    /// Enter キーや矢印キーを押下した際にフォーカスを移動するコンボボックス
    /// </summary>
    public class MovComboBoxEx : DevComponents.DotNetBar.Controls.ComboBoxEx
    {
        #region private property
        private System.Windows.Forms.Control _entExitByEnter;       /* Enter キーを押した際の 遷移先コントロール */
        private System.Windows.Forms.Control _entExitByUp;          /* ↑ キーを押した際の 遷移先コントロール */
        private System.Windows.Forms.Control _entExitByDown;        /* ↓ キーを押した際の 遷移先コントロール */
        private System.Windows.Forms.Control _entExitByLeft;        /* ← キーを押した際の 遷移先コントロール */
        private System.Windows.Forms.Control _entExitByRight;       /* → キーを押した際の 遷移先コントロール */
        /// <summary>
        /// Passed to KeyMask.CheckKeyMask for typed characters, and copied into the paste filter
        /// when the edit window is hooked.
        /// </summary>
        private KeyMaskType key_mask;                               /*オリジナル変数　キー入力を抑制*/
        #endregion
        #region constructor
        /// <summary>
        /// デフォルト コンストラクタ
        /// </summary>
        public MovComboBoxEx()
            : base()

        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ（コンテナーによる寿命管理を指定するコンストラクタ）
        /// </summary>
        public MovComboBoxEx(System.ComponentModel.IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            InitializeComponent();
        }
        #endregion
        #region プロパティ定義

        /// <summary>
        /// Enterキーを押した際の 遷移先コントロール を取得／設定 します。
        /// 有効なコントロールをセットしてください。
        /// </summary>
        [
            System.ComponentModel.Description("Enterキーを押した際の移動先を指定します。"),
            System.ComponentModel.Category("KeyMove")
        ]
        public  System.Windows.Forms.Control ExitByEnter
        {
            get
            {
                // The getters filter through GetValidControl, but key handling reads the fields
                // directly and relies only on SetFocusSafely's null and CanFocus checks.
                return GetValidControl(_entExitByEnter);
            }
            set
            {
                _entExitByEnter = value;
            }
        }

        [System.ComponentModel.Category("KeyMove"),
         System.ComponentModel.Description("↑キーを押した際の移動先を指定します。")
        ]
        public  System.Windows.Forms.Control ExitByUp
        {
            get
            {
                return GetValidControl(_entExitByUp);
            }
            set
            {
                _entExitByUp = value;
            }
        }

        [System.ComponentModel.Description("↓キーを押した際の移動先を指定します。"),
         System.ComponentModel.Category("KeyMove")
        ]
        public  System.Windows.Forms.Control ExitByDown
        {
            get
            {
                return GetValidControl(_entExitByDown);
            }
            set
            {
                _entExitByDown = value;
            }
        }
        [System.ComponentModel.Category("KeyMove"),
         System.ComponentModel.Description("←キーを押した際の移動先を指定します。")
        ]
        public  System.Windows.Forms.Control ExitByLeft
        {
            get
            {
                return GetValidControl(_entExitByLeft);
            }
            set
            {
                _entExitByLeft = value;
            }
        }

        [System.ComponentModel.Category("KeyMove"),
         System.ComponentModel.Description("→キーを押した際の移動先を指定します。")
        ]
        public System.Windows.Forms.Control ExitByRight
        {
            get
            {
                return GetValidControl(_entExitByRight);
            }
            set
            {
                _entExitByRight = value;
            }
        }

        /// <summary>
        /// 引数のコントロールが有効な場合はそのまま返す、無効な場合は null を返す
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private System.Windows.Forms.Control GetValidControl(System.Windows.Forms.Control ctrl)
        {
            // プロパティで Disposing は取得できない。Dispose に渡ると使用不可。
            // ObjectDisposedException: オブジェクトは破棄されています、って怒られる時は
            // 総当たりで単純チェックする

            if (ctrl != null && !(ctrl.Disposing))
            {
                return ctrl;
            }
            return null;

        }
        /// <summary>
        /// キーを押した際のマスクを取得／設定 します。
        /// </summary>
        [System.ComponentModel.Description("キーを押した際のマスクを指定します。")]
        [System.ComponentModel.Category("動作")]
        public KeyMaskType InputKeyMask
        {
            get { return key_mask; }
            set { key_mask = value; }
        }
        #endregion

        #region オーバーライド
        #region OnKeyDown

        /// <summary>
        /// 矢印キーを押したときのフォーカス移動の実装
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so its own handling of the key has already happened
            // before focus may move.
            base.OnKeyDown(e);

            // Up and Down with no usable target are left unhandled, so they keep the base combo
            // box behaviour.
            switch (e.KeyValue)
            {
                // Enterキー
                case (int)Keys.Enter:

                    // "ExitByEnter プロパティがなければ何もしない"
                    if (SetFocusSafely(_entExitByEnter))
                    {
                        // Enter が別のコントロールの押下ボタンを起動するのを防ぐ
                        e.Handled = true;
                    }
                    break;

                // 矢印 up keys
                case (int)Keys.Up:
                    if (SetFocusSafely(_entExitByUp))
                    {
                        e.Handled = true;
                    }
                    break;

                // 矢印 down keys
                case (int)Keys.Down:
                    if (SetFocusSafely(_entExitByDown))
                    {
                        e.Handled = true;
                    }
                    break;

                // 矢印 right keys
                case (int)Keys.Right:
                    break;
            }

            // shift + 左右キー = 左右のコントロールへ移動

            if (e.Shift)
            {
                switch (e.KeyValue)
                {
                    // 矢印 up keys
                    case (int)Keys.Up:
                        break;


                    // shift + left arrow
                    case (int)Keys.Left:
                        // Shift+Left leaves only from the very start of the text, so elsewhere in
                        // the text it still extends the selection as usual.
                        if (this.SelectionStart == 0)
                        {
                            if (SetFocusSafely(_entExitByLeft))
                            {
                                e.Handled = true;
                            }
                        }

                        break;

                    // shift + right arrow
                    case (int)Keys.Right:
                        // Shift+Right leaves when the caret is at the end or the whole text is
                        // selected, which is the state OnEnter leaves after SelectAll.
                        if (this.SelectionStart == this.Text.Length
                            || (this.SelectionStart == 0 && this.SelectionLength == this.Text.Length))
                        {
                            if (SetFocusSafely(_entExitByRight))
                            {
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter is also caught in dialog-key processing, which otherwise passes it on to the
            // parent chain. Returning true ends that processing once focus has moved.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                if (SetFocusSafely(_entExitByEnter))
                {
                    // Enter が別のコントロールの押下ボタンを起動するのを防ぐ
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Moves focus only to a non-null control whose CanFocus is true and reports whether it
        /// did; that result decides whether the caller consumes the key.
        /// </summary>
        protected bool SetFocusSafely(Control ctrl)
        {
            if (ctrl != null && ctrl.CanFocus)
            {
                ctrl.Focus();
                return true;
            }
            return false;
        }
        #endregion
        #region OnKeyPress

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Characters the mask rejects are marked handled and are not inserted.
            if (!KeyMask.CheckKeyMask(e.KeyChar, key_mask))
            {
                e.Handled = true;            // OnKeyPress イベントの Handled を true にしてやれば無視できる
            }

            // Carriage return, Tab and line feed are always swallowed as characters, so they never
            // insert text.
            if (e.KeyChar == '\r'        // double check for Enter key
                || e.KeyChar == '\t'     // Tab key
                || e.KeyChar == '\n')
            {
                e.Handled = true;
            }
        }

        #endregion


        #region OnEnter

        /// <summary>
        /// フォーカス取得時にコントロール内の文字列を全選択する
        /// </summary>
        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);

            // Selecting all on entry lets typing replace the value and lets Shift+Right leave at
            // once.
            this.SelectAll();
        }
        #endregion

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Clears the selection on leaving so the text does not stay highlighted.
            this.SelectionStart = 0;
            this.SelectionLength = 0;
        }

        /// <summary>
        /// GetWindow command that returns a window's first child, which setKeyMask treats as the
        /// combo box's edit window.
        /// </summary>
        private const uint GW_CHILD = 5;

        /// <summary>
        /// Paste filter attached to that child window; null when the style is DropDownList or no
        /// child window was found.
        /// </summary>
        private ClipboardWindow mnw;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Hooking the edit window needs a handle, so it is done once the handle has been
            // created.
            setKeyMask();
        }

        private void setKeyMask()
        {

            // DropDownList has no text entry, so any existing filter is released instead of
            // created.
            if (this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                if (mnw == null)
                {
                    IntPtr hwnd = GetWindow(this.Handle, GW_CHILD);
                    if (hwnd != IntPtr.Zero)
                    {
                        mnw = new ClipboardWindow();
                        // The mask is copied once here; setting InputKeyMask later does not change
                        // the filter.
                        mnw.InputKeyMask = key_mask;
                        mnw.AssignHandle(hwnd);
                    }
                }
            }
            else
            {
                if (mnw != null)
                {
                    mnw.ReleaseHandle();
                    mnw = null;
                }
            }
        }

        [DllImport("USER32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint wCmd);


        private class ClipboardWindow : NativeWindow
        {
            public KeyMaskType InputKeyMask { get; set; }

            /// <summary>
            /// On WM_PASTE, if the clipboard holds text and any character fails the mask, the
            /// message is dropped and nothing is pasted. Otherwise, including when the clipboard
            /// holds no text, the message goes on to the default handling.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case Win32Api.WM_PASTE:
                        //////////////////////////////////////////////
                        // クリップボードからのペースト
                        //////////////////////////////////////////////
                        IDataObject ClipData = Clipboard.GetDataObject();

                        if (ClipData != null)
                        {
                            if (ClipData.GetDataPresent(DataFormats.Text))
                            {
                                // クリップボードのテキストを取得
                                String szClipText = (String)ClipData.GetData(DataFormats.Text);
                                

                                // 1文字ずつチェックする。
                                // 1文字でも NG のものが存在したら入力を拒否する。
                                foreach (Char c in szClipText)
                                {
                                    // マスクで許可されない文字が一つでも見つかった時は何もしない
                                    if (!KeyMask.CheckKeyMask(c, InputKeyMask))
                                    {
                                        return;
                                    }
                                }
                            }
                        }

                        break;
                }
                base.WndProc(ref m);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the subclassed edit window before base disposal, so messages stop reaching
            // the filter.
            if (mnw != null)
            {
                mnw.ReleaseHandle();
                mnw = null;
            }

            base.Dispose(disposing);
        }


        #endregion 
        #region / windows フォームデザイナで生成されたコード /


        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
