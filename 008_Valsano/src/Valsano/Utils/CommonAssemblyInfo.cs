namespace Valsano.Utils {
	/// <summary>
	///  多重起動の防止を支援します。
	/// </summary>
	public class AdvancedMutex : System.IDisposable {
		private System.Threading.Mutex mutex;
		/// <summary>
		///  <see cref="AdvancedMutex"/> クラスのインスタンスを初期化し、多重起動を防止します。
		/// </summary>
		/// <param name="name"> 多重起動として認識するアプリケーション名 </param>
		/// <exception cref="System.UnauthorizedAccessException"> グローバル名前空間に名前空間名が指定された場合の例外 </exception>
		public AdvancedMutex(string name) {
			mutex = new System.Threading.Mutex(false, name);
			mutex.WaitOne();
		}
		/// <summary>
		///  オブジェクトを破棄します。
		/// </summary>
		public void Dispose() {
			mutex.ReleaseMutex();
			mutex.Close();
			mutex = null;
		}
		/// <summary>
		///  デストラクタの宣言
		/// </summary>
		~AdvancedMutex() {
			if(null != mutex)
				mutex.Close();
		}
	}
    /// <summary>
    /// アプリケーションの環境情報へのアクセスを簡易化
    /// </summary>
    public class ApplicationEnvironment {
        private string _title = "";
        private System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetEntryAssembly();
        private string _version = "";
        private string _applicationDate = "";
        /// <summary>
        /// 何もしないコンストラクタ
        /// </summary>
        public ApplicationEnvironment() {
        }

        /// <summary>
        /// アプリケーションのタイトル
        /// </summary>
        public string Title {
            get { return _title; }
        }
        /// <summary>
        /// アプリケーションのバージョン
        /// </summary>
        public string Version {
            get { return _version; }
        }
        /// <summary>
        /// アプリケーションの短いバージョン
        /// </summary>
        public string ShortVersion {
            get {
                if(_version == "")
                    return "";
                var lastIndexOf = _version.LastIndexOf('.');
                return _version.Remove(lastIndexOf, _version.Length - lastIndexOf);
                   }
        }
        /// <summary>
        /// アプリケーションの作成日
        /// </summary>
        public string Date {
            get { return _applicationDate; }
        }
        /// <summary>
        /// ファイルから環境情報を読み込み、動的に更新する
        /// </summary>
        /// <param name="sFileName">ファイル名</param>
        public void Load(string sFileName) {
            if (!System.IO.File.Exists(sFileName))
                throw new System.IO.FileNotFoundException("ファイルが見つかりません。\n[" + sFileName + "]");
            var ini = new Valsano.Utils.TreeIni.TreeIniFile();
            if (!ini.LoadFromFile(sFileName))
                throw new System.IO.FileLoadException("ファイルの読み込みに失敗しました。\n[" + sFileName + "]");
            Load_Title(ini);
            Load_Version(ini);
            Load_Date(ini);
        }
        /// <summary>
        /// ファイルからタイトルを読み込み
        /// </summary>
        /// <param name="ini">設定ファイル</param>
        private void Load_Title(Valsano.Utils.TreeIni.TreeIniFile ini) {
            _title = ini.ReadString("Title", "Title", "");
            if (_title == "")
                _title = ini.ReadString("Title", "Title", "");
            if (_title == "" && _assembly != null) {
                var att = (System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(_assembly, typeof(System.Reflection.AssemblyTitleAttribute));
                if (att != null)
                    _title = att.Title;
            }
        }
        /// <summary>
        /// ファイルから日付を読み込み
        /// </summary>
        /// <param name="ini">設定ファイル</param>
        private void Load_Date(Valsano.Utils.TreeIni.TreeIniFile ini) {
            _applicationDate = ini.ReadString("Version", "Date", "");
            if (_applicationDate == "") {
                var dt = System.IO.File.GetLastWriteTime(_assembly.Location);
                _applicationDate = dt.ToString("yyyy/MM/dd");
            }
        }
        /// <summary>
        /// ファイルからバージョンを読み込み
        /// </summary>
        /// <param name="ini">設定ファイル</param>
        private void Load_Version(Valsano.Utils.TreeIni.TreeIniFile ini) {
            _version = ini.ReadString("Version", "DispVersion", "");
            if (_version == "") {
                _version = ini.ReadString("Version", "Version", "");
                if (_version == "" && _assembly != null) {
                    var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(_assembly.Location);
                    if (versionInfo != null) {
                        var lastIndexOf = versionInfo.FileVersion.LastIndexOf('.');
                        _version = versionInfo.FileVersion.Remove(lastIndexOf, versionInfo.FileVersion.Length - lastIndexOf);
                    }
                }
            }else if(_version.ToUpper() == "HIDDEN") {
                _version = "";
            }
        }
    }
    public static class BackgroundWorkerUtils {
		private delegate void DispatchCallback(System.Windows.Forms.MethodInvoker method);
		/// <summary>
		/// バックグラウンドで処理したい<see cref="System.Windows.Forms.MethodInvoker">デリゲート</see>をメソッドの文字列で記載
		/// </summary>
		/// <param name="method"><see cref="System.Windows.Forms.MethodInvoker">バックグラウンドで処理したいデリゲート</see></param>
		public static void DoBackgroundAndCurrentDispatcher(System.Windows.Forms.MethodInvoker method) {
			DoBackground((sender, e) => DoCurrentDispatcher(method));
		}
		/// <summary>
		/// バックグラウンドで処理したい<see cref="System.Windows.Forms.MethodInvoker">デリゲート</see>をメソッドの文字列で記載,終了時のデリゲートも必要場合
		/// </summary>
		/// <param name="method"><see cref="System.Windows.Forms.MethodInvoker">バックグラウンドで処理したいデリゲート</see></param>
		/// <param name="stoped"><see cref="System.Windows.Forms.MethodInvoker">終了時に処理したいデリゲート</see></param>
		public static void DoBackgroundAndCurrentDispatcher(System.Windows.Forms.MethodInvoker method, System.Windows.Forms.MethodInvoker stoped) {
			DoBackground((sender, e) => DoCurrentDispatcher(method), stoped);
		}
		/// <summary>
		/// バックグラウンドで処理したい<see cref="System.Windows.Forms.MethodInvoker">デリゲート</see>をメソッドの文字列で記載,終了時のデリゲートも必要場合
		/// </summary>
		/// <param name="method"><see cref="System.Windows.Forms.MethodInvoker">バックグラウンドで処理したいデリゲート</see></param>
		/// <param name="stoped"><see cref="System.Windows.Forms.MethodInvoker">終了時に処理したいデリゲート</see></param>
		public static void DoBackgroundAndCurrentDispatcher(System.Windows.Forms.MethodInvoker method, System.ComponentModel.RunWorkerCompletedEventHandler stoped) {
			DoBackground((sender, e) => DoCurrentDispatcher(method), stoped);
		}
        /// <summary>
        /// バックグラウンドで処理したい<see cref="System.ComponentModel.DoWorkEventHandler">デリゲート</see>をメソッドの文字列で記載
        /// </summary>
        /// <param name="method"><see cref="System.ComponentModel.DoWorkEventHandler">バックグラウンドで処理したい</see>デリゲート</param>
        public static void DoBackground(System.ComponentModel.DoWorkEventHandler method) {
			DoBackground(method, () => { });
		}
		/// <summary>
		/// バックグラウンドで処理したい<see cref="System.ComponentModel.DoWorkEventHandler">デリゲート</see>をメソッドの文字列で記載,終了時のデリゲートも必要場合
		/// </summary>
		/// <param name="method"><see cref="System.ComponentModel.DoWorkEventHandler">バックグラウンドで処理したいデリゲート</see></param>
		/// <param name="stoped"><see cref="System.Windows.Forms.MethodInvoker">終了時に処理したいデリゲート</see></param>
		public static void DoBackground(System.ComponentModel.DoWorkEventHandler method, System.Windows.Forms.MethodInvoker stoped) {
			DoBackground(method, (sender, e) => stoped());
		}
		/// <summary>
		/// バックグラウンドで処理したい<see cref="System.ComponentModel.DoWorkEventHandler">デリゲート</see>をメソッドの文字列で記載,終了時のデリゲートも必要場合
		/// </summary>
		/// <param name="method"><see cref="System.ComponentModel.DoWorkEventHandler">バックグラウンドで処理したいデリゲート</see></param>
		/// <param name="stoped"><see cref="System.ComponentModel.RunWorkerCompletedEventHandler">終了時に処理したいデリゲート</see></param>
		public static void DoBackground(System.ComponentModel.DoWorkEventHandler method, System.ComponentModel.RunWorkerCompletedEventHandler stoped) {
			using(System.ComponentModel.BackgroundWorker dw = new System.ComponentModel.BackgroundWorker()) {
				dw.DoWork += method;
				dw.RunWorkerCompleted += stoped;
				dw.RunWorkerAsync();
			}
		}
		/// <summary>
		/// 呼び出し元Threadの<see cref="System.Windows.Threading.Dispatcher">Dispacher</see>を探し、アクセスを行います
		/// </summary>
		/// <param name="method">実行したいメソッド</param>
		public static void DoCurrentDispatcher(System.Windows.Forms.MethodInvoker method) {
			if(System.Windows.Application.Current == null) {
				DoIndefiniteDispatcher(method);
			}else {
				DoWinFormDispatcher(method);
			}
		}
		private static void DoIndefiniteDispatcher(System.Windows.Forms.MethodInvoker method) {
			System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
			var control = System.Windows.Forms.Control.FromHandle(process.MainWindowHandle);
			if(control != null && control.InvokeRequired) {
				control.Invoke(new DispatchCallback(DoIndefiniteDispatcher), new object[] { method });
			}else {
				method();
			}
		}
		private static void DoWinFormDispatcher(System.Windows.Forms.MethodInvoker method) {
			var dispacher = System.Windows.Application.Current.Dispatcher;
			if(dispacher.CheckAccess()) {
				method();
			}else {
				dispacher.Invoke(new DispatchCallback(DoWinFormDispatcher), new object[] { method });
			}
		}
	}
	/// <summary>
	///  電卓機能の操作をシンプル化します。
	/// </summary>
	public class CalculatorUtility {
		private const string valueError = "0";
		private const string valueOver = "E";
		private const string valueNan = "NaN (非数値)";
		private const int valueMaxLength = 15;
		/// <summary> 表示行１ </summary>
		private string _Value1 = valueError;
		/// <summary> 表示行２ </summary>
		private string _Value2 = valueError;
		/// <summary> 表示行１ </summary>
		public string Value1 {
			get { return _Value1; }
		}
		/// <summary> 表示行２ </summary>
		public string Value2 {
			get { return _Value2; }
		}

		private bool hasError {
			get {
				return (_Value1 == valueOver) || (_Value1 == valueNan) ||
						(_Value2 == valueOver) || (_Value2 == valueNan);
			}
		}

		private bool isFirstEdit = true;
		/// <summary> 数値入力処理中か </summary>
		private bool isNewValueEdit = true;
		public bool IsFirstEdit {
			get { return isFirstEdit; }
		}

		#region イベント定義
		public event ビュー描画デリゲート ビュー描画イベント;
		#endregion

		private Operator _Operator = Operator.None;

		/// <summary>
		///  画面の状態を初期状態へ戻します。
		/// </summary>
		public void Initialize() {
			_Value1 = valueError;
			_Value2 = valueError;
			isFirstEdit = true;
			isNewValueEdit = true;
			_Operator = Operator.None;
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}

		/// <summary>
		///  指定した演算を実行します。
		/// </summary>
		/// <param name="aValue1"> 値１ </param>
		/// <param name="aValue2"> 値２ </param>
		/// <param name="aOperator"> 演算子 </param>
		/// <returns> 演算結果 </returns>
		public string Calculate(string aValue1, string aValue2, Operator aOperator) {
			// 値１
			double dbValue1 = double.Parse(aValue1);
			// 値２
			double dbValue2 = double.Parse(aValue2);
			// 結果
			double dbResult = 0;

			switch(aOperator) {
				case Operator.Plus:
					dbResult = dbValue1 + dbValue2;
					break;
				case Operator.Minus:
					dbResult = dbValue1 - dbValue2;
					break;
				case Operator.Multiplication:
					dbResult = dbValue1 * dbValue2;
					break;
				case Operator.Devide:
					if(dbValue2 != 0) {
						dbResult = dbValue1 / dbValue2;
					} else {
						dbResult = 0;
					}
					break;
				default:
					dbResult = dbValue2;
					break;
			}
			// 小数対応
			int i = dbResult.ToString().IndexOf(".");
			int iLenfth = valueMaxLength;
			if(i > -1) {
				iLenfth -= (i + 1);
			} else {
				iLenfth = valueMaxLength - 2;
			}
			string strResult = dbResult.ToString("F" + iLenfth.ToString());
			strResult = strResult.TrimEnd(new char[] { '0' });
			strResult = strResult.TrimEnd(new char[] { '.' });
			if(strResult.Length > valueMaxLength) {
				return valueOver;
			}
			return strResult;
		}

		#region アクション
		/// <summary>
		///  Cボタン押下時の処理を行います。
		/// </summary>
		public void actionC() {
			this.Initialize();
		}
		/// <summary>
		///  CEボタン押下時の処理を行います。
		/// </summary>
		public void actionCE() {
			if(hasError) {
				return;
			}
			_Value1 = valueError;
			isNewValueEdit = true;
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}
		/// <summary>
		///  数字ボタン押下時の処理を行います。
		///  -- 0-9 のボタン押下を想定
		/// </summary>
		/// <param name="value"> 数値 </param>
		public void actionNumber(string value) {
			if(hasError) {
				return;
			}
			if(isNewValueEdit) {
				_Value1 = value;
				isNewValueEdit = false;
			} else {
				if(_Value1.Length < valueMaxLength) {
					_Value1 += value;
				}
			}
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}
		/// <summary>
		///  ゼロボタン押下時の処理を行います。
		/// </summary>
		public void action0() {
			if(hasError) {
				return;
			}
			if(isNewValueEdit) {
				_Value1 = "0";
			} else {
				if(_Value1.Length < valueMaxLength) {
					_Value1 += "0";
				}
			}
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}
		/// <summary>
		///  トリプルゼロボタン押下時の処理を行います。
		/// </summary>
		public void action000() {
			if(hasError) {
				return;
			}
			if(isNewValueEdit) {
				_Value1 = "0";
			} else {
				if(_Value1.Length < (valueMaxLength - 2)) {
					_Value1 += "000";
				}
			}
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}
		/// <summary>
		///  Dotボタン押下時の処理を行います。
		/// </summary>
		public void actionDot() {
			if(hasError) {
				return;
			}
			if(isNewValueEdit) {
				_Value1 = "0.";
				isNewValueEdit = false;
			} else {
				if((_Value1.Length < (valueMaxLength - 1)) &&
					(_Value1.IndexOf(".") == -1)) {
					_Value1 += ".";
				}
			}
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value1);
			}
		}
		/// <summary>
		///  演算子ボタン押下時の処理を行います。
		/// </summary>
		/// <param name="aOperator"> 演算子 </param>
		public void actionOperator(Operator aOperator) {
			if(hasError) {
				return;
			}
			if(!isNewValueEdit) {
				if(isFirstEdit) {
					_Value2 = _Value1;
					isFirstEdit = false;
				} else {
					_Value2 = this.Calculate(_Value2, _Value1, _Operator);
					if(ビュー描画イベント != null) {
						ビュー描画イベント(_Value2);
					}
				}
			}
			_Operator = aOperator;
			isNewValueEdit = true;
		}
		/// <summary>
		///  イコールボタン押下時の処理を行います。
		/// </summary>
		public void actionEqual() {
			if(hasError) {
				return;
			}
			_Value2 = this.Calculate(_Value2, _Value1, _Operator);
			isNewValueEdit = true;
			if(ビュー描画イベント != null) {
				ビュー描画イベント(_Value2);
			}
		}
		/// <summary>
		///  √ボタン押下時の処理を行います。
		/// </summary>
		public void actionSqrt() {
			if(hasError) {
				return;
			}
			if(isFirstEdit || !isNewValueEdit) {
				double dbValue = double.Parse(_Value1);
				dbValue = System.Math.Sqrt(dbValue);
				_Value1 = (double.IsNaN(dbValue)) ? valueNan : dbValue.ToString();
				if(ビュー描画イベント != null) {
					ビュー描画イベント(_Value1);
				}
			} else {
				double dbValue = double.Parse(_Value2);
				dbValue = System.Math.Sqrt(dbValue);
				_Value2 = (double.IsNaN(dbValue)) ? valueNan : dbValue.ToString();
				if(ビュー描画イベント != null) {
					ビュー描画イベント(_Value2);
				}
			}
		}
		/// <summary>
		///  %ボタン押下時の処理を行います。
		/// </summary>
		public void actionPercent() {
			if(hasError) {
				return;
			}
			if(_Operator != Operator.None) {
				double dbValue1 = double.Parse(_Value1) / 100;
				_Value1 = this.Calculate(_Value2, dbValue1.ToString(), Operator.Multiplication);
				isNewValueEdit = true;
				if(ビュー描画イベント != null) {
					ビュー描画イベント(_Value1);
				}
			}
		}
		/// <summary>
		///  ±ボタン押下時の処理を行います。
		/// </summary>
		public void actionPlusMinus() {
			if(hasError) {
				return;
			}
			if(isFirstEdit == true || !isNewValueEdit) {
				double dbValue = double.Parse(_Value1);
				dbValue = -dbValue;
				_Value1 = dbValue.ToString();
				if(ビュー描画イベント != null) {
					ビュー描画イベント(_Value1);
				}
			} else {
				double dbValue = double.Parse(_Value2);
				dbValue = -dbValue;
				_Value2 = dbValue.ToString();
				if(ビュー描画イベント != null) {
					ビュー描画イベント(_Value2);
				}
			}
		}
		#endregion
	}
	/// <summary>
	/// キューに積まれたタスクを次々にスレッドで実行するためのクラスです
	/// </summary>
	public class CancellableThreadPool {
		private ThreadStartEvaluator inner;
		private System.Collections.ArrayList queue = new System.Collections.ArrayList();
		private System.Collections.Hashtable threads = new System.Collections.Hashtable();
		private bool shutdown = false;
		/// <summary>
		/// 指定した判定クラスでスレッドの起動を検証します
		/// </summary>
		public CancellableThreadPool(ThreadStartEvaluator startEvaluator) {
			inner = startEvaluator;
		}
		/// <summary>
		/// 指定した数だけキューに保持しているタスクの量に応じて多重起動を検証します
		/// </summary>
		public CancellableThreadPool(int MaxDesiredQueued):this(new ThreadStartEvaluatorByQueueSize(MaxDesiredQueued)) {
		}
		/// <summary>
		/// キュー1件ごとにスレッドの多重起動を検証します
		/// </summary>
		public CancellableThreadPool():this(1) {
		}
		/// <summary>
		/// 具象化クラスのタスクを追加します
		/// </summary>
		/// <param name="callback">非同期メソッド</param>
		/// <param name="state">値のないオブジェクト</param>
		public void QueueWorkItem(System.Threading.WaitCallback callback, object state) {
			if(shutdown)
				return;
			lock(queue) {
				if(queue.Contains(callback) == false) {
					queue.Add(new ThreadRunInfo(callback, state));
				}
			}
			if(threads.Count == 0) {
				this.StartNewThread();
				return;
			}
			if(this.EvaluateThreadCreation(EvaluationReason.NewWorkItemQueued) == false) {
				this.StartNewThread();
			}
		}
		/// <summary>
		/// スレッド管理に追加し、初期起動を行います
		/// </summary>
		private void StartNewThread() {
			if(shutdown == false) {
				System.Threading.Thread smartThread = new System.Threading.Thread(new System.Threading.ThreadStart(WorkProc));
				lock(threads) {
					threads.Add(smartThread, null);
				}
				smartThread.Start();
			}
		}

		private void WorkProc() {
			ThreadRunInfo threadInfo = null;
			bool doesEvaluation = false;

			try {
				do {
					try {
						lock(queue) {
							if(queue.Count > 0) {
								//見つければ最初のアイテムをリストから脱出させる
								threadInfo = (ThreadRunInfo)queue[0];
								queue.Remove(threadInfo);
							} else
								threadInfo = null;
						}
						if(threadInfo != null) {
							//実行中のタスクをスレッドに記録する
							lock(threads) {
								threads[System.Threading.Thread.CurrentThread] = threadInfo;
							}
							threadInfo.StartTime = System.DateTime.Now;
							if(shutdown == false) {
								threadInfo.Callback(threadInfo.State);
							}
							threadInfo = null;
							lock(threads) {
								threads[System.Threading.Thread.CurrentThread] = null;
							}
						}
					} catch(System.Threading.ThreadAbortException) {
						lock(queue) {
							//スレッドが打ち切られたら、実行中だったタスクをキューへ戻す
							if(threadInfo != null)
								queue.Add(threadInfo);
							threadInfo = null;
						}
					}
					//スレッドの量を検証する
					if(shutdown == false)
						doesEvaluation = this.EvaluateThreadCreation(EvaluationReason.WorkItemCompleted);
					//キューにタスクが残っていて、停止中でなく、スレッドの終了を求められていなければ続行する
				} while(queue.Count > 0 && shutdown == false && doesEvaluation == false);
			}catch(System.Threading.ThreadAbortException) {
				lock(queue) {
					//スレッドが打ち切られたら、実行中だったタスクをキューへ戻す
					if(threadInfo != null) {
						queue.Add(threadInfo);
					}
				}
			}finally {
				lock(threads) {
					threads.Remove(System.Threading.Thread.CurrentThread);
				}
			}

		}

		/// <summary>
		/// 現在稼働中のスレッドを終了させます
		/// </summary>
		public void Stop() {
			shutdown = true;
			lock(threads) {
				foreach(System.Threading.Thread worker in threads.Keys) {
					worker.Abort();
				}
			}
		}
		/// <summary>
		/// スタックにタスクがあれば終了を一次解除します
		/// </summary>
		public void Start() {
			if(shutdown) {
				shutdown = false;
				EvaluateThreadCreation(EvaluationReason.QueueRestart);
				lock(queue) {
					if(queue.Count > 0)
						StartNewThread();
				}
			}
		}
		/// <summary>
		/// スレッドのタスクキューをクリアします
		/// </summary>
		public void Clear() {
			queue.Clear();
			threads.Clear();
			shutdown = false;
		}
		/// <summary>
		/// スレッドの管理クラスで、スレッドを追加するか検証し、必要なら追加を行います
		/// </summary>
		/// <param name="reason">検証を行う処理</param>
		/// <returns>現在のスレッドを終了させる場合は true</returns>
		private bool EvaluateThreadCreation(EvaluationReason reason) {
			int queueSize;
			lock(queue) {
				queueSize = queue.Count;
			}
			lock(threads) {
				System.Collections.Generic.List<System.Threading.Thread> allThreads = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<System.Threading.Thread>(threads.Keys));
				for(int i = 0; i < allThreads.Count; i++) {
					System.Threading.Thread thread = allThreads[i];
					//実行中のスレッドは検証の対象外
					if(thread.ThreadState == System.Threading.ThreadState.Running)
						continue;
					//判定クラスに現在の数値を渡し、スレッドの起動・停止を判定させる
					inner.CurrentlyQueuedWorkItems = queueSize;
					inner.CurrentlyRunningThreadCount = threads.Count;
					switch(inner.EvaluateThreadStartStop(reason)) {
						case EvaluationResult.FinishCurrentThreadWhenWorkItemCompleted:
							//スレッドをこれ以上使うな
							return true;
						case EvaluationResult.StartNewThread:
							//新規スレッドを起動しろ
							this.StartNewThread();
							break;
						case EvaluationResult.NoOperation:
						default:
							//ノープロブレム・計測条件に適合していない
							break;
					}

				}
			}
			return false;
		}
	}
	/// <summary>
	/// タスクの進行状態を把握します
	/// </summary>
	public class ThreadRunInfo {
		public System.Threading.WaitCallback Callback;
		public object State;
		public System.DateTime StartTime;
		/// <summary>
		/// コンストラクタ、カウントは起動時からとします
		/// </summary>
		/// <param name="wait">実行するメソッド</param>
		/// <param name="state">メソッドに渡す値</param>
		public ThreadRunInfo(System.Threading.WaitCallback wait, object state) {
			Callback = wait;
			State = state;
		}
	}
	/// <summary>
	/// スレッドの起動・停止を判定する基底クラス
	/// </summary>
	public abstract class ThreadStartEvaluator {
		public int CurrentlyRunningThreadCount;
		public int CurrentlyQueuedWorkItems;
		/// <summary>
		/// 検証可能の動作が継承先で行われます
		/// </summary>
		/// <param name="reason">どの検証かを予め知らせる</param>
		/// <returns>計測した結果</returns>
		public abstract EvaluationResult EvaluateThreadStartStop(EvaluationReason reason);
		protected ThreadStartEvaluator() {
		}
	}
	/// <summary>
	/// キューに保持しているタスクの量に対してスレッド数を判定します
	/// </summary>
	public class ThreadStartEvaluatorByQueueSize : ThreadStartEvaluator {
		private int m_MaxDesiredQueued = 2;
		/// <summary>
		/// 初期化処理を行います
		/// </summary>
		/// <param name="MaxDesiredQueued">キューがこの数より多かった場合にはスレッドの多重化を検討する</param>
		public ThreadStartEvaluatorByQueueSize(int MaxDesiredQueued) {
			m_MaxDesiredQueued = MaxDesiredQueued;
		}
		public int MaxDesiredQueued {
			get {
				return m_MaxDesiredQueued;
			}
		}
		/// <summary>
		/// 起動予測アルゴリズム
		/// </summary>
		/// <param name="reason">検証を行う処理</param>
		/// <returns>判定結果</returns>
		public override EvaluationResult EvaluateThreadStartStop(EvaluationReason reason) {
			if(this.CurrentlyRunningThreadCount == 0 ||
				this.CurrentlyRunningThreadCount < (this.CurrentlyQueuedWorkItems / this.MaxDesiredQueued)) {
				return EvaluationResult.StartNewThread;
			} else if(this.CurrentlyRunningThreadCount > 1 &&
						this.CurrentlyRunningThreadCount > (this.CurrentlyQueuedWorkItems / this.MaxDesiredQueued)) {
				return EvaluationResult.FinishCurrentThreadWhenWorkItemCompleted;
			}
			return EvaluationResult.NoOperation;
		}
	}
}
