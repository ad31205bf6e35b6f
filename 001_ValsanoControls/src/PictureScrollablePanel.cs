/*
 * Hosts a picture box inside a focusable control and relays input between the panel, the picture
 * box and an optional editing control. The constructors create a component container first, then
 * SetUp builds the picture box and attaches its paint and mouse events to protected OnPicture
 * methods. Each OnPicture method re-raises the matching public Picture event through a backing
 * delegate field. A qualifying key press can move focus to EditingControl. While that control is
 * visible and the panel is unfocused, some key messages and the IME messages are forwarded to it.
 * The nested picture box sends its scroll messages up to its parent instead of handling them
 * itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Win32;
using Valsano.Utils;
using Valsano.Data;

namespace Valsano.Controls
{
    /// <summary>
    ///  スクロール可能なPictureBoxパネル
    /// </summary>
    public class PictureScrollablePanel : Control
    {
        /// <summary>
        /// Kept in step with pictureBox.Image by the Image setter. The getter returns only this
        /// field, so an image assigned directly through the PictureBox property is not reflected
        /// here.
        /// </summary>
        private System.Drawing.Image image;
        /// <summary>
        /// Created in SetUp, so it stays null until a constructor has run SetUp. Image, Cursor and
        /// Invalidate all dereference it.
        /// </summary>
        private ScrollPictureBox pictureBox;
        #region フィールド

        #region プライベート

        /// <summary>
        /// Built in SetUp from components, so InitializeComponent must have created the container
        /// before SetUp runs.
        /// </summary>
        MouseWheelProvider mouseWheelProvider;

        /// <summary>
        /// Container created by InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// Target of forwarded key and IME messages and of focus in BeginEditByKey. While it is
        /// null, none of that happens and the ImeMode copying in OnEnter and OnLeave is skipped.
        /// </summary>
        private System.Windows.Forms.Control editingControl;
        /// <summary>
        /// Backing delegates for the public Picture events. Each one is changed by the lock-free
        /// add and remove accessors below and is invoked by the matching OnPicture method after a
        /// null check.
        /// </summary>
        private System.Windows.Forms.PaintEventHandler picturePaintHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseDownHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseMoveHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseUpHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseClickHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseDoubleClickHandler;
        private System.EventHandler pictureMouseEnterHandler;
        private System.EventHandler pictureMouseLeaveHandler;
        private System.Windows.Forms.MouseEventHandler pictureMouseWheelHandler;
        /// <summary>
        /// Invoked with a ref bool by BeginEditByKey. A handler that sets the flag to true stops
        /// the editing control from taking focus.
        /// </summary>
        private OnBeginEditByKeyDelegate onBeginEditByKeyHandler;
        /// <summary>
        /// Consulted by CanBeginEditByKey only after the built-in key test passes. With several
        /// handlers attached, the return value of the last one invoked decides.
        /// </summary>
        private NeedCanBeginEditKeyDelegate needCanBeginEditKeyHandler;
        #endregion

        #region プロパティ

        /// <summary>
        /// 表示している画像
        /// </summary>
        [Browsable(false)]
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                // Both the field and the child are updated, so the getter and the displayed image
                // agree when the image is set through this property.
                this.image = value;
                // With SizeMode set to AutoSize in SetUp, the picture box takes the size of the
                // image, which can be larger than the panel.
                pictureBox.Image = value;
            }
        }

        /// <summary>
        /// 表示コントロールへのアクセス
        /// </summary>
        /// <returns></returns>
        [Bindable(false)]
        public PictureBox PictureBox
        {
            get
            {
                return pictureBox;
            }
        }


        /// <summary>
        /// マウスポインタ形状
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
                // The cursor is applied to the child as well, so the pointer looks the same over
                // the picture box as over the rest of the panel.
                pictureBox.Cursor = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コントロールの更新
        /// </summary>
        public new void Invalidate()
        {
            // This hides Control.Invalidate with new rather than overriding it. Only calls made
            // through a PictureScrollablePanel reference repaint the child too; calls through a
            // Control reference invalidate the panel alone.
            base.Invalidate();
            this.pictureBox.Invalidate();
        }

        #endregion

        #region IsInputKyみ

        /// <summary>
        /// Arrow keys are reported as input keys so they reach this control's key handling instead
        /// of being used for focus navigation. Every other key keeps the default behaviour.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        #endregion

        #region ProcessKeyEventArgs
        /// <summary>
        /// Handles two groups of key messages. For 0x104 and 0x100, it builds a KeyEventArgs and
        /// may start editing, but still passes the message to the base class. For other messages,
        /// 0x106 and 0x102 are forwarded to the editing control and consumed while it is active,
        /// and 0x286 is consumed without being forwarded.
        /// </summary>
        protected override bool ProcessKeyEventArgs(ref System.Windows.Forms.Message m)
        {
            // 自分ウインドウが持つイベント
            if (m.Msg == 0x104 || m.Msg == 0x100)
            {
                // WParam is combined with the current modifier keys. KeyCode strips the modifier
                // bits again, while Shift, Alt and Control read them from the combined value. For
                // example, Ctrl+A gives KeyCode A with Control true, which CanBeginEditByKey
                // rejects.
                KeyEventArgs e = new KeyEventArgs((Keys)m.WParam.ToInt32() | ModifierKeys);
                // A key event whose code is ProcessKey and whose LParam is exactly 1 never starts
                // editing.
                if (!(e.KeyCode == Keys.ProcessKey && m.LParam.ToInt64() == 1))
                {
                    bool flag = CanBeginEditByKey(e);
                    if (flag)
                    {
                        BeginEditByKey();
                    }
                }
            }
            else
            {
                // IsEditingControlActive requires the panel itself to be unfocused. Forwarding
                // therefore happens only after focus has left the panel while the editing control
                // is still visible.
                if (IsEditingControlActive())
                {
                    if (m.Msg == 0x106 || m.Msg == 0x102)
                    {
                        // Returning true after forwarding stops the panel from handling the same
                        // message itself.
                        Valsano.Win32.User32DLL.SendMessage(editingControl.Handle, (uint)m.Msg, m.WParam.ToInt32(), m.LParam.ToInt32());
                        return true;
                    }

                }

                // This check is separate from the one above, so message 0x286 is swallowed while
                // the editing control is active and is never forwarded to it.
                if (IsEditingControlActive() && m.Msg == 0x286)
                {
                    return true;
                }
            }
            // Reached by every message not consumed above, including the key messages that have
            // just started editing.
            return base.ProcessKeyEventArgs(ref m);
        }

        /// <summary>
        /// Decides whether a key press may start editing. The built-in test accepts letters and
        /// digits, keypad keys from NumPad0 to Divide, OEM keys from Oem1 to OemBackslash, and
        /// Space without Shift. It rejects all of these when Alt or Control is held. The optional
        /// NeedCanBeginEditKey handler can then veto the result.
        /// </summary>
        private bool CanBeginEditByKey(KeyEventArgs e)
        {
            // The F-key exclusion is needed because the letter test casts the key code to a char.
            // F1 is 112, which is 'p', so F1 to F11 would otherwise pass as letters. Shift+A
            // passes (KeyCode 65 is 'A', with no Alt or Control), while Shift+Space and Ctrl+A
            // fail.
            bool flag = ((char.IsLetterOrDigit((char)e.KeyCode) && !((e.KeyCode >= Keys.F1) && (e.KeyCode <= Keys.F24))) || (((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.Divide)) || (((e.KeyCode >= Keys.Oem1) && (e.KeyCode <= Keys.OemBackslash)) || ((e.KeyCode == Keys.Space) && (!e.Shift))))) && ((!e.Alt && !e.Control));
            if (flag && needCanBeginEditKeyHandler != null)
            {
                // Called only when the built-in test passed, so a handler can narrow the set of
                // accepted keys but never widen it.
                flag = needCanBeginEditKeyHandler(this, new NeedCanBeginEditKeyArgs(e));
            }
            return flag;
        }
        #endregion

        #region WndProc

        /// <summary>
        /// IME composition messages are copied to the editing control while it is active. The
        /// switch only breaks, so the base WndProc still processes every message, these two
        /// included.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {

                case 0x010d: // WM_IME_STARTCOMPOSITION
                case 0x010f: // WM_IME_COMPOSITION
                    if (this.IsEditingControlActive())
                    {
                        Valsano.Win32.User32DLL.SendMessage(this.editingControl.Handle, (uint)m.Msg, m.WParam.ToInt32(), m.LParam.ToInt32());
                    }
                    break;
            }

            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Both the key forwarding and the IME forwarding depend on this check: the panel must lack
        /// focus, and an editing control must be set and visible.
        /// </summary>
        private bool IsEditingControlActive()
        {
            return !this.Focused && this.editingControl != null && this.editingControl.Visible;
        }

        /// <summary>
        /// Gives handlers a chance to cancel, then copies the panel's ImeMode to the editing
        /// control and focuses it. Returns false when cancelled or when no editing control is set,
        /// and true after focusing.
        /// </summary>
        private bool BeginEditByKey()
        {
            bool flag = false;
            if (onBeginEditByKeyHandler != null)
            {
                // The flag starts false and is passed by reference. Any handler in the chain can
                // set it to true, and later handlers see the value left by earlier ones.
                onBeginEditByKeyHandler(ref flag);
            }
            if (flag || editingControl == null)
            {
                return false;
            }
            // ImeMode is copied before Focus so the editor starts with the input mode the panel
            // had while it held focus.
            editingControl.ImeMode = ImeMode;
            editingControl.Focus();
            return true;
        }


        #region イベント

        #region 表示

        /// <summary>
        /// PicturBoxの描画タイミングイベント
        /// </summary>
        [Description("PicturBoxの描画タイミング")]
        [Category("表示")]
        public event PaintEventHandler PicturePaint
        {
            // Adds a handler without a lock. The accessor reads the field, builds the combined
            // delegate, and CompareExchange stores it only if the field still holds the value that
            // was read. If another thread changed the field in the meantime, the loop retries with
            // the newer value.
            add
            {
                PaintEventHandler handler;
                PaintEventHandler paint = this.picturePaintHandler;
                do
                {
                    handler = paint;
                    PaintEventHandler value2 = (PaintEventHandler)Delegate.Combine(handler, value);
                    // CompareExchange returns the value it found. When that equals handler, the
                    // store succeeded and the loop ends.
                    paint = System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref this.picturePaintHandler, value2, handler);
                }
                while (paint != handler);
            }
            // Removal uses the same retry loop with Delegate.Remove. Removing a handler that was
            // never added leaves the field unchanged.
            remove
            {
                PaintEventHandler handler;
                PaintEventHandler paint = this.picturePaintHandler;
                do
                {
                    handler = paint;
                    // Removing the last handler leaves null in the field, which OnPicturePaint
                    // checks before invoking.
                    PaintEventHandler value2 = (PaintEventHandler)Delegate.Remove(handler, value);
                    paint = System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref this.picturePaintHandler, value2, handler);
                }
                while (paint != handler);
            }
        }

        #endregion


        #region マウス

        /// <summary>
        /// PicturBoxのMouseDownタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseDownタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseDown
        {
            // Uses the same compare-and-swap pattern as PicturePaint, here on the field that
            // OnPictureMouseDown invokes.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler mouseDown = this.pictureMouseDownHandler;
                do
                {
                    handler = mouseDown;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    mouseDown = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseDownHandler, value2, handler);
                }
                while (mouseDown != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler mouseDown = this.pictureMouseDownHandler;
                do
                {
                    handler = mouseDown;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    mouseDown = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseDownHandler, value2, handler);
                }
                while (mouseDown != handler);
            }
        }

        /// <summary>
        /// PicturBoxのMouseMoveタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseMoveタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseMove
        {
            // Uses the same lock-free add and remove loop, on the field raised for every mouse
            // move over the picture box.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler mouseMove = this.pictureMouseMoveHandler;
                do
                {
                    handler = mouseMove;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    mouseMove = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseMoveHandler, value2, handler);
                }
                while (mouseMove != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler mouseMove = this.pictureMouseMoveHandler;
                do
                {
                    handler = mouseMove;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    mouseMove = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseMoveHandler, value2, handler);
                }
                while (mouseMove != handler);
            }
        }

        /// <summary>
        /// PicturBoxのMouseUpタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseUpタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseUp
        {
            // Same retry pattern. Handlers run from OnPictureMouseUp with the picture box as
            // sender.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler mouseUp = this.pictureMouseUpHandler;
                do
                {
                    handler = mouseUp;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    mouseUp = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseUpHandler, value2, handler);
                }
                while (mouseUp != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler mouseUp = this.pictureMouseUpHandler;
                do
                {
                    handler = mouseUp;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    mouseUp = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseUpHandler, value2, handler);
                }
                while (mouseUp != handler);
            }
        }

        /// <summary>
        /// PicturBoxのPictureMouseClickタイミングイベント
        /// </summary>
        [Description("PicturBoxのPictureMouseClickタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseClick
        {
            // Same retry pattern, on the field invoked by OnPictureMouseClick.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler pictureMouseClick = this.pictureMouseClickHandler;
                do
                {
                    handler = pictureMouseClick;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    pictureMouseClick = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseClickHandler, value2, handler);
                }
                while (pictureMouseClick != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler pictureMouseClick = this.pictureMouseClickHandler;
                do
                {
                    handler = pictureMouseClick;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    pictureMouseClick = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseClickHandler, value2, handler);
                }
                while (pictureMouseClick != handler);
            }
        }

        /// <summary>
        /// PicturBoxのPictureMouseDoubleClickタイミングイベント
        /// </summary>
        [Description("PicturBoxのPictureMouseDoubleClickタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseDoubleClick
        {
            // Same retry pattern, on the field invoked by OnPictureMouseDoubleClick.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler pictureMouseDoubleClick = this.pictureMouseDoubleClickHandler;
                do
                {
                    handler = pictureMouseDoubleClick;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    pictureMouseDoubleClick = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseDoubleClickHandler, value2, handler);
                }
                while (pictureMouseDoubleClick != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler pictureMouseDoubleClick = this.pictureMouseDoubleClickHandler;
                do
                {
                    handler = pictureMouseDoubleClick;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    pictureMouseDoubleClick = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseDoubleClickHandler, value2, handler);
                }
                while (pictureMouseDoubleClick != handler);
            }
        }

        /// <summary>
        /// PicturBoxのMouseEnterタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseEnterタイミング")]
        [Category("マウス")]
        public event EventHandler PictureMouseEnter
        {
            // Same retry pattern, with the plain EventHandler type because enter and leave carry
            // no mouse data.
            add
            {
                EventHandler handler;
                EventHandler mouseEnter = this.pictureMouseEnterHandler;
                do
                {
                    handler = mouseEnter;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler, value);
                    mouseEnter = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.pictureMouseEnterHandler, value2, handler);
                }
                while (mouseEnter != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler mouseEnter = this.pictureMouseEnterHandler;
                do
                {
                    handler = mouseEnter;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler, value);
                    mouseEnter = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.pictureMouseEnterHandler, value2, handler);
                }
                while (mouseEnter != handler);
            }
        }


        /// <summary>
        /// PicturBoxのMouseLeaveタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseLeaveタイミング")]
        [Category("マウス")]
        public event EventHandler PictureMouseLeave
        {
            // Same retry pattern, with EventHandler, on the field invoked by OnPictureMouseLeave.
            add
            {
                EventHandler handler;
                EventHandler mouseLeave = this.pictureMouseLeaveHandler;
                do
                {
                    handler = mouseLeave;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler, value);
                    mouseLeave = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.pictureMouseLeaveHandler, value2, handler);
                }
                while (mouseLeave != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler mouseLeave = this.pictureMouseLeaveHandler;
                do
                {
                    handler = mouseLeave;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler, value);
                    mouseLeave = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.pictureMouseLeaveHandler, value2, handler);
                }
                while (mouseLeave != handler);
            }
        }


        /// <summary>
        /// PicturBoxのMouseWheelタイミングイベント
        /// </summary>
        [Description("PicturBoxのMouseWheelタイミング")]
        [Category("マウス")]
        public event MouseEventHandler PictureMouseWheel
        {
            // Same retry pattern. Wheel events come from the picture box's MouseWheel event.
            add
            {
                MouseEventHandler handler;
                MouseEventHandler mouseWheel = this.pictureMouseWheelHandler;
                do
                {
                    handler = mouseWheel;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Combine(handler, value);
                    mouseWheel = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseWheelHandler, value2, handler);
                }
                while (mouseWheel != handler);
            }
            remove
            {
                MouseEventHandler handler;
                MouseEventHandler mouseWheel = this.pictureMouseWheelHandler;
                do
                {
                    handler = mouseWheel;
                    MouseEventHandler value2 = (MouseEventHandler)Delegate.Remove(handler, value);
                    mouseWheel = System.Threading.Interlocked.CompareExchange<MouseEventHandler>(ref this.pictureMouseWheelHandler, value2, handler);
                }
                while (mouseWheel != handler);
            }
        }

        #endregion

        #region キー

        /// <summary>
        /// キー操作による編集開始タイミングイベント
        /// </summary>
        [Description("キー操作による編集開始タイミング")]
        [Category("キー")]
        public event OnBeginEditByKeyDelegate OnBeginEditByKey
        {
            // Same retry pattern. Handlers receive the cancel flag by reference from
            // BeginEditByKey.
            add
            {
                OnBeginEditByKeyDelegate handler;
                OnBeginEditByKeyDelegate onBeginEditByKey = this.onBeginEditByKeyHandler;
                do
                {
                    handler = onBeginEditByKey;
                    OnBeginEditByKeyDelegate value2 = (OnBeginEditByKeyDelegate)Delegate.Combine(handler, value);
                    onBeginEditByKey = System.Threading.Interlocked.CompareExchange<OnBeginEditByKeyDelegate>(ref this.onBeginEditByKeyHandler, value2, handler);
                }
                while (onBeginEditByKey != handler);
            }
            remove
            {
                OnBeginEditByKeyDelegate handler;
                OnBeginEditByKeyDelegate onBeginEditByKey = this.onBeginEditByKeyHandler;
                do
                {
                    handler = onBeginEditByKey;
                    OnBeginEditByKeyDelegate value2 = (OnBeginEditByKeyDelegate)Delegate.Remove(handler, value);
                    onBeginEditByKey = System.Threading.Interlocked.CompareExchange<OnBeginEditByKeyDelegate>(ref this.onBeginEditByKeyHandler, value2, handler);
                }
                while (onBeginEditByKey != handler);
            }
        }

        /// <summary>
        /// Handlers can veto a key that already passed the built-in test. The field is changed with
        /// the same retry pattern as the events above.
        /// </summary>
        [Description("キー操作による編集を開始して良いか問い合わせ。")]
        [Category("キー")]
        public event NeedCanBeginEditKeyDelegate NeedCanBeginEditKey
        {
            add
            {
                NeedCanBeginEditKeyDelegate handler;
                NeedCanBeginEditKeyDelegate needCanBeginEditKey = this.needCanBeginEditKeyHandler;
                do
                {
                    handler = needCanBeginEditKey;
                    NeedCanBeginEditKeyDelegate value2 = (NeedCanBeginEditKeyDelegate)Delegate.Combine(handler, value);
                    needCanBeginEditKey = System.Threading.Interlocked.CompareExchange<NeedCanBeginEditKeyDelegate>(ref this.needCanBeginEditKeyHandler, value2, handler);
                }
                while (needCanBeginEditKey != handler);
            }
            remove
            {
                NeedCanBeginEditKeyDelegate handler;
                NeedCanBeginEditKeyDelegate needCanBeginEditKey = this.needCanBeginEditKeyHandler;
                do
                {
                    handler = needCanBeginEditKey;
                    NeedCanBeginEditKeyDelegate value2 = (NeedCanBeginEditKeyDelegate)Delegate.Remove(handler, value);
                    needCanBeginEditKey = System.Threading.Interlocked.CompareExchange<NeedCanBeginEditKeyDelegate>(ref this.needCanBeginEditKeyHandler, value2, handler);
                }
                while (needCanBeginEditKey != handler);
            }
        }
        #endregion

        #endregion

        #region コント

        /// <summary>
        /// Creates the container, builds the picture box, and marks the panel selectable so it can
        /// take focus and receive keys. InitializeComponent must run before SetUp because SetUp
        /// passes components to MouseWheelProvider.
        /// </summary>
        public PictureScrollablePanel()
        {
            this.InitializeComponent();

            this.SetUp();

            // フォーカスを取得可能に設定する
            this.SetStyle(ControlStyles.Selectable, true);
        }

        /// <summary>
        /// Registers the panel with the given container, then runs the same setup. Unlike the
        /// parameterless constructor, it does not set the Selectable style. A null container throws
        /// when Add is called.
        /// </summary>
        public PictureScrollablePanel(IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();

            this.SetUp();
        }
        #endregion

        #region SetUp

        /// <summary>
        /// Virtual and called from the constructors, so an override runs before any derived
        /// constructor body. An override must still create pictureBox, because the Image and Cursor
        /// properties use it.
        /// </summary>
        protected virtual void SetUp()
        {
            // MouseWheelProviderオブジェクトをインスタンス化。
            mouseWheelProvider = new MouseWheelProvider(components);

            this.pictureBox = new ScrollPictureBox();
            this.pictureBox.BackColor = Color.White;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pbxImage";
            
            // PictureBoxパネルコントロールにフォーカスが無い状態でもマウスホイールイベントを使えるようにする。
            mouseWheelProvider.SetNoFocusMouseWheel(this, true );            

            // AutoSize makes the picture box follow the image size instead of the panel size.
            this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 0;
            // With TabStop off, tab navigation stops on the panel rather than on the child.
            this.pictureBox.TabStop = false;

            // Each picture box event is routed to a protected virtual OnPicture method. That
            // method raises the public event with the picture box, not the panel, as sender.
            this.pictureBox.MouseLeave += new EventHandler(this.OnPictureMouseLeave);
            this.pictureBox.MouseDown += new MouseEventHandler(this.OnPictureMouseDown);
            this.pictureBox.MouseMove += new MouseEventHandler(this.OnPictureMouseMove);
            this.pictureBox.MouseClick += new MouseEventHandler(this.OnPictureMouseClick);
            this.pictureBox.Paint += new PaintEventHandler(this.OnPicturePaint);
            this.pictureBox.MouseDoubleClick += new MouseEventHandler(this.OnPictureMouseDoubleClick);
            this.pictureBox.MouseUp += new MouseEventHandler(this.OnPictureMouseUp);
            this.pictureBox.MouseEnter += new EventHandler(this.OnPictureMouseEnter);
            this.pictureBox.MouseWheel += new MouseEventHandler(this.OnPictureMouseWheel);

            // Adding the box to Controls makes the panel its Parent, which ScrollPictureBox needs
            // when it forwards scroll messages.
            this.Controls.Add(this.pictureBox);
        }

        #endregion


        /// <summary>
        /// 編集コントロール
        /// </summary>
        public System.Windows.Forms.Control EditingControl
        {
            get
            {
                return this.editingControl;
            }
            set
            {
                // Setting null stops key-triggered editing, message forwarding and ImeMode
                // copying. A new control takes effect at the next check without any further setup.
                this.editingControl = value;
            }
        }


        #region OnWindow イベント系

        /// <summary>
        /// On entry the panel adopts the editing control's ImeMode. OnLeave writes the panel's mode
        /// back, so the two stay in step across focus changes.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (this.editingControl != null)
            {
                this.ImeMode = this.editingControl.ImeMode;
            }

            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (this.editingControl != null)
            {
                this.editingControl.ImeMode = this.ImeMode;
            }

            base.OnLeave(e);
        }

        #endregion

        #region OnPicture イベント系

        /// <summary>
        /// Attached to the picture box's Paint event in SetUp, so e.Graphics draws on the picture
        /// box. An override that skips this base call stops PicturePaint from firing.
        /// </summary>
        protected virtual void OnPicturePaint(object sender, PaintEventArgs e)
        {
            if (this.picturePaintHandler != null)
            {
                this.picturePaintHandler(sender, e);
            }
        }

        /// <summary>
        /// Each OnPicture method forwards the picture box's sender and arguments unchanged, and
        /// does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnPictureMouseDown(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseDownHandler != null)
            {
                this.pictureMouseDownHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseMove(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseMoveHandler != null)
            {
                this.pictureMouseMoveHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseUp(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseUpHandler != null)
            {
                this.pictureMouseUpHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseEnter(object sender, EventArgs e)
        {
            if (this.pictureMouseEnterHandler != null)
            {
                this.pictureMouseEnterHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseLeave(object sender, EventArgs e)
        {
            if (this.pictureMouseLeaveHandler != null)
            {
                this.pictureMouseLeaveHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseDoubleClickHandler != null)
            {
                this.pictureMouseDoubleClickHandler(sender, e);
            }
        }

        protected virtual void OnPictureMouseClick(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseClickHandler != null)
            {
                this.pictureMouseClickHandler(sender, e);
            }
        }

        /// <summary>
        /// Wheel events reach this method through the picture box's own MouseWheel event.
        /// </summary>
        protected virtual void OnPictureMouseWheel(object sender, MouseEventArgs e)
        {
            if (this.pictureMouseWheelHandler != null)
            {
                this.pictureMouseWheelHandler(sender, e);
            }
        }

        #endregion


        #region Dispose

        /// <summary>
        /// Disposes the container from InitializeComponent only when disposing is true. The picture
        /// box, added to Controls in SetUp, is left to base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // リソースに関する後始末
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネントデザイナーで生成されたコード

        /// <summary>
        /// Only creates the component container. It must run before SetUp, which hands the
        /// container to MouseWheelProvider.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region クラス

        /// <summary>
        /// PicturBoxにイベント値更新追加
        /// </summary>
        private class ScrollPictureBox : PictureBox
        {
            public ScrollPictureBox()
            {
            }

            /// <summary>
            /// Horizontal and vertical scroll messages are sent to the parent's handle and are not
            /// passed to the base PictureBox. Every other message is processed normally. Parent
            /// must be set, which SetUp ensures by adding the box to the panel's Controls.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case 0x0114: // WM_HSCROLL
                        // WParam is narrowed to a 32-bit unsigned value, while LParam is passed
                        // through unchanged.
                        Valsano.Win32.User32DLL.SendMessage(this.Parent.Handle, 0x0114, (UInt32)m.WParam.ToInt32(), m.LParam);
                        break;
                    case 0x0115: // WM_VSCROLL
                        Valsano.Win32.User32DLL.SendMessage(this.Parent.Handle, 0x0115, (UInt32)m.WParam.ToInt32(), m.LParam);
                        break;

                    default:
                        base.WndProc(ref m);
                        break;
                }
            }

        }

        #endregion
    }
}
