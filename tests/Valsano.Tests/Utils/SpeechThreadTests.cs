/*
 * Runs speech playback and the two cancellable pools through their public members. Each assertion
 * waits on events, countdowns or spin waits, so it runs only after the background work it depends
 * on has signalled. The speech test stops a paused playback and expects a cancelled completion,
 * then plays a short text and expects a normal one. The task pool test holds its single worker on
 * a gate to fix the run order. The thread pool test reads the private thread table by reflection
 * to wait until one worker remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Speech.Synthesis;
using Valsano.Utils;
using Valsano.Utils.Speech;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Jobs 10 and 11: text-to-speech on the speech stand-in, cancellable background work.</summary>
    public class SpeechThreadTests
    {
        [Fact]
        public void KSSpeech_PlaySpeaksText_StopCancelsEvenWhenPaused()
        {
            // The handlers attached below are removed in the finally block, so they do not stay on
            // this instance when an assertion fails.
            KSSpeech speech = KSSpeechUtils.Speech();
            Assert.True(speech.ValidVoice());
            var started = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            bool cancelled = false;
            EventHandler<SpeakStartedEventArgs> onStart = (s, e) => started.Set();
            EventHandler<SpeakCompletedEventArgs> onDone = (s, e) => { cancelled = e.Cancelled; completed.Set(); };
            speech.SpeakStarted += onStart;
            speech.SpeakCompleted += onDone;
            try
            {
                // A 200-character text keeps speech running long enough for Pause and Stop to
                // arrive while it is still in progress.
                speech.Text = new string('あ', 200);
                speech.Play();
                // Every wait has a 5000 ms limit, so a synthesizer that never signals fails the
                // assertion instead of hanging the test.
                Assert.True(started.Wait(5000));
                speech.Pause();
                speech.Stop();   // 一時停止中でも取り消し、再開して準備完了に戻す
                Assert.True(completed.Wait(5000));
                Assert.True(cancelled);
                // The state is polled for up to 5 seconds because the completed event may fire
                // before the synthesizer has returned to Ready.
                Assert.True(SpinWait.SpinUntil(() => speech.State == SynthesizerState.Ready, 5000));

                // Without this reset, the next Wait would return at once on the first playback's
                // signal. The handler also overwrites cancelled, so the False check below reflects
                // only the second playback.
                completed.Reset();
                speech.Text = "ｶﾞｽ";
                speech.Play();
                Assert.True(completed.Wait(5000));
                Assert.False(cancelled);
            }
            finally
            {
                speech.SpeakStarted -= onStart;
                speech.SpeakCompleted -= onDone;
            }
        }

        [Fact]
        public void CancellableTaskPool_RunsQueuedItemsStacksFirstAndStopsOnRequest()
        {
            // With one worker, "first" holds the only thread while it waits on the gate. So
            // "queued" and "stacked" both wait in the pool until the gate opens, and the expected
            // order first, stacked, queued shows that a stacked item runs ahead of an earlier
            // queued one.
            var pool = new CancellableTaskPool(1);
            var order = new List<object>();
            var gate = new ManualResetEventSlim();
            var done = new CountdownEvent(3);
            WaitCallback work = s => { if ((string)s == "first") gate.Wait(5000); lock (order) order.Add(s); };
            WaitCallback finished = s => done.Signal();
            pool.QueueWorkItem(work, "first", finished, null);
            // Waiting for TaskCount 1 lets "first" be taken before the other two are added, so it
            // is not ordered against them.
            SpinWait.SpinUntil(() => pool.TaskCount == 1, 5000);
            pool.QueueWorkItem(work, "queued", finished, null);
            pool.StackWorkItem(work, "stacked", finished, null);
            gate.Set();
            Assert.True(done.Wait(10000));
            Assert.Equal(new object[] { "first", "stacked", "queued" }, order);

            // After Stop, a newly queued item is not run: it is still counted after 300 ms, and
            // only Clear removes it.
            pool.Stop();
            Assert.True(pool.IsStop);
            pool.QueueWorkItem(work, "later");
            Thread.Sleep(300);
            Assert.Equal(1, pool.GetTaskItemsCount());
            pool.Clear();
            Assert.Equal(0, pool.GetTaskItemsCount());

            // 終了時の処理が例外を投げても、次の作業は動く
            var single = new CancellableTaskPool(1);
            var ran = new ManualResetEventSlim();
            // The finished callback of the first item throws. The second item must still run,
            // which the ran event shows.
            single.QueueWorkItem(s => Thread.Sleep(100), null, s => { throw new InvalidOperationException("finished"); }, null);
            single.QueueWorkItem(s => ran.Set(), null);
            Assert.True(ran.Wait(5000));
        }

        [Fact]
        public void CancellableThreadPool_RunsEveryQueuedItem()
        {
            var pool = new CancellableThreadPool();
            var threads = (Hashtable)typeof(CancellableThreadPool).GetField("threads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
            var done = new CountdownEvent(5);
            var queued = new ManualResetEventSlim();
            int sum = 0;
            // 最初の作業は全件を積み、ほかの作業スレッドが抜けるまで待つ（作業を終えたスレッドは、抜けかけの別スレッドを数に入れて
            // 残りがあっても抜けることがある）。そのあと残りはすべて最初の作業のスレッドが拾う
            for (int i = 1; i <= 5; i++)
                pool.QueueWorkItem(s => { if ((int)s == 1) queued.Wait(10000); Interlocked.Add(ref sum, (int)s); done.Signal(); }, i);
            // Item 1 blocks on queued while the other workers leave; the table is locked while it
            // is counted.
            Assert.True(SpinWait.SpinUntil(() => { lock (threads) return threads.Count == 1; }, 10000));
            queued.Set();
            Assert.True(done.Wait(10000));
            // The values are 1+2+3+4+5 = 15, so the sum shows that every item ran once.
            Assert.Equal(15, sum);
        }
    }
}
