/*
 * Shows modal message boxes owned by the current window, in a yes/no question form and an OK-only
 * warning form.
 */
using System.Windows.Forms;

namespace LorbeTra
{
    public static class DssAutoUpdateUtils
    {
        public static bool ShowQuestionMessage(
            string text,
            string caption = "確認")
        {
            // Returns true only when the answer is Yes.
            return ShowMessageBox(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
        public static void ShowWarningMessage(
            string text,
            string caption = "警告")
        {
            ShowMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private static DialogResult ShowMessageBox(
            string text,
            string caption,
            MessageBoxButtons btn,
            MessageBoxIcon icon)
        {
            // The first button is the default, so pressing Enter picks Yes in the question form
            // and OK in the warning form.
            return MessageBox.Show(
                OwnerWindow.Instance,
                text,
                caption,
                btn,
                icon,
                MessageBoxDefaultButton.Button1);
        }
    }
}
