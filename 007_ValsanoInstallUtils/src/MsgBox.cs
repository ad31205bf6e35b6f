/*
 * Shows OK-only warning boxes, titled either with the running application's product name or with a
 * given application name.
 */
using System.Windows.Forms;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// メッセージボックス表示
    /// </summary>
    public static class MsgBox
    {
        /// <summary>
        /// 警告メッセージを表示する
        /// </summary>
        public static DialogResult ShowWrn(string msg)
        {
            return MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// アプリケーション名をタイトルとし、書式 {0} にアプリケーション名を入れた警告メッセージを表示する
        /// </summary>
        public static DialogResult ShowWrn(string fmtOrMsg, string appName)
        {
            // With format "{0} is running" and appName "X", the box shows "X is running" under the
            // title "X"; stray braces in the text make string.Format throw.
            return MessageBox.Show(string.Format(fmtOrMsg, appName), appName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
