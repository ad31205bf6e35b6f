/*
 * Routes mouse-wheel input to registered controls that lack focus. Each instance subscribes to the
 * static ApplicationMessageHandler.AppMouseWheel event. CanExtend enters each Control in the
 * properties table with the flag off, and SetNoFocusMouseWheel turns the flag on. When an
 * unhandled wheel event arrives, FindControl looks for a flagged control under the pointer in the
 * active form. The handler then re-sends WM_MOUSEWHEEL straight to that control's window and marks
 * the event handled, so later handlers skip it. Dispose must run to detach from the static event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Valsano.Win32;

namespace Valsano.Controls
{
    /// <summary>
    /// フォーカスが無いコントロールでもマウスホイール・マウスオーバーでスクロールする機能を提供する
    /// </summary>
    [ProvideProperty("NoFocusMouseWheel", typeof(Control))]
    public class MouseWheelProvider : Component, IExtenderProvider
    {
        private const uint WM_MOUSEWHEEL = 0x020A;

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Maps each registered Control to a boxed bool flag. Hashtable enumeration order is not
        /// defined, so when two flagged controls lie under the pointer, whichever FindControl meets
        /// first wins.
        /// </summary>
        private Hashtable properties = null;

        public MouseWheelProvider()
        {
            // この呼び出しは、Windows.Forms コンポーネント デザイナで必要です。
            InitializeComponent();
            properties = new Hashtable();
            ApplicationMessageHandler.AppMouseWheel += new AppMouseEventHandler(EventHandlerEx_AppMouseWheel);
        }

        public MouseWheelProvider(System.ComponentModel.IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            properties = new Hashtable();
            ApplicationMessageHandler.AppMouseWheel += new AppMouseEventHandler(EventHandlerEx_AppMouseWheel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate over the same target and method compares equal, so this removes
                // the subscription added in the constructor. Without it the static event keeps
                // this instance reachable.
                ApplicationMessageHandler.AppMouseWheel -= new AppMouseEventHandler(EventHandlerEx_AppMouseWheel);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #region IExtenderProvider メンバ

        bool IExtenderProvider.CanExtend(object target)
        {
            if (target is Control)
            {
                AddControlContainer((Control)target);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void AddControlContainer(Control a)
        {
            if (!(properties.Contains(a)))
            {
                // Existing entries keep their flag, so repeated CanExtend calls do not reset a
                // value already set.
                properties.Add(a, false);
            }
        }

        [Category("MouseWheelProvider")]
        [Description("フォーカスがないときに、マウスホイールイベントを使用するか")]
        [DefaultValue(false)]
        public bool GetNoFocusMouseWheel(Control control)
        {
            // The control must already be in the table, through CanExtend or the setter; a missing
            // key returns null, and unboxing null throws.
            return (bool)properties[control];
        }
        public void SetNoFocusMouseWheel(Control control, bool value)
        {
            if (properties.Contains(control))
            {
                properties[control] = value;
            }
            else
            {
                properties.Add(control, value);
            }
        }

        #endregion

        void EventHandlerEx_AppMouseWheel(HandledMouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            Control a = FindControl(e.X, e.Y);
            if (a != null)
            {
                // wParam carries the delta in its high word with zero key-state bits, and lParam
                // packs X in the low word and Y in the high word. For example, a pointer at (300,
                // 200) gives lParam 300 + 200·65536 = 13107500.
                User32DLL.SendMessage(a.Handle, WM_MOUSEWHEEL, e.Delta << 16, e.X + (e.Y << 16));
                e.Handled = true;
            }
        }

        private Control FindControl(int posX, int posY)
        {
            // The event coordinates are treated as screen coordinates: PointToClient converts them
            // for each candidate.
            Point windowPt = new Point(posX, posY);
            foreach (Control key in properties.Keys)
            {
                Form keyContainsForm = key.FindForm();
                // Hidden forms, and MDI children that are not the active child of their container,
                // are skipped; a control with no form passes this test.
                if (keyContainsForm == null ||
                    (keyContainsForm.Visible &&
                    (keyContainsForm.IsMdiChild == false || keyContainsForm.Parent.FindForm().ActiveMdiChild == keyContainsForm)))
                {
                    //マウスオーバープロパティがtrueになっていて
                    //親コントロールが表示状態で
                    //フォーカスを持っていない
                    //Mdiの場合はアクティブなMDIコンテナの子要素
                    if ((bool)(properties[key]) && key.Visible
                        && !key.ContainsFocus && (key.Parent != null)
                        && !key.IsDisposed && key.TopLevelControl != null
                && key.TopLevelControl.Equals(Form.ActiveForm))
                    {
                        Point ctrlPt = key.PointToClient(windowPt);
                        if (key.ClientRectangle.Contains(ctrlPt))
                        {
                            return key;
                        }
                    }
                }
            }
            return null;
        }
    }
}
