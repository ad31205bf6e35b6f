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
        public void KSSpeech_PlayPauseResumeStop_ChangesStateAndRaisesEvents()
        {
            KSSpeech speech = KSSpeechUtils.Speech();
            Assert.Same(speech, KSSpeechUtils.Speech());
            Assert.True(speech.ValidVoice());
            Assert.Equal(speech.SynthList[0], speech.VoiceType);

            var states = new List<SynthesizerState>();
            var started = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            bool cancelled = false;
            EventHandler<StateChangedEventArgs> onState = (s, e) => { lock (states) states.Add(e.State); };
            EventHandler<SpeakStartedEventArgs> onStart = (s, e) => started.Set();
            EventHandler<SpeakCompletedEventArgs> onDone = (s, e) => { cancelled = e.Cancelled; completed.Set(); };
            speech.StateChanged += onState;
            speech.SpeakStarted += onStart;
            speech.SpeakCompleted += onDone;
            try
            {
                speech.Volume = 50;
                speech.Rate = 2;
                speech.Text = new string('あ', 200);
                speech.Play();
                Assert.True(started.Wait(5000));
                Assert.Equal(SynthesizerState.Speaking, speech.State);
                speech.Pause();
                Assert.Equal(SynthesizerState.Paused, speech.State);
                speech.Resume();
                Assert.Equal(SynthesizerState.Speaking, speech.State);
                speech.Stop();
                Assert.True(completed.Wait(5000));
                Assert.True(cancelled);

                completed.Reset();
                speech.Text = "ｶﾞｽ";
                speech.Play();
                Assert.True(completed.Wait(5000));
                Assert.False(cancelled);
                SpinWait.SpinUntil(() => speech.State == SynthesizerState.Ready, 5000);
                Assert.Equal(SynthesizerState.Ready, speech.State);
                lock (states)
                    Assert.Equal(new[] { SynthesizerState.Speaking, SynthesizerState.Paused, SynthesizerState.Speaking }, states.GetRange(0, 3).ToArray());
            }
            finally
            {
                speech.StateChanged -= onState;
                speech.SpeakStarted -= onStart;
                speech.SpeakCompleted -= onDone;
            }
        }

        [Fact]
        public void CancellableTaskPool_RunsQueuedItemsStacksFirstAndStopsOnRequest()
        {
            var pool = new CancellableTaskPool(1);
            var order = new List<object>();
            var gate = new ManualResetEventSlim();
            var done = new CountdownEvent(3);
            WaitCallback work = s => { if ((string)s == "first") gate.Wait(5000); lock (order) order.Add(s); };
            WaitCallback finished = s => done.Signal();
            pool.QueueWorkItem(work, "first", finished, null);
            SpinWait.SpinUntil(() => pool.TaskCount == 1, 5000);
            pool.QueueWorkItem(work, "queued", finished, null);
            pool.StackWorkItem(work, "stacked", finished, null);
            gate.Set();
            Assert.True(done.Wait(10000));
            Assert.Equal(new object[] { "first", "stacked", "queued" }, order);

            pool.Stop();
            Assert.True(pool.IsStop);
            pool.QueueWorkItem(work, "later");
            Thread.Sleep(300);
            Assert.Equal(1, pool.GetTaskItemsCount());
            pool.Clear();
            Assert.Equal(0, pool.GetTaskItemsCount());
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
            Assert.True(SpinWait.SpinUntil(() => { lock (threads) return threads.Count == 1; }, 10000));
            queued.Set();
            Assert.True(done.Wait(10000));
            Assert.Equal(15, sum);
        }
    }
}
