/*
 * Sends the EM_SETIMESTATUS edit message with fixed arguments to a control's window; reading
 * Handle creates the window if needed.
 */
using Valsano.Win32;
using System.Windows.Forms;

namespace Valsano.Controls {
    public static class IMEUtils {
        public static void SetIMEFlagLostForcusConfirm(Control ctrl) {
            const uint EM_SETIMESTATUS = 0x00D8;

            User32DLL.SendMessage(ctrl.Handle, EM_SETIMESTATUS, 1, 5);
        }
    }
}
