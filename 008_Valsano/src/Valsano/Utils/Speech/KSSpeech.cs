/*
 * Speaks text through the speech synthesizer after rewriting it with a user-loaded word
 * dictionary. The constructor wires the synthesizer's three events to this class's own events,
 * sets defaults and lists the installed voice names. LoadDictionary fills SpeechDictionary with
 * entries ordered longest key first. Play passes Text through ReadConv, which widens characters
 * and wraps each dictionary match in an SSML sub element whose alias holds the replacement
 * reading, then speaks the result asynchronously with the current voice, volume and rate. Stop,
 * Pause and Resume act on the same synthesizer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Speech.Synthesis;
using System.IO;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Speech.AudioFormat;
using Valsano.Utils.XMLDic;
using Microsoft.VisualBasic;

namespace Valsano.Utils.Speech
{
	/// <summary>
	/// 音声読み上げを制御するクラス。
	/// ユーザーが定義した辞書ファイル（Valsano.Utils.Speech.Dictionary.xmlなど）を読み込んで、
	/// 読み上げ対象として指定されたテキスト（Valsano.Utils.Speech.User.xmlなど）を読み上げることができる
	/// </summary>
	public class KSSpeech
	{
		/// <summary>
		/// These are raised from the synthesizer's own events through the Internal handlers below,
		/// with the synthesizer as sender.
		/// </summary>
		public event EventHandler<SpeakStartedEventArgs> SpeakStarted;
		public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;
		public event EventHandler<StateChangedEventArgs> StateChanged;

		/// <summary>
		/// Captured once in the constructor; the VoiceType setter checks names against this list.
		/// </summary>
		private ReadOnlyCollection<InstalledVoice> _installedVoice;
		private List<string> _voiceList = new List<string>();
		private SpeechSynthesizer _synth = new SpeechSynthesizer();
		private Dictionary<string, string> _speechDictionaly;

		internal Dictionary<string, string> SpeechDictionary
		{
			get { return this._speechDictionaly; }
		}

		/// <summary>
		/// WindowsにインストールされているTTSエンジン一覧
		/// </summary>
		public string[] SynthList
		{
			get { return this._voiceList.ToArray(); }
		}

		private string _text;
		/// <summary>
		/// 読み上げ用テキスト
		/// </summary>
		public string Text
		{
			get { return this._text; }
			set { this._text = value; }
		}

		private int _volume;
		/// <summary>
		/// 読み上げ音声ボリューム [0 ～ 100]
		/// </summary>
		[Description("出力ボリューム[0 ～ 100]")]
		public int Volume
		{
			get { return this._volume; }
			set { this._volume = value; }
		}

		private int _rate;
		/// <summary>
		/// 読み上げ速度 [-10 ～ 10]
		/// </summary>
		[Description("読み上げ速度[-10 ～ 10]")]
		public int Rate
		{
			get { return this._rate; }
			set { this._rate = value; }
		}

		private string _voiceType;
		/// <summary>
		/// TTSエンジン種別
		/// </summary>
		[Description("使用する音声合成エンジン（TSSエンジン)")]
		public string VoiceType
		{
			get { return this._voiceType; }
			set
			{
				// A name that matches no installed voice is ignored, and the previous voice stays
				// selected.
				foreach (InstalledVoice voice in this._installedVoice)
				{
					if (voice.VoiceInfo.Name == value)
					{
						this._voiceType = value;
						break;
					}
				}
			}
		}

		private bool _oneDigit;
		/// <summary>
		/// 1桁づつ読むかどうか
		/// </summary>
		[Description("数値を一桁づつ読む")]
		public bool OneDigit
		{
			get { return this._oneDigit; }
			set { this._oneDigit = value; }
		}

		/// <summary>
		/// TTS 読み上げ文章作成コンストラクタ
		/// </summary>
		public KSSpeech()
		{
			this._synth.SpeakStarted += this.InternalSpeakStarted;
			this._synth.SpeakCompleted += this.InternalSpeakCompleted;
			this._synth.StateChanged += this.InternalStateChanged;

			this._speechDictionaly = new Dictionary<string, string>();

			// Volume and Rate are applied to the synthesizer only at the start of each Play call.
			this._volume = 10;
			this._rate = 0;

            this._installedVoice = this._synth.GetInstalledVoices();
            // The first installed voice becomes the default.
            this.VoiceType = this._installedVoice[0].VoiceInfo.Name;

            // TTSエンジン種別リストを作成
            this._voiceList.Clear();
            foreach (InstalledVoice voice in this._installedVoice)
            {
                this._voiceList.Add(voice.VoiceInfo.Name);
            }
		}

		/// <summary>
		/// TTS辞書ファイル読み込み
		/// </summary>
		/// <param name="filePath">辞書ファイルパス</param>
        /// <param name="isMerge">現在の辞書にマージするかどうか</param>
		public void LoadDictionary(string filePath, bool isMerge)
        {
			if (File.Exists(filePath) == false) { return; }
            try
            {
                Dictionary<string, string> dic;

                if (isMerge)
                {
                    // In merge mode a copy of the current entries is taken, and entries from the
                    // file replace any with the same key; for example, current {A: x} plus file
                    // {A: y, B: z} gives {A: y, B: z}.
                    dic = new Dictionary<string, string>(this._speechDictionaly);
                    Dictionary<string, string> lodDic = Valsano.Utils.XMLDic.XMLDictionary.XmlDeserialize<string, string>(filePath);
                    foreach (string key in lodDic.Keys)
                    {
                        if (dic.ContainsKey(key))
                        {
                            dic[key] = lodDic[key];
                        }
                        else
                        {
                            dic.Add(key, lodDic[key]);
                        }
                    }
                }
                else
                {
                    dic = Valsano.Utils.XMLDic.XMLDictionary.XmlDeserialize<string, string>(filePath);
                }
                List<KeyValuePair<string,string>> dicList = new List<KeyValuePair<string,string>>(dic);
                // KeyLengthComparer puts longer keys first, and the dictionary is refilled in that
                // order so that ReadConv, which takes the first key that matches, tries a longer
                // key before a shorter key it starts with.
                dicList.Sort(new KeyLengthComparer());

                // Clearing happens only after the file has loaded, so a load that throws
                // InvalidOperationException leaves the current dictionary as it was.
                this._speechDictionaly.Clear();

                foreach (KeyValuePair<string, string> kvp in dicList)
                {
                    this._speechDictionaly.Add(kvp.Key, kvp.Value);
                }

            }
            catch (InvalidOperationException)
            {
            }
		}

		/// <summary>
		/// 音声読み上げを停止
		/// </summary>
		public void Stop()
		{
			this._synth.SpeakAsyncCancelAll();
			// Resuming after the cancel keeps a synthesizer that Pause left paused from staying
			// paused.
			this._synth.Resume();
		}

		/// <summary>
		/// 音声読み上げを一時停止
		/// </summary>
		public void Pause()
		{
			this._synth.Pause();
		}

		/// <summary>
		/// 音声読み上げを再開
		/// </summary>
		public void Resume()
		{
			this._synth.Resume();
		}

		/// <summary>
		/// 音声読み上げの状態を取得
		/// </summary>
		public SynthesizerState State
		{
			get { return this._synth.State; }
		}

		/// <summary>
		/// TTSを使用して読み上げる
		/// </summary>
		public void Play()
		{
			string readText = this.ReadConv(this._text);
			// Text that is null, or that converts to nothing, is not spoken.
			if (readText == "") { return; }

			PromptBuilder builder = new PromptBuilder();
			try
			{
				builder.AppendSsmlMarkup(readText);
				// Any speech still queued or playing is cancelled so the new text starts at once;
				// exceptions from the markup or from voice selection are swallowed, and nothing is
				// spoken.
				this._synth.SpeakAsyncCancelAll();
				this._synth.SetOutputToDefaultAudioDevice();
				this._synth.SelectVoice(this.VoiceType);
				this._synth.Volume = this._volume;
				this._synth.Rate = this._rate;
				this._synth.SpeakAsync(builder);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 準備が出来ているか？
		/// 実行環境にTTSがインストールされているか？
		/// </summary>
		public bool ValidVoice()
		{
            // This queries the synthesizer again rather than using the list cached in the
            // constructor.
            return this._synth.GetInstalledVoices().Count > 0;
		}

        #region private関数

		private void InternalSpeakStarted(object sender, SpeakStartedEventArgs e)
		{
			if (SpeakStarted != null) { SpeakStarted(sender, e); }
		}

		private void InternalSpeakCompleted(object sender, SpeakCompletedEventArgs e)
		{
			if (SpeakCompleted != null) { SpeakCompleted(sender, e); }
		}

		private void InternalStateChanged(object sender, StateChangedEventArgs e)
		{
			if (StateChanged != null) { StateChanged(sender, e); }
		}

		/// <summary>
		/// テキストを指定された辞書の内容で音声読上げ形式に変換する
		/// </summary>
		private string ReadConv(string text)
		{
            // Dictionary keys are compared against the text after both conversions, so a key must
            // be written in full-width form to match.
            string conv = 電子納品StringUtility.ChgZenKana(text);

			conv = this.OneDigitConv(conv);

			StringBuilder sb = new StringBuilder();
			int pos = 0;
			// The text is scanned left to right: at each position the first matching key is
			// replaced and skipped over, and otherwise one character is copied. For example, if
			// the text starts with a 3-character key that itself begins with a 2-character key,
			// the 3-character key wins and pos moves to 3.
			while (pos < conv.Length)
			{
				bool matched = false;
				foreach (KeyValuePair<string, string> kvp in this._speechDictionaly)
				{
					// Keys are matched only against the original text, longest first, so an
					// inserted sub element is never searched again.
					if (kvp.Key.Length > 0 && pos + kvp.Key.Length <= conv.Length
						&& string.CompareOrdinal(conv, pos, kvp.Key, 0, kvp.Key.Length) == 0)
					{
						sb.Append("<sub alias=\"" + kvp.Value + "\">~~~</sub>");
						pos += kvp.Key.Length;
						matched = true;
						break;
					}
				}
				if (!matched) { sb.Append(conv[pos]); pos++; }
			}
			return sb.ToString();
		}

		/// <summary>
		/// テキストを全角に変換する
		/// </summary>
		private string OneDigitConv(string text)
		{
			if (text == null) { return "";}
			// VbStrConv.Wide turns narrow characters into their full-width forms; for example,
			// "12" becomes "１２".
			return Strings.StrConv(text, VbStrConv.Wide);
		}


        #endregion private関数

        private class KeyLengthComparer : IComparer<KeyValuePair<string, string>>
        {
            public int Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
            {
                // Orders by descending key length, with null keys last; comparing a 2-character
                // key with a 3-character key returns 3 - 2 = 1, which puts the shorter key after.
                if ((x.Key == null) && (y.Key == null)) return 0;
                if (x.Key == null) return 1;
                if (y.Key == null) return -1;

                return y.Key.Length - x.Key.Length;
            }
        }
	}
}
