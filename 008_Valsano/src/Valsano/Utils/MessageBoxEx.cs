/*
 * Thin wrappers over MessageBox.Show that give every box the same caption, taken from
 * Application.ProductName each time a box is shown. Each overload passes its other arguments
 * through unchanged and returns the button the user chose.
 */
using System.Windows.Forms;

namespace Valsano.Utils
{
    /// <summary>
    /// アプリケーション名を表題にしてメッセージボックスを表示する。
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// メッセージボックスの表題（アプリケーション名）
        /// </summary>
        private static string Caption
        {
            // Read on every call rather than stored in a field.
            get { return Application.ProductName; }
        }

        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text, Caption);
        }

        public static DialogResult Show(IWin32Window owner, string text)
        {
            return MessageBox.Show(owner, text, Caption);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Caption, buttons, icon);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, Caption, buttons, icon, defaultButton);
        }
    }
}
