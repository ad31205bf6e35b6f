// Stand-in for Microsoft.Speech.Synthesis of the Microsoft Speech Platform 11 (Microsoft.Speech.dll,
// not served). Only the members the project calls. The synthesizer queues prompts, "speaks" each for
// a time that grows with its text length and shrinks with Rate, honours Pause/Resume/cancel and raises
// SpeakStarted, SpeakCompleted and StateChanged on its own worker thread, like the real one. No sound.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;

namespace Microsoft.Speech.Synthesis
{
    public enum SynthesizerState
    {
        Ready = 0,
        Speaking = 1,
        Paused = 2
    }

    public class VoiceInfo
    {
        internal VoiceInfo(string name, CultureInfo culture)
        {
            Name = name;
            Culture = culture;
        }

        public string Name { get; private set; }
        public CultureInfo Culture { get; private set; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo info)
        {
            VoiceInfo = info;
            Enabled = true;
        }

        public VoiceInfo VoiceInfo { get; private set; }
        public bool Enabled { get; set; }
    }

    /// <summary>Builds the text of a prompt from SSML fragments.</summary>
    public class PromptBuilder
    {
        private readonly StringBuilder m_Spoken = new StringBuilder();

        /// <summary>
        /// Adds SSML markup. Throws FormatException when the markup is not well formed. A
        /// &lt;sub alias="..."&gt; element is spoken as its alias.
        /// </summary>
        public void AppendSsmlMarkup(string ssmlMarkup)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml("<speak>" + ssmlMarkup + "</speak>");
            }
            catch (XmlException ex)
            {
                throw new FormatException(ex.Message, ex);
            }
            AppendSpoken(doc.DocumentElement);
        }

        private void AppendSpoken(XmlNode node)
        {
            // Only text, whitespace and the alias of a sub element reach the spoken text. Other
            // SSML such as break or prosody has no effect here, whereas the real Microsoft.Speech
            // synthesizer renders those elements.
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlElement el = child as XmlElement;
                if (el != null && el.Name == "sub" && el.HasAttribute("alias"))
                    m_Spoken.Append(el.GetAttribute("alias"));
                else if (el != null)
                    AppendSpoken(el);
                else if (child is XmlText || child is XmlWhitespace)
                    m_Spoken.Append(child.Value);
            }
        }

        internal string SpokenText { get { return m_Spoken.ToString(); } }
    }

    public class Prompt
    {
        /// <summary>
        /// The constructor is internal in this stub, so callers can only get a Prompt from
        /// SpeakAsync. The real Prompt class has public constructors that take text or a
        /// PromptBuilder.
        /// </summary>
        internal Prompt(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
        internal bool Cancelled { get; set; }

        public bool IsCompleted { get; internal set; }
    }

    public abstract class PromptEventArgs : AsyncCompletedEventArgs
    {
        internal PromptEventArgs(Prompt prompt, bool cancelled)
            : base(null, cancelled, prompt)
        {
            Prompt = prompt;
        }

        public Prompt Prompt { get; private set; }
    }

    public class SpeakStartedEventArgs : PromptEventArgs
    {
        internal SpeakStartedEventArgs(Prompt prompt) : base(prompt, false) { }
    }

    public class SpeakCompletedEventArgs : PromptEventArgs
    {
        internal SpeakCompletedEventArgs(Prompt prompt, bool cancelled) : base(prompt, cancelled) { }
    }

    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(SynthesizerState state, SynthesizerState previousState)
        {
            State = state;
            PreviousState = previousState;
        }

        public SynthesizerState State { get; private set; }
        public SynthesizerState PreviousState { get; private set; }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        /// <summary>Milliseconds spent on one character at Rate 0.</summary>
        private const int MillisecondsPerChar = 40;

        /// <summary>
        /// This stub always lists one fixed ja-JP voice, whatever is installed on the machine. The
        /// real GetInstalledVoices returns the voices installed on the system.
        /// </summary>
        private static readonly ReadOnlyCollection<InstalledVoice> s_Voices =
            new ReadOnlyCollection<InstalledVoice>(new[] { new InstalledVoice(new VoiceInfo("Stand-in Voice (ja-JP)", new CultureInfo("ja-JP"))) });

        private readonly object m_Sync = new object();
        private readonly Queue<Prompt> m_Queue = new Queue<Prompt>();
        private Thread m_Worker;
        private SynthesizerState m_State = SynthesizerState.Ready;
        private int m_Volume = 100;
        private int m_Rate;
        private VoiceInfo m_Voice = s_Voices[0].VoiceInfo;

        public event EventHandler<SpeakStartedEventArgs> SpeakStarted;
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public SynthesizerState State { get { lock (m_Sync) return m_State; } }

        public VoiceInfo Voice { get { return m_Voice; } }

        /// <summary>Output volume, 0 to 100.</summary>
        public int Volume
        {
            get { return m_Volume; }
            set
            {
                if (value < 0 || value > 100) throw new ArgumentOutOfRangeException("value");
                m_Volume = value;
            }
        }

        /// <summary>Speaking rate, -10 to 10.</summary>
        public int Rate
        {
            get { return m_Rate; }
            set
            {
                if (value < -10 || value > 10) throw new ArgumentOutOfRangeException("value");
                m_Rate = value;
            }
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            return s_Voices;
        }

        public void SelectVoice(string name)
        {
            foreach (InstalledVoice voice in s_Voices)
            {
                if (voice.VoiceInfo.Name == name)
                {
                    m_Voice = voice.VoiceInfo;
                    return;
                }
            }
            throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", "name");
        }

        /// <summary>
        /// The body is empty in this stub, and no sound is ever played. The real method routes
        /// synthesized speech to the default audio device.
        /// </summary>
        public void SetOutputToDefaultAudioDevice()
        {
        }

        public Prompt SpeakAsync(PromptBuilder promptBuilder)
        {
            Prompt prompt = new Prompt(promptBuilder.SpokenText);
            lock (m_Sync)
            {
                m_Queue.Enqueue(prompt);
                if (m_Worker == null)
                {
                    m_Worker = new Thread(Work) { IsBackground = true, Name = "SpeechSynthesizer" };
                    m_Worker.Start();
                }
                Monitor.PulseAll(m_Sync);
            }
            return prompt;
        }

        /// <summary>Cancels the queued prompts and the one being spoken.</summary>
        public void SpeakAsyncCancelAll()
        {
            lock (m_Sync)
            {
                foreach (Prompt p in m_Queue) p.Cancelled = true;
                if (m_Current != null) m_Current.Cancelled = true;
                Monitor.PulseAll(m_Sync);
            }
        }

        public void Pause()
        {
            ChangeState(s => s == SynthesizerState.Paused ? s : SynthesizerState.Paused);
        }

        public void Resume()
        {
            ChangeState(s => s != SynthesizerState.Paused ? s
                : (m_Current != null ? SynthesizerState.Speaking : SynthesizerState.Ready));
        }

        public void Dispose()
        {
            SpeakAsyncCancelAll();
            Resume();
        }

        #region worker
        private Prompt m_Current;

        private void ChangeState(Func<SynthesizerState, SynthesizerState> next)
        {
            SynthesizerState prev, now;
            lock (m_Sync)
            {
                prev = m_State;
                now = next(prev);
                m_State = now;
                Monitor.PulseAll(m_Sync);
            }
            if (now != prev && StateChanged != null)
                StateChanged(this, new StateChangedEventArgs(now, prev));
        }

        private void Work()
        {
            while (true)
            {
                Prompt prompt;
                lock (m_Sync)
                {
                    // A paused synthesizer holds its queue, cancelled prompts included.
                    while (m_State == SynthesizerState.Paused)
                        Monitor.Wait(m_Sync);
                    if (m_Queue.Count == 0)
                    {
                        m_Worker = null;
                        break;
                    }
                    prompt = m_Queue.Dequeue();
                    m_Current = prompt;
                }
                if (!prompt.Cancelled)
                {
                    ChangeState(s => s == SynthesizerState.Ready ? SynthesizerState.Speaking : s);
                    if (SpeakStarted != null) SpeakStarted(this, new SpeakStartedEventArgs(prompt));
                    Speak(prompt);
                }
                lock (m_Sync)
                {
                    while (m_State == SynthesizerState.Paused)
                        Monitor.Wait(m_Sync);
                    m_Current = null;
                    prompt.IsCompleted = true;
                }
                if (SpeakCompleted != null) SpeakCompleted(this, new SpeakCompletedEventArgs(prompt, prompt.Cancelled));
            }
            ChangeState(s => s == SynthesizerState.Speaking ? SynthesizerState.Ready : s);
        }

        /// <summary>Waits out the speaking time; paused time does not count.</summary>
        private void Speak(Prompt prompt)
        {
            // This stub computes speaking time from text length and Rate instead of from
            // synthesized audio. For example, 10 characters take 400 ms at Rate 0, about 133 ms at
            // Rate 10 (factor 1/3), and 1200 ms at Rate -10 (factor 3).
            double factor = Math.Pow(3.0, -m_Rate / 10.0);
            int remaining = (int)(prompt.Text.Length * MillisecondsPerChar * factor);
            lock (m_Sync)
            {
                while (remaining > 0 && !prompt.Cancelled)
                {
                    int start = Environment.TickCount;
                    bool speaking = m_State != SynthesizerState.Paused;
                    Monitor.Wait(m_Sync, speaking ? remaining : Timeout.Infinite);
                    if (speaking)
                        remaining -= Environment.TickCount - start;
                }
            }
        }
        #endregion
    }
}
