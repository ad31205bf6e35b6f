/*
 * Shows BackgroundWorkerForm as a wait screen on its own STA background thread and closes it on
 * request. ShowWaitAnimation starts the thread and returns once the form object exists; while that
 * thread lives, later calls only change the message. CloseWaitAnimation sets closeEvent, which
 * lets the form's work handler return, then joins the thread until ShowDialog is over. The lock on
 * sync keeps the thread, event and form fields consistent between the two calls.
 */
using System.Threading;
using System.Windows.Forms;

namespace Valsano.Controls
{
    /// <summary>
    /// 処理中に待機画面 (BackgroundWorkerForm) を表示します。
    /// 呼び出し元のスレッドが処理で塞がっていても描画されるよう、画面は専用のスレッドで動かします
    /// </summary>
    public static class WaitAnimation
    {
        private static readonly object sync = new object();
        private static Thread thread;
        private static ManualResetEvent closeEvent;
        private static BackgroundWorkerForm form;

        /// <summary>
        /// 待機画面を表示します。表示中ならメッセージだけを変えます
        /// </summary>
        /// <param name="displaymessage">表示するメッセージ</param>
        public static void ShowWaitAnimation(string displaymessage)
        {
            lock (sync)
            {
                if (thread != null)
                {
                    BackgroundWorkerForm f = form;
                    if (f != null && f.IsHandleCreated)
                        f.BeginInvoke((MethodInvoker)delegate { f.Message = displaymessage; });
                    return;
                }
                ManualResetEvent ev = new ManualResetEvent(false);
                closeEvent = ev;
                ManualResetEvent created = new ManualResetEvent(false);
                thread = new Thread(() =>
                {
                    using (BackgroundWorkerForm f = new BackgroundWorkerForm())
                    {
                        f.Message = displaymessage;
                        // 待機画面の処理は、閉じる指示を待つことだけ
                        f.OnDoWork += (s, e) => ev.WaitOne();
                        // 処理の完了 (画面を閉じる) は必ずこの画面のスレッドで受ける
                        f.Load += (s, e) => SynchronizationContext.SetSynchronizationContext(new FormContext(f));
                        form = f;
                        // form is assigned before created is signalled, so it is set when
                        // ShowWaitAnimation returns, though its handle may appear only later
                        // inside ShowDialog.
                        created.Set();
                        f.ShowDialog();
                        form = null;
                    }
                });
                thread.IsBackground = true;
                // The apartment state has to be set before Start, because WinForms windows need
                // STA.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                created.WaitOne();
                // The handshake event is used once, so it is closed right away.
                created.Close();
            }
        }

        /// <summary>
        /// 投げられた処理を、画面を持つスレッドで実行する同期コンテキスト
        /// </summary>
        private class FormContext : SynchronizationContext
        {
            private readonly Control owner;

            public FormContext(Control owner)
            {
                this.owner = owner;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                owner.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                owner.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return new FormContext(owner);
            }
        }

        /// <summary>
        /// 待機画面を閉じ、閉じ終わるまで待ちます。表示していなければ何もしません
        /// </summary>
        public static void CloseWaitAnimation()
        {
            lock (sync)
            {
                if (thread == null) return;
                closeEvent.Set();
                // Blocks the caller until the screen thread has finished, so the form is gone
                // before the fields are reset.
                thread.Join();
                thread = null;
                closeEvent = null;
            }
        }
    }
}
