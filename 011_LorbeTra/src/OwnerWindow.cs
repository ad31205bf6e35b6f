/*
 * Supplies an owner handle for message boxes. It uses the application's active form when there is
 * one, otherwise the process main window handle, which is IntPtr.Zero when the process has no main
 * window.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace LorbeTra
{
    public class OwnerWindow : IWin32Window
    {
        public static readonly OwnerWindow Instance = new OwnerWindow();

        private OwnerWindow() { }

        public IntPtr Handle
        {
            get
            {
                var form = Form.ActiveForm;
                if (form != null)
                {
                    return form.Handle;
                }

                using (var current = Process.GetCurrentProcess())
                {
                    return current.MainWindowHandle;
                }
            }
        }
    }
}
