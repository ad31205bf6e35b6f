/*
 * Keeps one shared wait form that shows messages while installers run, and checks running
 * processes by their main window title. ShowWaitDialogs builds the form lazily and reuses it
 * across calls. CloseWaitDialogs closes it and forgets it, so the next show builds a fresh form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// インストーラ実行中の待機ダイアログと、ウィンドウタイトルによるプロセスの確認
    /// </summary>
    public static class ProcessUtils
    {
        /// <summary>
        /// Null or disposed means a new form has to be built.
        /// </summary>
        private static Form _waitDialog;

        /// <summary>
        /// 待機ダイアログをメッセージ付きで表示する（表示中ならメッセージのみ更新）
        /// </summary>
        public static void ShowWaitDialogs(string msg)
        {
            if (_waitDialog == null || _waitDialog.IsDisposed)
            {
                _waitDialog = new Form
                {
                    FormBorderStyle = FormBorderStyle.FixedToolWindow,
                    StartPosition = FormStartPosition.CenterScreen,
                    ClientSize = new Size(320, 80),
                    ControlBox = false,
                    ShowInTaskbar = false,
                    TopMost = true,
                };
                // The label is the form's only control, which is why Controls[0] carries the
                // message.
                _waitDialog.Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            }
            _waitDialog.Controls[0].Text = msg;
            if (!_waitDialog.Visible)
            {
                _waitDialog.Show();
            }
            // Pumps messages so the form paints even when the caller then blocks the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// 待機ダイアログを閉じる
        /// </summary>
        public static void CloseWaitDialogs()
        {
            if (_waitDialog != null && !_waitDialog.IsDisposed)
            {
                // A form shown with Show is disposed by Close and can't be reused, so the field is
                // cleared as well.
                _waitDialog.Close();
            }
            _waitDialog = null;
        }

        /// <summary>
        /// ウィンドウタイトルに指定の文字列（大文字小文字は区別しない）を含むプロセスがあるか
        /// </summary>
        public static bool ExistsProcessTtile(params string[] titleParts)
        {
            foreach (var process in Process.GetProcesses())
            {
                // Each Process is disposed after its check, including the one that returns true.
                using (process)
                {
                    string title;
                    // Processes whose title can't be read, such as ones that exit during the loop,
                    // are skipped.
                    try { title = process.MainWindowTitle; } catch (Exception) { continue; }
                    // Parts {"setup"} match a window titled "Product Setup"; an empty part matches
                    // any non-empty title.
                    if (!string.IsNullOrEmpty(title) && titleParts.Any(t => title.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
