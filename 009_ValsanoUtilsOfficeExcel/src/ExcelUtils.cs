/*
 * Wraps Excel automation behind a plugin: the first time any method needs Excel, it loads a DLL
 * that implements IExcelInterface from a plugin folder and caches it in a static field, and every
 * instance it starts goes through that plugin. One hidden background instance is shared through a
 * static field, from GetBackApplication until QuitBackApplication. CombineExcelFiles,
 * PrintBackGround and CreateXPSFile all use that shared instance. ExecuteNewApplicationWaitFor
 * starts a visible Excel, hides and disables the caller's windows while it waits, and restores
 * them in every case. ImportBooks builds a temporary merged workbook with CombineExcelFiles and
 * then copies its sheets into the target. The remaining helpers convert A1 addresses, build valid
 * sheet names, measure printed pages, place pictures, split defined names and render a first-page
 * JPEG preview.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.IO.Compression;
using System.Xml.XPath;
using System.Diagnostics;

using Microsoft.Win32;

using Valsano.Utils.Office.Excel.Interface;
using Valsano.Drawing;
using Valsano.Win32;
using Valsano.Utils.Office;

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// Excelに関するユーティリティ
    /// </summary>
    public class ExcelUtils
    {
        /// <summary>
        /// Excelシートの名前の最大文字数アドレス
        /// <br/>※Excelのバージョンによって異なる場合あり。（Excel2003、Excel2010で共に31文字）
        /// </summary>
        public const int EXCEL_SHEETNAME_MAX_LENGTH = 31;
        /// <summary>
        /// Cached plugin shared by every method that starts Excel. FindExcelInterface() or
        /// IsValidInstalledExcelVersion fill it, and nothing here resets it, so the plugin found
        /// first stays in use for the rest of the process.
        /// </summary>
        static IExcelInterface mExcelInterface = null;

        #region プラグインの検索・使用
        /// <summary>
        /// Searches only while the cache is empty. The search shows a message box and throws when
        /// nothing usable is found, so the field then stays null and the next call searches again.
        /// </summary>
        private static IExcelInterface FindExcelInterface()
        {
            if (mExcelInterface == null)
            {
                mExcelInterface = FindActiveExcelInterface();
            }
            return mExcelInterface;
        }
        /// <summary>
        /// Searches in the mode that shows an error box and throws instead of returning null.
        /// </summary>
        static IExcelInterface FindActiveExcelInterface()
        {
            return FindExcelInterface(true);
        }

        /// <summary>
        /// プラグインのあるフォルダーのパスを指定します。
        /// </summary>
        /// <param name="path">プラグインのあるフォルダーのパス</param>
        public static void SetPluginPath(string path)
        {
            // Only stores the folder. A plugin already cached in mExcelInterface is kept, so this
            // has to run before the first search to change which DLLs are scanned.
            mPluginPath = path;
        }

        /// <summary>
        /// Holds an empty string until set; the first GetPluginPath call then replaces it with the
        /// executing assembly's folder.
        /// </summary>
        static private string mPluginPath = "";
        /// <summary>
        /// プラグインのあるフォルダーのパスを取得します。
        /// </summary>
        /// <returns>プラグインのあるフォルダーのパス</returns>
        public static string GetPluginPath()
        {
            if (mPluginPath == string.Empty)
            {
                // The folder is taken from the executing assembly's path through
                // PathString.GetPath and cached, so later reads skip the lookup.
                PathString pathString = new PathString(SystemEnvironmentUtility.GetAssemblyPathName(System.Reflection.Assembly.GetExecutingAssembly()));
                mPluginPath = pathString.GetPath();
            }
            return mPluginPath;
        }

        /// <summary>
        /// Scans the folder for DLLs matching the name pattern. It creates every public,
        /// non-abstract class that implements IExcelInterface and keeps an instance whose
        /// IsActiveVersion() is true. With isShowMessage true, a missing folder or no match shows
        /// an error box and then throws. With false, both cases return null quietly.
        /// </summary>
        static IExcelInterface FindExcelInterface(bool isShowMessage)
        {
            IExcelInterface iei = null;

            string exePath = GetPluginPath();
            if (!Directory.Exists(exePath))
            {
                if (isShowMessage)
                {
                    MessageBoxEx.Show("フォルダーが見つかりません。\n\n" + exePath, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw new Exception("IExcelInterface FindActiveExcelInterface : " + exePath + "のDLLロードに失敗しました");
                }
                else
                {
                    return null;
                }
            }

            // DLLs are visited in the order Directory.GetFiles returns them. The break below
            // leaves only the type loop of the current DLL, so a later DLL that also yields an
            // active instance replaces the earlier one in iei.
            string[] fileNames = Directory.GetFiles(exePath, "Valsano.Utils.Office.ExcelApplication*.dll");
            string typename = typeof(IExcelInterface).FullName;
            foreach (var dll in fileNames)
            {
                // Any failure while loading a DLL, listing its types, or creating or querying an
                // instance is swallowed, and that DLL is skipped.
                try
                {
                    Assembly asm = Assembly.LoadFrom(dll);
                    foreach (var type in asm.GetTypes())
                    {
                        //存在判定
                        if (type.IsClass && type.IsPublic && !type.IsAbstract && type.GetInterface(typename) != null)
                        {
                            // CreateInstance by full name needs a public parameterless
                            // constructor. IsActiveVersion lets the plugin itself decide whether
                            // it suits the installed Excel.
                            IExcelInterface tmpiei = (IExcelInterface)asm.CreateInstance(type.FullName);
                            if (tmpiei.IsActiveVersion())
                            {
                                iei = tmpiei;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (isShowMessage && iei == null)
            {
                MessageBoxEx.Show("Excelがインストールされていない\nまたは、お使いのExcelのバージョンではご使用になれません。\n\n" + exePath, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception("ExcelUtils FindExcelInterface : " + exePath + "有効なDLLがありませんでした。");
            }

            return iei;
        }
        #endregion

        #region Excelのバージョンに関する処理

        /// <summary>
        /// 現在のEXCELのバージョンが動作可能であるかを判別します（ExcelApplication2007はこの関数とExcelUtils.IsActiveExcelVersion関数でのチェックを行って下さい。）
        /// </summary>
        /// <returns>true:起動可能 false:動作保証出来ない</returns>
        public static bool IsValidInstalledExcelVersion()
        {
            // A plugin already cached counts as valid without asking it again.
            if (mExcelInterface != null)
                return true;

            // Quiet search: no box, no exception. The result is cached even when it is null, which
            // leaves the next FindExcelInterface() call free to search again with messages.
            mExcelInterface = FindExcelInterface(false);
            return (mExcelInterface != null);
        }

        /// <summary>
        /// 指定したExcelApplicationが実行可能かを調べます。現在はExcelApplication2007のみ使用します。
        /// </summary>
        /// <param name="ver">OfficeVersion.VERの値</param>
        /// <returns>true:実行可能 false:実行不可</returns>
        [Obsolete("ExcelApplication2007専用。OfficeVersionを使用してください。")]
        public static bool IsActiveExcelVersion(OfficeVersion.VER ver)
        {
            // Depends only on OfficeVersion.Is2007; the plugin is not consulted.
            return OfficeVersion.Is2007(ver);
        }

        /// <summary>
        /// 指定したExcelApplicationのExcelInterface継承クラスを作成する
        /// </summary>
        /// <param name="comObject">Com Objectのポインタ(IntPtr)</param>
        /// <returns>作成したExcelInterface継承クラス</returns>
        public static IExcelApplication CreateExcelApplication(object comObject)
        {
            // The first call may trigger the plugin search with its error box and exception.
            // Otherwise the existing COM object is wrapped by the plugin's own IExcelApplication
            // implementation.
            IExcelInterface excelInterface = FindExcelInterface();
            if (excelInterface != null)
            {
                return excelInterface.CreateExcelApplication(comObject);
            }
            return null;
        }
        #endregion

        #region バックグラウンドのExcel
        /// <summary>
        /// Shared hidden instance handed out by GetBackApplication and reused by CombineExcelFiles,
        /// PrintBackGround and CreateXPSFile. It is cleared by QuitBackApplication, or by
        /// QuitInvisibleApplication when that is given the same instance.
        /// </summary>
        static IExcelApplication mBackApplication = null;
        /// <summary>
        /// Worker started with each hidden instance created here. A new start overwrites the
        /// reference, and the completion handler sets it back to null.
        /// </summary>
        static BackgroundWorker bw = null;

        /// <summary>
        /// ダミーのExcelの取得メソッド。
        /// </summary>
        /// <remarks>ExcelのWorkBookを使用しない場合に使用する。プリントなどのWorkbookにデータが必要な処理の場合は使用しない。
        /// <br/>使用したら必ずQuitBackApplicationを実行する。
        /// <br/>デバックなどのために、Excelは完全には終了しないが、いったんQuitBackApplicationメソッドを通って終了する。</remarks>
        /// <returns>Excelのインスタンス</returns>
        public static IExcelApplication GetBackApplication()
        {
            // Starts one hidden instance through the plugin (empty file name, all four flags
            // false) only while none is cached. User interaction is switched off, and remote (DDE)
            // requests from other applications are ignored.
            if (mBackApplication == null)
            {
                mBackApplication = FindExcelInterface().ExecuteExcelApplication("", false, false, false, false);
                mBackApplication.Interactive = false;
                mBackApplication.IgnoreRemoteRequests = true;

                // Each time a new hidden instance is created, a background worker also runs
                // OnDoWorkEventHandler, which starts one more Excel instance and quits it after
                // about a second.
                bw = new BackgroundWorker();
                bw.DoWork += OnDoWorkEventHandler;
                bw.RunWorkerCompleted += OnRunWorkerCompletedEventHandler;
                bw.RunWorkerAsync(100);
            }
            return mBackApplication;
        }

        /// <summary>
        /// バックグラウンドで処理を行うExcelインスタンスの取得メソッド。
        /// </summary>
        /// <remarks>QuitInvisibleApplicationメソッドを呼んでExcelを終了すること。
        /// <br/>プリントなどのWorkbookが必要なExcel操作をバックグラウンドで行うことが出来る。</remarks>
        /// <returns>Excelのインスタンス</returns>
        public static IExcelApplication GetInvisibleApplication()
        {
            // Unlike GetBackApplication, every call starts a separate, uncached instance that also
            // launches the worker. The caller owns the result and must end it with
            // QuitInvisibleApplication.
            IExcelApplication excelApplication = FindExcelInterface().ExecuteExcelApplication("", false, false, false, false);
            excelApplication.Interactive = false;
            excelApplication.IgnoreRemoteRequests = true;

            bw = new BackgroundWorker();
            bw.DoWork += OnDoWorkEventHandler;
            bw.RunWorkerCompleted += OnRunWorkerCompletedEventHandler;
            bw.RunWorkerAsync(100);

            return excelApplication;
        }

        /// <summary>
        /// バックグラウンドで実行したかったら
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnDoWorkEventHandler(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread: it starts a further Excel through the plugin, switches
            // remote requests back on for it, waits one second, then quits and disposes it.
            // Nothing is passed back; an exception here ends up in the worker's completed event
            // arguments.
            IExcelApplication excelApplication = FindExcelInterface().ExecuteExcelApplication("", false, false, false, false);
            excelApplication.IgnoreRemoteRequests = false;
            System.Threading.Thread.Sleep(1000);
            excelApplication.Quit();
            excelApplication.Dispose();
            excelApplication = null;
        }

        /// <summary>
        /// バックグラウンドで実行完了したら
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnRunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            // Drops the worker reference once its short-lived instance is gone; the result and any
            // error in e are not inspected.
            bw = null;
        }

        /// <summary>
        /// GetBackApplicationメソッドで起動したExcelを終了する。
        /// </summary>
        public static void QuitBackApplication()
        {
            // Reverses the setup from GetBackApplication by switching remote requests back on
            // before Quit. Clearing the field makes the next GetBackApplication start a fresh
            // instance; with nothing cached, the call does nothing.
            if (mBackApplication != null)
            {
                mBackApplication.IgnoreRemoteRequests = false;
                mBackApplication.Quit();
                mBackApplication.Dispose();
                mBackApplication = null;
            }
        }

        /// <summary>
        /// GetInvisibleApplicationメソッドで起動したExcelを終了する。
        /// </summary>
        /// <param name="application">GetInvisibleApplicationメソッドで起動したExcelのインスタンス</param>
        public static void QuitInvisibleApplication(IExcelApplication application)
        {
            // A null argument does nothing.
            if (application == null)
                return;

            // If the caller passes the shared background instance, the cache is cleared so
            // GetBackApplication never returns an instance that has already been quit.
            if (mBackApplication == application)
                mBackApplication = null;
            if (application != null)
            {
                application.IgnoreRemoteRequests = false;
                application.Quit();
                application.Dispose();
                application = null;
            }
        }
        #endregion

        #region Excelを起動する
        /// <summary>
        /// Optional hooks for ExecuteNewApplicationWaitFor; any callback left null is skipped. The
        /// order is BeforeExcelExecute, BeforExcelShow (inside the plugin), ExcelExecuted, then
        /// AfterExcelShow.
        /// </summary>
        public class ExcelExecuteEvents
        {
            /// <summary>
            /// Excelを起動する前に呼ばれます。
            /// <br/>引数としてExcelのインスタンスは渡されません。
            /// </summary>
            ExecuteExcelProcess mBeforeExcelExecuteCallBack;
            /// <summary>
            /// Excelを起動する前に呼ばれます。
            /// <br/>引数としてExcelのインスタンスは渡されません。
            /// </summary>
            public ExecuteExcelProcess BeforeExcelExecuteCallBack
            {
                get { return mBeforeExcelExecuteCallBack; }
                set { mBeforeExcelExecuteCallBack = value; }
            }
            /// <summary>
            /// Excelを表示する直前に呼ばれる。非表示Excelが見つからなかった場合を除く。
            /// <br/>引数としてExcelのインスタンスが渡される。
            /// </summary>
            BeforeExcelShowDelegate mBeforExcelShowCallBack;
            /// <summary>
            /// Excelを表示する直前に呼ばれます。非表示Excelが見つからなかった場合を除きます。
            /// <br/>引数としてExcelのインスタンスが渡されます。
            /// </summary>
            public BeforeExcelShowDelegate BeforExcelShowCallBack
            {
                get { return mBeforExcelShowCallBack; }
                set { mBeforExcelShowCallBack = value; }
            }
            /// <summary>
            /// Excelを起動した直後に呼ばれます。
            /// <br/>引数としてExcelのインスタンスが渡されます。
            /// </summary>
            ExecuteExcelProcess mExcelExecutedCallBack;
            /// <summary>
            /// Excelを起動した直後に呼ばれます。
            /// <br/>引数としてExcelのインスタンスが渡されます。
            /// </summary>
            public ExecuteExcelProcess ExcelExecutedCallBack
            {
                get { return mExcelExecutedCallBack; }
                set { mExcelExecutedCallBack = value; }
            }
            /// <summary>
            /// Excelを表示した直後に呼ばれる。
            /// <br/>引数としてExcelのインスタンスが渡される。
            /// </summary>
            ExecuteExcelProcess mAfterExcelShowCallBack;
            /// <summary>
            /// Excelを表示した直後に呼ばれます。
            /// <br/>引数としてExcelのインスタンスが渡されます。
            /// </summary>
            public ExecuteExcelProcess AfterExcelShowCallBack
            {
                get { return mAfterExcelShowCallBack; }
                set { mAfterExcelShowCallBack = value; }
            }
        }
        /// <summary>
        /// Signature shared by three of the hooks. BeforeExcelExecuteCallBack is always invoked
        /// with null because no instance exists yet at that point.
        /// </summary>
        public delegate void ExecuteExcelProcess(IExcelApplication app);
        /// <summary>
        /// Excelを起動する。<br/>
        /// 「waitFor」に「true」が渡された場合のみ  Excel プロセスが終了するのを待ってから、このメソッドを終了します。<br/>
        /// 　【注意】「waitFor」に「true」が渡された場合、アプリケーションにとっては、「モーダル ダイアログが表示された状態」と同じになります。<br/>
        /// 　　　　　タブレットアプリ向け用との整合性として、「waitFor」を「true」指定でこのメソッドを使用するにあたり、<br/>
        /// 　　　　　「ws」がnull以外を引数に渡すことはアプリケーションの仕様として推奨しない。
        /// </summary>
        /// <param name="fileName">開くファイルの名前。空文字で渡すと起動のみになる</param>
        /// <param name="waitFor">「true」であれば、Exceが閉じられるまで、処理を待つ。「false」は、閉じられる前に元の処理を終了する。</param>
        /// <param name="waitani">波波クルクル波クルのポインタ</param>
        /// <param name="readOnly">読み取り専用で開くかどうか。</param>
        /// <param name="showUpdateLinks">リンクを最新に更新するかどうかのダイアログ表示をするかどうか。</param>
        /// <param name="mutexKey">このキーをロックする処理は、時間のかかるExcel起動処理中はブロックされる。</param>
        /// <param name="excelEvents">Excelを表示する前、表示した後などにハンドラを登録したい場合に使用する。</param>
        public static void ExecuteNewApplicationWaitFor(string fileName, bool waitFor, IWaitAnimation waitani, bool readOnly, bool showUpdateLinks, string mutexKey, ExcelExecuteEvents excelEvents)
        {
            // A null events argument is replaced with an empty set, so the callback checks below
            // only test each delegate.
            ExcelUtils.ExcelExecuteEvents events = excelEvents;
            if (events == null)
                events = new ExcelUtils.ExcelExecuteEvents();

            // main処理
            bool isEnableWindowBack = true;
            // Forms hidden for the wait, so the finally block can show exactly these again. It
            // stays null when waitFor is false.
            List<Form> visibleForms = null;
            // Captured before any window is hidden or disabled; its MainWindowHandle is disabled
            // during the wait and re-enabled in the finally block.
            Process callerProscess = Process.GetCurrentProcess();
            // SetForegroundWindowなどが処理されるため、Processはこのタイミングで取れなければならない。
            if (waitFor)
            {
                // 表示中の画面を非表示化
                visibleForms = new List<Form>();
                // Only top-level forms that are currently visible are hidden and recorded, so
                // forms the user had already hidden stay hidden afterwards.
                foreach (Form form in Application.OpenForms)
                {
                    if (form.TopLevel && form.Visible)
                    {
                        form.Visible = false;
                        visibleForms.Add(form);
                    }
                }

                //当該アプリケーションで上げたExcelの影響により、3秒間ほど、呼び出し元のFormも非アクティブになってしまう。システムの影響と考えられる。
                //回避策として、呼び出し元のアプリケーションのハンドルを取得し、uEnableメソッドにより、Enable状態を記憶しておき、期間終了後に再設定する。
                isEnableWindowBack = User32DLL.IsWindowEnabled(callerProscess.MainWindowHandle);
                // The enabled state saved just before is restored in finally, even when Excel
                // fails to start or an exception is shown.
                User32DLL.EnableWindow(callerProscess.MainWindowHandle, false);
            }

            // Process found after launch. It is used to bring Excel to the front and, with
            // waitFor, to block until it exits; it stays null when the lookup finds nothing.
            Process ep = null;

            try
            {
                #region mutexをロック
                Mutex mutex = null;
                // A named system mutex is opened only for editable opens with a non-empty key;
                // read-only opens skip it. It is closed as soon as Excel has started and the
                // executed callback has run.
                if (mutexKey != "" && !readOnly)
                {
                    mutex = new Mutex(false, mutexKey);
                    GC.KeepAlive(mutex);
                }
                #endregion

                #region 波波
                // The wait-animation text differs for read-only opens; the animation is shown only
                // when waitani is given.
                string animationSb = "";
                if (!readOnly)
                    animationSb = "Excel起動中・・・";
                else
                    animationSb = "閲覧用（編集不可）としてExcel起動中・・・";

                if (waitani != null)
                {
                    waitani.ShowWaitAnimation(animationSb);
                }
                #endregion

                IExcelApplication app = null;

                #region ドキュメントを開く
                try
                {
                    // Runs before the plugin starts Excel, with null as its argument.
                    if (events.BeforeExcelExecuteCallBack != null)
                        events.BeforeExcelExecuteCallBack(null);

                    // fileName may be empty to only start Excel. The plugin receives
                    // BeforExcelShowCallBack and calls it before showing the window, except in the
                    // case named in its summary.
                    app = FindExcelInterface().ExecuteExcelApplication(fileName, readOnly, showUpdateLinks, true, true, events.BeforExcelShowCallBack);
                    // A null instance is turned into an exception. The outer catch shows its
                    // message as a warning box, and both finally blocks still close the animation
                    // and restore the caller's windows.
                    if (app == null)
                    {
                        throw new Exception("Excelを起動できませんでした。");
                    }

                    // Maximizes the new window only on Excel 2013 and later, when the registry
                    // option says so; see SetMaximizedIfUseAvailableArea.
                    SetMaximizedIfUseAvailableArea(app);

                    if (events.ExcelExecutedCallBack != null)
                        events.ExcelExecutedCallBack(app);

                    if (mutex != null)
                    {
                        // FileBrowserの場合はExcelを開く時にMutex排他処理を終了させる必要があるので、ここで処理する。
                        mutex.Close();
                        mutex = null;
                    }

                    //アクティブにならないことがあるので無理やり
                    Application.DoEvents();
                    // FindExcelProcess matches on the window handle and may retry for many
                    // seconds. If it returns null, the foreground handling and the wait are
                    // skipped; if it throws, the outer catch shows the error.
                    ep = FindExcelProcess(app);

                    // Only the wrapper is disposed here. The process handle in ep is what the
                    // foreground and wait steps below use.
                    app.Dispose();
                }
                finally
                {
                    // Runs even when startup threw, so the animation is always closed whenever one
                    // was shown.
                    if (waitani != null)
                    {
                        waitani.CloseWaitAnimation();
                    }
                    // まれにExcelのプロセス取得に失敗するので、nullチェックする。
                    if (ep != null)
                    {
                        // ExcelSheetを最前面に持ってくる場合に、明示的に手前にも持って来る必要が生じるようになった Win8以降。
                        if (ep.MainWindowHandle != User32DLL.GetForegroundWindow())
                        {
                            SystemEnvironmentUtility.SetForegroundProsess(ep);
                            User32DLL.SetForegroundWindow(ep.MainWindowHandle);
                        }
                    }
                    // Invoked in finally, so it also runs when startup failed; in that case app is
                    // null.
                    if (events.AfterExcelShowCallBack != null)
                        events.AfterExcelShowCallBack(app);
                }
                #endregion

                #region アプリケーションの終了を待つ
                // Blocks the calling thread until the user closes Excel. If no process was found,
                // the method returns straight away even with waitFor true.
                if (waitFor)
                {
                    if (ep != null)
                    {
                        ep.WaitForExit();
                        ep.Close();
                        ep.Dispose();
                        ep = null;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the plugin search and the process
                // lookup, ends as a warning box; nothing reaches the caller.
                MessageBoxEx.Show(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                if (waitFor)
                {
                    // Restore order: the main window's enabled state first, then the hidden forms,
                    // then the current process is brought to the foreground.
                    User32DLL.EnableWindow(callerProscess.MainWindowHandle, isEnableWindowBack);

                    if (visibleForms != null)
                    {
                        foreach (Form form in visibleForms)
                        {
                            form.Visible = true;
                        }
                    }

                    SystemEnvironmentUtility.SetForegroundProsess(Process.GetCurrentProcess());
                }
            }
        }

        /// <summary>
        /// 引数に指定したExcelのプロセスを前面表示する。
        /// </summary>
        /// <param name="app">Excelのインスタンス。このExcelは起動済みである必要がある。</param>
        public static void SetForegroundExcelWindow(IExcelApplication app)
        {
            // May wait and retry inside FindExcelProcess before returning; if no process is found,
            // nothing is done.
            Process p = FindExcelProcess(app);
            if (p != null)
            {
                SystemEnvironmentUtility.SetForegroundProsess(p);
                User32DLL.SetForegroundWindow(p.MainWindowHandle);
            }
        }

        /// <summary>
        /// Excel起動直後、試行回数。
        /// </summary>
        static public int FindExcelProcessRetryCount = -1;
        /// <summary>
        /// Excelのプロセスを取得する。
        /// </summary>
        /// <param name="app">起動直後のExcelのインスタンス</param>
        /// <returns>Excelのプロセス</returns>
        public static Process FindExcelProcess(IExcelApplication app)
        {
            // Excel's window handle; a process named EXCEL whose MainWindowHandle equals it is the
            // one returned.
            IntPtr callAppActiveWinHandle = new IntPtr(app.Hwnd);
            Exception exception = null;

            // A negative FindExcelProcessRetryCount selects 50. The counter runs down to 0
            // inclusive, with a 500 ms sleep after each unsuccessful pass. The default therefore
            // makes 51 passes, about 25.5 seconds; a setting of 0 makes one pass and one sleep.
            for (int count = (FindExcelProcessRetryCount >= 0 ? FindExcelProcessRetryCount : 50); count >= 0; count--)
            {
                // Each pass takes a fresh process snapshot and checks it from the last entry to
                // the first.
                Process[] processEXCEL = System.Diagnostics.Process.GetProcessesByName("EXCEL");
                for (int index = processEXCEL.Length - 1; index >= 0; index--)
                {
                    Process process = processEXCEL[index];
                    // Reading MainWindowHandle can throw for a process that has exited or cannot
                    // be accessed. Only the first such exception is kept, and it is rethrown only
                    // when no pass finds a match.
                    try
                    {
                        if (process.MainWindowHandle == callAppActiveWinHandle)
                        {
                            return process;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!(exception is System.ComponentModel.Win32Exception) && exception == null)
                        {
                            exception = ex;
                        }
                    }
                }

                //利便性のために次のExcelが起動しているかどうかを待つ。
                System.Threading.Thread.Sleep(500);
            }

            //取得できなかった場合は例外を大事にあげる。
            if (exception != null)
                throw exception;

            // Null is returned only when every pass missed and no exception was recorded.
            return null;
        }
        #endregion

        #region Workbookに関する独自メソッド
        /// <summary>
        /// 列・行を指定してセルのアドレスを取得します。
        /// </summary>
        /// <param name="col">列番</param>
        /// <param name="row">行番</param>
        /// <param name="colMax">設定可能な列番の最大数</param>
        /// <param name="rowMax">設定可能な行番の最大数</param>
        /// <returns>セルのアドレス</returns>
        public static string CellAddress(int col, int row, int colMax, int rowMax)
        {
            // Both numbers are 1-based and checked against the caller's maximums, and out-of-range
            // values throw OverflowException before any conversion. Example: CellAddress(28, 12,
            // 16384, 1048576) returns "AB12".
            if (row < 1 || row > rowMax ||
                col < 1 || col > colMax)
            {
                throw new OverflowException(String.Format("col:{0}, row:{1} は無効な数値です。", col, row));
            }

            String columnString = GetColumunAddress(col, colMax);
            String rowString = GetRowAddress(row, rowMax);

            return columnString + rowString;
        }

        /// <summary>
        /// 列指定でアドレスを取得
        /// </summary>
        /// <param name="col">列番</param>
        /// <param name="colMax">設定可能な列番の最大数</param>
        /// <returns>列のアドレス</returns>
        public static string GetColumunAddress(int col, int colMax)
        {
            // Converts a 1-based column number to letters in base 26 with no zero digit. Each step
            // takes (n−1)%26 as the rightmost letter and (n−1)/26 as the remainder. For 28:
            // 27%26=1 gives 'B', then 27/26=1 gives 'A', so "AB". 26 yields "Z" in one step. The
            // conversion uses col alone; range checks are done by CellAddress.
            StringBuilder sb = new StringBuilder();
            int tmpInt = col;
            do
            {
                // A = 65 as ASCII
                int ascii = 65 + (tmpInt - 1) % 26;
                sb.Insert(0, Convert.ToChar(ascii));
                tmpInt = (tmpInt - 1) / 26;
            } while (tmpInt >= 1);

            return sb.ToString();
        }

        /// <summary>
        /// 行指定でアドレスを取得
        /// </summary>
        /// <param name="row">行番</param>
        /// <param name="rowMax">設定可能な行番の最大数</param>
        /// <returns>行のアドレス</returns>
        public static string GetRowAddress(int row, int rowMax)
        {
            // Plain decimal text with no padding; the row is not checked here.
            return row.ToString();
        }

        /// <summary>
        /// セル参照（A1スタイル）で使われている文字列（$A$1）のアドレスから、使用している列要素を算出して返します。
        /// </summary>
        /// <param name="address">セル参照(アドレスは必ず「$」の文字が２文字入ったものを渡すこと)</param>
        /// <returns>指定したアドレスの列番</returns>
        public static int GetColumnIndex(string address)
        {
            // Reads the letters between the first and last '$' as base 26, with A=1 through Z=26.
            // For "$AB$12", the text "AB" gives B=2×1 plus A=1×26, so 28. Letters must be
            // uppercase, since the arithmetic subtracts 'A'.
            int col = 0;
            int firstIndex = address.IndexOf("$");
            int lastIndex = address.LastIndexOf("$");
            string str = address.Substring(firstIndex + 1, lastIndex - firstIndex - 1);

            int base26 = 1;
            for (int i = str.Length - 1; i >= 0; i--)
            {
                col = col + (Convert.ToInt32(str[i]) - (int)'A' + 1) * base26;
                base26 = base26 * 26;
            }

            return col;
        }

        /// <summary>
        /// セル参照（A1スタイル）で使われている文字列（$A$1）のアドレスから、使用している列要素を算出して返します。
        /// 文字列の範囲検索の「:」記号を使用した文字列範囲に対応しています。
        /// 渡す文字列にアルファベットが含まれない場合は startCol = 1 , endCol = sheet.Columns.Count が返ります。（アドレスなしの＊検索）
        /// </summary>
        /// <param name="sheet">セル参照を行うワークシート（Countチェックを行うのみ参照利用）</param>
        /// <param name="address">セル参照(アドレスは必ず「$」の文字が２文字入ったものを使用した文字列で渡すこと)</param>
        /// <param name="startCol">指定したアドレス（範囲指定の場合は「:」記号の前の文字列の範囲）の列番</param>
        /// <param name="endCol">指定したアドレス（範囲指定の場合は「:」記号の後の文字列の範囲）の列番</param>
        public static void GetColumnIndexEx(IExcelSheet sheet, string address, out int startCol, out int endCol)
        {
            // Both outputs start at 0. With a single address and no ':', endCol is never assigned
            // and stays 0.
            startCol = 0;
            endCol = 0;

            // アドレスが設定されていないものは、すべて最大の範囲を返す
            if (!Regex.IsMatch(address, "[a-zA-Z]"))
            {
                startCol = 1;
                endCol = sheet.Columns.Count;
                return;
            }

            string[] addresses = address.Split(':');
            for (int i = 0; i < addresses.Length; i++)
            {
                int col = 0;
                int firstIndex = addresses[i].IndexOf("$");
                int lastIndex = addresses[i].LastIndexOf("$");
                // In a column-only part like "$C", the first and last '$' are the same, so the end
                // is moved to the string length and "C" is read. "$A$1:$C$5" and "$A:$C" both give
                // 1 and 3.
                if (firstIndex >= lastIndex)
                    lastIndex = addresses[i].Length;

                string str = addresses[i].Substring(firstIndex + 1, lastIndex - firstIndex - 1);
                int base26 = 1;
                for (int j = str.Length - 1; j >= 0; j--)
                {
                    col = col + (Convert.ToInt32(str[j]) - (int)'A' + 1) * base26;
                    base26 = base26 * 26;
                }

                // The first part sets startCol and every later part overwrites endCol, so with
                // more than two parts the last one wins.
                if (i == 0)
                    startCol = col;
                else
                    endCol = col;
            }
        }

        /// <summary>
        /// セル参照（A1スタイル）で使われている文字列（$A$1）のアドレスから、使用している行要素を算出して返します。
        /// </summary>
        /// <param name="address">セル参照(アドレスは必ず「$」の文字が２文字入ったものを渡すこと)</param>
        /// <returns>指定したアドレスの行番</returns>
        public static int GetRowIndex(string address)
        {
            // Everything after the last '$' is parsed as the row number: "$AB$12" gives "12",
            // which is 12. Convert.ToInt32 throws FormatException if anything other than digits
            // follows.
            int lastIndex = address.LastIndexOf("$");
            string str = address.Substring(lastIndex + 1, address.Length - lastIndex - 1);
            return Convert.ToInt32(str);
        }

        /// <summary>
        /// セル参照（A1スタイル）で使われている文字列（$A$1）のアドレスから、使用している行要素を算出して返します。
        /// 文字列の範囲検索の「:」記号を使用した文字列範囲に対応しています。
        /// 渡す文字列にアルファベットが含まれない場合は startRow = 1 , endRow = sheet.Rows.Count が返ります。（アドレスなしの＊検索）
        /// </summary>
        /// <param name="sheet">セル参照を行うワークシート（Countチェックを行うのみ参照利用）</param>
        /// <param name="address">セル参照(アドレスは必ず「$」の文字が２文字入ったものを使用した文字列で渡すこと)</param>
        /// <param name="startRow">指定したアドレス（範囲指定の場合は「:」記号の前の文字列の範囲）の行番</param>
        /// <param name="endRow">指定したアドレス（範囲指定の場合は「:」記号の前の文字列の範囲）の行番</param>
        public static void GetRowIndexEx(IExcelSheet sheet, string address, out int startRow, out int endRow)
        {
            startRow = 0;
            endRow = 0;

            // アドレスが設定されていないものは、すべて最大の範囲を返す
            if (!Regex.IsMatch(address, "[0-9]"))
            {
                startRow = 1;
                endRow = sheet.Rows.Count;
                return;
            }

            string[] addresses = address.Split(':');
            for (int i = 0; i < addresses.Length; i++)
            {
                int row = 0;
                int lastIndex = addresses[i].LastIndexOf("$");
                // Each part is read after its last '$': "$A$1:$C$5" gives 1 and 5. A single
                // address leaves endRow at 0, as in the column version.
                string str = addresses[i].Substring(lastIndex + 1, addresses[i].Length - lastIndex - 1);
                row = Convert.ToInt32(str);

                if (i == 0)
                    startRow = row;
                else
                    endRow = row;
            }
        }

        /// <summary>
        /// シートの最大列数を取得します。
        /// </summary>
        /// <param name="sheet">Excelのシート</param>
        /// <returns>Excelのシートの最大列数</returns>
        public static int GetMaxColIndex(IExcelSheet sheet)
        {
            // The same Columns.Count value that GetColumnIndexEx uses for its full-width case.
            return sheet.Columns.Count;
        }

        /// <summary>
        /// シートの最大行数を取得します。
        /// </summary>
        /// <param name="sheet">Excelのシート</param>
        /// <returns>Excelのシートの最大行数</returns>
        public static int GetMaxRowIndex(IExcelSheet sheet)
        {
            // The same Rows.Count value that GetRowIndexEx uses for its full-height case.
            return sheet.Rows.Count;
        }

        /// <summary>
        /// セルに格納出来る文字列形式に変換する。
        /// </summary>
        /// <param name="str">変換する文字列</param>
        /// <returns>セルに格納出来る文字列</returns>
        public static string GetTranslateCellData(string str)
        {
            // Builds the quoted form: every ASCII double quote and every full-width ” is doubled,
            // and the result is wrapped in ASCII quotes. Example: He"llo becomes "He""llo". An
            // empty input gives just two quotes.
            string cellData = "";
            foreach (char c in str)
            {
                if (c == '"')
                {
                    cellData += c + "\"";
                }
                else if (c == '”')
                {
                    cellData += c + "”";
                }
                else
                {
                    cellData += c;
                }
            }

            return "\"" + cellData + "\"";
        }

        /// <summary>
        /// セルに格納出来る文字列形式から通常形式に変換する。
        /// </summary>
        /// <param name="cellData">変換する文字列</param>
        /// <returns>実際のセルの文字列</returns>
        public static string GetTranslateString(string cellData)
        {
            // Undoes GetTranslateCellData for ASCII quotes. It strips one leading and one trailing
            // quote if present, then turns each "" pair into one ". Doubled full-width ” are left
            // doubled. The input must be non-empty, and must not be a lone quote, because both
            // ends are read by index.
            string str = cellData;
            if (str[0] == '"')
            {
                str = str.Remove(0, 1);
            }
            if (str[str.Length - 1] == '"')
            {
                str = str.Remove(str.Length - 1, 1);
            }

            // After a removal the string is one shorter and i moves past the quote that was kept,
            // so each pair collapses exactly once. Four inner quotes become two, not one.
            for (int i = 0; i < str.Length - 1; i++)
            {
                if (str[i] == '"' && str[i + 1] == '"')
                {
                    str = str.Remove(i + 1, 1);
                }
            }

            return str;
        }
        #endregion

        #region Workbookを結合する
        /// <summary>
        /// True only when the detected version is VER_2013_x86 or VER_2016_x86. Every other value,
        /// including VER_2016_x64, gives false.
        /// </summary>
        public static bool IsExcel2010Installed()
        {
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            return ver == OfficeVersion.VER.VER_2013_x86 || ver == OfficeVersion.VER.VER_2016_x86;
        }
        /// <summary>
        /// Excel2010のみに発生する問題によりExceptionが発生するかどうかを確認する。(http://support.microsoft.com/kb/2278013/ja)
        /// </summary>
        public static bool Is2010XLSX(IExcelBook targetBook)
        {
            // Combines the version check above with the book's XLSX format. The merge code uses it
            // to decide on intermediate saves, and ImportBooks uses it to refuse unsaved targets
            // when silent saving is requested.
            return IsExcel2010Installed() && targetBook.IsXLSXFileFormat();
        }
        /// <summary>
        /// 複数の Excel Book を結合する
        /// </summary>
        /// <param name="targetBook">対象ファイル</param>
        /// <param name="fileNames">結合する複数のファイル</param>
        /// <param name="errorFiles">エラーファイル</param>
        [Obsolete("Excel2010問題 http://support.microsoft.com/kb/2278013/ja への対応は noSilentSave オプションの有るオーバライド関数を使用してください。")]
        public static void ImportBooks(IExcelBook targetBook, List<string> fileNames, ref List<string> errorFiles)
        {
            // Obsolete overload with no passwords and noSilentSave true, so the saved-file check
            // and the intermediate saves are skipped.
            ImportBooks(targetBook, fileNames, null, null, true, ref errorFiles);
        }
        /// <summary>
        /// 複数の Excel Book を結合する
        /// </summary>
        /// <param name="targetBook">対象ファイル</param>
        /// <param name="fileNames">結合する複数のファイル</param>
        /// <param name="noSilentSave">SilentSave動作をさせないのであればtrueを指定する。</param>
        /// <param name="errorFiles">エラーファイル</param>
        public static void ImportBooks(IExcelBook targetBook, List<string> fileNames, bool noSilentSave, ref List<string> errorFiles)
        {
            // No passwords; the caller chooses whether silent saving applies.
            ImportBooks(targetBook, fileNames, null, null, noSilentSave, ref errorFiles);
        }
        /// <summary>
        /// 複数の Excel Book を結合する
        /// </summary>
        /// <param name="targetBook">対象ファイル</param>
        /// <param name="fileNames">結合する複数のファイル</param>
        /// <param name="readPasswords">結合する複数のファイルに対するオープンパスワード</param>
        /// <param name="writePasswords">結合する複数のファイルに対する書き込みパスワード</param>
        /// <param name="errorFiles">エラーファイル</param>
        [Obsolete("Excel2010問題 http://support.microsoft.com/kb/2278013/ja への対応は noSilentSave オプションの有るオーバライド関数を使用してください。")]
        public static void ImportBooks(IExcelBook targetBook, List<string> fileNames, List<string> readPasswords, List<string> writePasswords, ref List<string> errorFiles)
        {
            // Obsolete overload that passes the passwords through with noSilentSave true.
            ImportBooks(targetBook, fileNames, readPasswords, writePasswords, true, ref errorFiles);
        }
        /// <summary>
        /// 複数の Excel Book を結合する
        /// </summary>
        /// <param name="targetBook">対象ファイル</param>
        /// <param name="fileNames">結合する複数のファイル</param>
        /// <param name="readPasswords">結合する複数のファイルに対するオープンパスワード</param>
        /// <param name="writePasswords">結合する複数のファイルに対する書き込みパスワード</param>
        /// <param name="noSilentSave">SilentSave動作をさせないのであればtrueを指定する。</param>
        /// <param name="errorFiles">エラーファイル</param>
        public static void ImportBooks(IExcelBook targetBook, List<string> fileNames, List<string> readPasswords, List<string> writePasswords, bool noSilentSave, ref List<string> errorFiles)
        {
            //Excel2010の機能によって自動保存(SilentSave)を実現しているためSaveしていないファイルをAttachToするとクラッシュする
            if(!noSilentSave && Is2010XLSX(targetBook) && !File.Exists(targetBook.FullName))
            {
                // Thrown before anything is changed when silent saving is requested, the
                // version/XLSX check holds, and the target has no file on disk.
                throw new Exception("自動保存する場合は保存済みのブックに対してのみImport可能です。");
            }

            // 一時ファイルを結合した状態のファイルにして... その後開いて結合する
            // もともと開いている対象ファイルのオブジェクトが初期化されて使用できなくなることを防ぐために、一度対象ファイルを保存して閉じてから
            // ファイルを開き直す。
            // 一番最初のブックに関しては残す必要があり、再取得のタイミングは必須ではないが、ここで一度処理する。

            #region メインブックを開き直して保存
            EXCEL_DISPLAY_DRAWING_OBJECTS displayDrawType = targetBook.DisplayDrawingObjects;
            // Shapes are shown on the target during the merge; the original setting saved just
            // above is put back in finally.
            targetBook.DisplayDrawingObjects = EXCEL_DISPLAY_DRAWING_OBJECTS.XL_DISPLAYSHAPES;

            IExcelApplication targetApplication = targetBook.Application; //保存して閉じたブックからはApplicationを取得できないので、保存前に取得しておく。

            // Alerts are switched off for the merge and restored from this value in finally.
            bool alertBack = targetApplication.DisplayAlerts;
            // The target's format picks the temporary file's extension and the format of the
            // combined book.
            bool isXLSXBackFormat = targetBook.IsXLSXFileFormat();

            #region Excel2010かつXLSXの場合は、ブック結合時の描画を行わない。（Excel2010の不具合対策）
            OfficeVersion.VER tmpVer = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            // Screen updating is switched off except for XLSX targets on VER_2013_x86,
            // VER_2016_x86 or VER_2016_x64. The finally block sets it to true in every case, not
            // back to its earlier value.
            if (!isXLSXBackFormat || (tmpVer != OfficeVersion.VER.VER_2013_x86 && tmpVer != OfficeVersion.VER.VER_2016_x86 && tmpVer != OfficeVersion.VER.VER_2016_x64))
            {
                targetApplication.ScreenUpdating = false;
            }
            #endregion

            // 一時ファイルを作る
            PathString tmpPath = new PathString(LormedorEnvironmentWrapper.GetTempFileName());
            tmpPath.DeleteFile();
            tmpPath.SetExt(isXLSXBackFormat ? ".xlsx" : ".xls");

            string combineFile = tmpPath.Path;

            try
            {
                targetApplication.DisplayAlerts = false;

                bool ttt = false;
                // 一時ファイルを作って
                if (CombineExcelFiles(combineFile, isXLSXBackFormat, fileNames, readPasswords, writePasswords, ref errorFiles, ref ttt))
                {
                    // ファイルを開いて
                    var workNewBooks = targetApplication.Books;
                    // The combined file is opened in the target's own Excel instance rather than
                    // the background one, so its sheets can be copied straight into targetBook.
                    IExcelBook workCombineBook = workNewBooks.OpenNoUpdateLinks(combineFile);
                    if (workCombineBook != null)
                    {
                        // A count of one or less means only the combined book is open in that
                        // instance, so a fresh target book is created there to receive the sheets.
                        bool isTarNoBook = workNewBooks.Count <= 1;

                        int targetSheetCount = 0; // 結合台象ブックのシート数

                        if (isTarNoBook)
                        {
                            #region 新しいBookを作る。
                            // XLSX is chosen only when the original target was XLSX and the
                            // instance reports full XLSX support; otherwise the new book is XLS.
                            if (isXLSXBackFormat && targetApplication.UseXLSXFileState == ExcelUseXLSXFileState.CanUseAll)
                                targetBook = workNewBooks.AddXLSXBook();
                            else
                                targetBook = workNewBooks.AddXLSBook();

                            // Sheets are removed from the highest index down to 2, leaving one
                            // placeholder sheet with a fixed name that is dropped after the
                            // import.
                            targetSheetCount = targetBook.Sheets.Count;

                            // 要らないSheetを削除
                            for (int i = targetSheetCount; i >= 2; i--)
                            {
                                targetBook.Sheets.RemoveAt(i);
                            }

                            targetBook.Sheets[1].Name = "Lormedor_Sheet1"; // デバッグ用
                            #endregion
                        }

                        // <Excel2010対策＞
                        // ファイルから読み込んだ時のシート状態のままにすると、クラッシュする可能性があるため、
                        // 一度一連のシートをActiveにしてから情報をコピーするようにする。(Excel2010のみ)
                        if (isXLSXBackFormat && (tmpVer == OfficeVersion.VER.VER_2013_x86 || tmpVer == OfficeVersion.VER.VER_2016_x86 || tmpVer == OfficeVersion.VER.VER_2016_x64))
                        {
                            // Every sheet of the combined book is activated once, in order, before
                            // copying; the condition mirrors the screen-updating check above.
                            foreach (IExcelSheet s in workCombineBook.Sheets)
                            {
                                s.Activate();
                            }
                        }

                        #region データを目的ブックにインポートする
                        // Copies all sheets while keeping their visibility; null means no
                        // conflicting names are removed first.
                        AddSheets(targetBook, workCombineBook.Sheets, null); // INPUTにシート数が多いFileを入れた時に１バイト例外対策
                        #endregion

                        if (isTarNoBook)
                        {
                            #region 新しく作ったBookの時は余分にシートが入るので抜いておく。
                            // The placeholder was sheet 1 before the import, so removing index 1
                            // leaves only the imported sheets.
                            targetBook.Sheets.RemoveAt(1);
                            #endregion
                        }

                        // The temp book is closed only while other books remain open in the
                        // instance. Saved = true lets it close without a save prompt before
                        // finally deletes the file.
                        if (workNewBooks.Count > 1)
                        {
                            #region 一時ファイルをこの先もつかうことは出来ないので閉じておく。
                            // Under silent saving and the version/XLSX check, the target is saved
                            // before the temp book is closed.
                            if (!noSilentSave && Is2010XLSX(targetBook))
                                targetBook.Save();

                            workCombineBook.Saved = true;
                            workCombineBook.Close();
                            workCombineBook.Dispose();
                            #endregion
                        }
                    }
                    else
                    {
                        // If the combined file cannot be opened, this exception reaches the caller
                        // after finally has restored the settings and tried to delete the file.
                        throw new Exception("結合ファイルを開くことができませんでした。");
                    }
                }
            }
            finally
            {
                #region 一時ファイルを削除し、戻しておくものなどを戻す
                try
                {
                    // A failed deletion, for example when the file is still open, is ignored.
                    File.Delete(combineFile);
                }
                catch { }

                targetApplication.DisplayAlerts = alertBack;
                targetBook.DisplayDrawingObjects = displayDrawType;
                // Goes through targetBook.Application, which after the new-book branch belongs to
                // the replacement book.
                targetBook.Application.ScreenUpdating = true;
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// 複数のシートを結合して出力します。
        /// </summary>
        /// <param name="targetFileName">対象ファイル名</param>
        /// <param name="isXLSXTarget">出力形式がxlsxかxlsか判定</param>
        /// <param name="sourceFiles">結合するファイルをリストで指定</param>
        /// <param name="errorFiles">対象ファイル/エラーファイルを指定</param>
        /// <returns>true:結合成功 false:結合失敗</returns>
        public static bool CombineExcelFiles(string targetFileName, bool isXLSXTarget, List<string> sourceFiles, ref List<string> errorFiles, ref bool existsCanNotReleaseLink)
        {
            // Overload without passwords; see the full version.
            return CombineExcelFiles(targetFileName, isXLSXTarget, sourceFiles, null, null, ref errorFiles, ref existsCanNotReleaseLink);
        }

        /// <summary>
        /// 複数のシートを結合して出力します。パスワード付きファイルのコンバートの場合は、
        /// パスワードを呼び出し側で指定します。
        /// </summary>
        /// <param name="targetFileName">対象ファイル名</param>
        /// <param name="isXLSXTarget">出力形式がxlsxかxlsか判定</param>
        /// <param name="sourceFiles">結合するファイルをリストで指定</param>
        /// <param name="readPasswords">結合するファイルに対するオープンパスワード</param>
        /// <param name="writePasswords">結合するファイルに対する書き込みパスワード</param>
        /// <param name="errorFiles">対象ファイル/エラーファイルを指定</param>
        /// <returns>true:結合成功 false:結合失敗</returns>
        public static bool CombineExcelFiles(string targetFileName, bool isXLSXTarget, List<string> sourceFiles, List<string> readPasswords, List<string> writePasswords, ref List<string> errorFiles, ref bool existsCanNotReleaseLink)
        {
            // Works in the shared hidden instance, which is left running; callers end it with
            // QuitBackApplication.
            IExcelApplication excelApp = GetBackApplication();

            // Every source starts out listed as an error and is removed only once its sheets are
            // imported. Missing files and books rejected by ExcelConditionCheck stay in the list.
            errorFiles.AddRange(sourceFiles);

            bool retuenValue = false;

            try
            {
                // 新しいBookを作る
                IExcelBook targetBook = null;
                // XLSX only when it is requested and the instance supports it fully; otherwise an
                // XLS book is built, while the final save still follows isXLSXTarget.
                if (isXLSXTarget == true && excelApp.UseXLSXFileState == ExcelUseXLSXFileState.CanUseAll)
                {
                    targetBook = excelApp.Books.AddXLSXBook();
                }
                else
                {
                    targetBook = excelApp.Books.AddXLSBook();
                }
                if (targetBook == null)
                    return false;
                targetBook.DisplayDrawingObjects = EXCEL_DISPLAY_DRAWING_OBJECTS.XL_DISPLAYSHAPES;

                // 新しくBook作った直後は3つシートが存在するから余計なのを捨てる→【4月1日（月）にシートが3つできちゃうバク】
                int sheetCount = targetBook.Sheets.Count;
                // Removes every sheet but one; the remaining placeholder is deleted at the end if
                // anything was imported.
                while (targetBook.Sheets.Count > 1)
                {
                    targetBook.Sheets.RemoveAt(1);
                }

                // Fixed placeholder name, so sheets imported later do not collide with a default
                // name.
                targetBook.Sheets[1].Name = "Lormedor_Sheet1";

                // Under the version/XLSX check, the book is saved to the target path right away so
                // the later Save calls have a file behind them.
                if (Is2010XLSX(targetBook))
                    targetBook.SaveAsXLSX(targetFileName);

                // 結合する
                for (int i = 0; i < sourceFiles.Count; i++)
                {
                    if (File.Exists(sourceFiles[i]))
                    {
                        // Passwords match sources by position. A missing or shorter list gives
                        // empty strings, and with both empty the plain Open is used.
                        string readPassword = readPasswords != null && readPasswords.Count > i ? readPasswords[i] : "";
                        string writePassword = writePasswords != null && writePasswords.Count > i ? writePasswords[i] : "";

                        IExcelBook workBook;
                        if (string.IsNullOrEmpty(readPassword) && string.IsNullOrEmpty(writePassword))
                            workBook = excelApp.Books.Open(sourceFiles[i], true, false);
                        else
                            workBook = excelApp.Books.OpenWithPassword(sourceFiles[i], true, false, readPassword, writePassword);

                        List<string> conflictNames;
                        // The check decides whether the book may be imported and returns the sheet
                        // names that collide with the target. Those sheets are removed from the
                        // source before copying.
                        if (ExcelConditionCheck.CheckInputExternalBook(targetBook, workBook, out conflictNames))
                        {
                            AddSheets(targetBook, workBook.Sheets, conflictNames);
                            errorFiles.Remove(sourceFiles[i]);
                        }

                        if (workBook != null)
                        {
                            if (Is2010XLSX(targetBook))
                                targetBook.Save();

                            // Saved = true lets Close proceed without a save prompt, so the source
                            // file is left unchanged.
                            workBook.Saved = true;
                            workBook.Close();
                            workBook.Dispose();
                        }

                        //エラーの原因がExcel2010にあるため、最後にとどめのVisibleを外す操作を行う
                        if (excelApp.Visible == true)
                        {
                            // Hides the instance again after each source file.
                            excelApp.Visible = false;
                        }
                    }
                }

                // １シート以上あるかどうかを判定
                if (targetBook.Sheets.Count > 1)
                {
                    // マージしたので返り値をtrueにして返す
                    retuenValue = true;
                    // 最初のSheetを削除
                    targetBook.Sheets.RemoveAt(1);

                    // 一番左にある表示中Sheetを選択状態にする
                    foreach (IExcelSheet worksheet in targetBook.Sheets)
                    {
                        // With the placeholder gone, the first visible sheet is selected, so the
                        // saved file opens on it.
                        if (worksheet.Visible == true)
                        {
                            worksheet.Select();
                            break;
                        }
                    }

                    // RELEASELINKを使用可能かどうかで、リンク解除処理を分ける
                    if (targetBook.IsReleaseLinkSupport)
                    {
                        // If link release is supported, all external links are released and the
                        // flag reports false. Otherwise links are left in place and the flag
                        // reports whether any exist.
                        targetBook.ReleaseExcelLinkAll();
                        existsCanNotReleaseLink = false;
                    }
                    else
                    {
                        existsCanNotReleaseLink = targetBook.ExcelLinkExists;
                    }

                    // 最終的なファイルを保存
                    if (isXLSXTarget)
                        targetBook.SaveAsXLSX(targetFileName);
                    else
                        targetBook.SaveAsXLS(targetFileName);
                }

                // 新しく作ったBookの処理はここで終了
                targetBook.Close();
                // The temporary book is closed even when nothing was imported. In that case no
                // file is written, apart from the early SaveAsXLSX.
                targetBook.Dispose();
            }
            finally
            {
                //焼き払い
                if (excelApp.Visible == true)
                {
                    // Runs even on exceptions; the instance is only hidden, not quit.
                    excelApp.Visible = false;
                }
            }

            // True only when more than the placeholder existed, meaning at least one sheet was
            // imported and the file was saved.
            return retuenValue;
        }

        /// <summary>
        /// Appends every sheet of sourceSheets to targetBook while keeping each sheet's visibility.
        /// All sheets are made visible first and conflicting names are removed from the source.
        /// After the copy, the recorded flags are written back by position.
        /// </summary>
        private static void AddSheets(IExcelBook targetBook, IExcelSheets sourceSheets, List<string> conflictNames)
        {
            List<bool> targetVisible = new List<bool>();
            // Records each target sheet's flag and, as a side effect, leaves every target sheet
            // visible.
            GetSheetsVisible(targetBook.Sheets, targetVisible);

            List<bool> sourceVisible = new List<bool>();
            GetSheetsVisible(sourceSheets, sourceVisible);

            // DefinedNameの名称が同じファイルの場合、先にDefinedNameを削除しないと
            // 新しく追加したファイルのDefinedNameに干渉する。【バク,Ver1.4.5に】
            if (conflictNames != null)
            {
                int foundIndex;
                foreach (string name in conflictNames)
                {
                    foundIndex = sourceSheets.IndexOf(name);
                    // Sheet indexes are 1-based, so sheet n has its flag at list position n−1. A
                    // result of 0 or less means the sheet is not present and nothing is removed.
                    if (foundIndex > 0)
                    {
                        sourceSheets.RemoveAt(foundIndex);
                        sourceVisible.RemoveAt(foundIndex - 1);
                    }
                }
            }

            // Copied sheets start at beforeCount + 1. A target with 2 sheets that receives 3 gets
            // them at positions 3 to 5, and sourceVisible[0..2] is applied there.
            int beforeCount = targetBook.Sheets.Count;
            targetBook.Sheets.Add(sourceSheets);
            SetSheetsVisible(targetBook, beforeCount + 1, sourceVisible);
            // Source flags are restored first, then the target's own flags from sheet 1.
            SetSheetsVisible(targetBook, 1, targetVisible);
        }

        /// <summary>
        /// Null arguments make this a no-op.
        /// </summary>
        static void GetSheetsVisible(IExcelSheets sheets, List<bool> visibles)
        {
            if (sheets == null || visibles == null)
                return;

            foreach (IExcelSheet sheet in sheets)
            {
                visibles.Add(sheet.Visible);
                // Every sheet is left visible after this call; SetSheetsVisible puts the recorded
                // state back.
                sheet.Visible = true;
            }
        }

        /// <summary>
        /// Writes visibles[i] to sheet TopIndex + i and skips positions past the last sheet. A null
        /// or empty list does nothing.
        /// </summary>
        static void SetSheetsVisible(IExcelBook book, int TopIndex, List<bool> visibles)
        {
            IExcelSheets sheets = book.Sheets;

            if (visibles != null && visibles.Count > 0)
            {
                OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
                //Excel2013はコンバート時とかに操作が出来なくなるため、明示的に設定する。
                if (OfficeVersion.IsOver2013(ver))
                {
                    // On Excel 2013 and later, the instance's window is brought to the foreground
                    // and the book activated before any visibility is changed.
                    Valsano.Win32.User32DLL.SetForegroundWindow(new IntPtr(book.Application.Hwnd));
                    book.Activate();
                }

                for (int i = 0; i < visibles.Count; i++)
                {
                    int index = TopIndex + i;
                    if (index <= sheets.Count)
                        sheets[index].Visible = visibles[i];
                }
            }
        }

        /// <summary>
        /// ExcelSheetsのIndexOfメソッドで検索し、既存のシートと重複しないシート名を取得する。<br/>
        /// 重複する場合は末尾に「 (2)」などの番号を付ける。
        /// </summary>
        /// <param name="sheets">シートコレクション</param>
        /// <param name="sheetName">シート名（「名前をつけて保存」ダイアログに渡すシートの名称。拡張子はつけないこと。）</param>
        /// <returns>既存のシートと重複しないシート名。</returns>
        public static string GetValidSheetNameFormCheckedName(IExcelSheets sheets, string sheetName)
        {
            // Tries the plain name first, then "name (2)", "name (3)" and so on, since the suffix
            // only appears from i = 2.
            string nameIncrement = "";
            int i = 1;

            string result;
            while (true)
            {
                result = sheetName;
                if (i > 1)
                {
                    nameIncrement = " (" + i + ")";
                }

                // Shortens the base so that base plus suffix fits in 31 characters. A 30-character
                // name at i = 2 has the 4-character suffix " (2)", so the base is cut to 27 and
                // the result is 31. At i = 1, a 40-character name is cut to 31.
                if (result.Length + nameIncrement.Length > EXCEL_SHEETNAME_MAX_LENGTH)
                {
                    if (result.Length > EXCEL_SHEETNAME_MAX_LENGTH - nameIncrement.Length)
                    {
                        result = result.Remove(EXCEL_SHEETNAME_MAX_LENGTH - nameIncrement.Length); // 31文字以上の場合はシートが作れないので、31文字にしてOKを渡す
                    }
                }

                // An IndexOf result of zero or less is taken to mean no sheet has that name, so
                // the candidate is free.
                if (sheets.IndexOf(result + nameIncrement) <= 0)
                {
                    break;
                }

                // Returns an empty string instead of letting the counter overflow.
                if (i >= Int32.MaxValue)
                {
                    return "";
                }
                i++;
            }

            return result + nameIncrement;
        }

        /// <summary>
        /// ワークシートの名称制約に基づき、適正化します。
        /// </summary>
        public static string TranslateValidSheetName(string sheetName)
        {
            // Removes characters rejected by ExcelSheetNameKeyMask and strips leading and trailing
            // ASCII and full-width apostrophes. It also appends a space to the reserved name and
            // turns an empty result into one space. For example, 'Data' becomes Data if those
            // letters pass the mask. Length is not limited here; GetValidSheetNameFormCheckedName
            // does that.
            string result = sheetName;

            // 空の場合はスペースを返す
            if (string.IsNullOrEmpty(result))
            {
                return " ";
            }

            // 使用できない文字があったら削除
            for (int i = result.Length - 1; i >= 0; i--)
            {
                // Scanned from the end, so each removal leaves the positions still to be checked
                // unchanged.
                char c = result[i];
                if (!ExcelSheetNameKeyMask.IsValid(c))
                {
                    result = result.Remove(i, 1);
                }
            }

            // 最初の文字が’の場合は削除
            while (result.Length > 0 && "’\'＇".IndexOf(result[0]) >= 0)
            {
                result = result.Remove(0, 1);
            }

            // 最後の文字が’の場合は削除
            while (result.Length > 0 && "’\'＇".IndexOf(result[result.Length - 1]) >= 0)
            {
                result = result.Remove(result.Length - 1, 1);
            }

            //「履歴」という名称は作成出来ないので、
            //末尾にスペースを足す。
            if (result == "履歴")
            {
                result += " ";
            }

            // 文字が空になったらスペースをいれる
            if (result == "")
            {
                result = " ";
            }

            return result;
        }
        #endregion

        #region 画像単体を描画するワークシートを生成する場合に使う
        /// <summary>
        /// 画像ファイルを新しいWorkSheetに張り付けます。
        /// </summary>
        /// <param name="application">Excelアプリケーションファイルクラス</param>
        /// <param name="fileNames">挿入する画像ファイルパスを配列で指定します。画像ファイルタイプ（*.JPG,*.JPEG,*.BMP,*.PNG,*.TIF,*.TIFF,*.EMF,*.GIF,*.WMFのみExcelが対応済み。）</param>
        /// <param name="sheetName">新規に作成するWorkSheet名を指定します。</param>
        /// <param name="maxAdjust">アスペクト比維持で挿入画像を拡大して貼り付けます。</param>
        public static void WritePicturesNewSheet(IExcelApplication application, string[] fileNames, string sheetName, bool maxAdjust)
        {
            //ファイルが存在していない場合は、何もしない。
            if (fileNames.Length > 0)
            {
                // Works on the application's active book; the requested name is first made unique
                // and short enough.
                var targetBook = application.ActiveBook;
                var ss = targetBook.Sheets;
                var targetSheetName = GetValidSheetNameFormCheckedName(ss, sheetName);

                var pageOrientation = EXCEL_PAGE_ORIENTATION.XL_PORTRAIT;
                //見開きの大きさを算出する。
                System.IO.FileStream fs1 = new System.IO.FileStream(fileNames[0], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.Drawing.Image image = System.Drawing.Image.FromStream(fs1);
                var imageSize = image.Size; // image.PhysicalDimensionにすると失敗する
                if (imageSize.Width / image.HorizontalResolution > imageSize.Height / image.VerticalResolution)
                {
                    pageOrientation = EXCEL_PAGE_ORIENTATION.XL_LANDSCAPE;
                }
                else
                {
                    pageOrientation = EXCEL_PAGE_ORIENTATION.XL_PORTRAIT;
                }
                fs1.Close();

                var targetSheets = targetBook.Sheets;
                var worksheet = targetSheets.Add(targetSheetName);
                worksheet.PageSetup.Orientation = pageOrientation;
                // Every column is set to width 2 before measuring, so the page size found below
                // depends on that width.
                worksheet.Columns.ColumnWidth = 2;

                int pageRowCount = 0;
                int pageColCount = 0;

                // Measuring writes and clears probe cells on the new sheet and scrolls it back to
                // A1; see GetPageRowCount.
                pageRowCount = GetPageRowCount(worksheet);
                pageColCount = GetPageColCount(worksheet);

                var margin = 3; // なにかのマージン
                // Range covering one printed page. tmpWidth and tmpHeight derived from it form the
                // box that each picture is scaled to fit.
                var drawRange = worksheet.GetRange(1, 1, pageColCount, pageRowCount);
                var tmpWidth = drawRange.Width - (margin * 2);
                var tmpHeight = drawRange.Height - 1; // ページ番号のふってある行

                //新しいシートを作成して、1ページ分の高さに対して、貼る写真を縮めます。
                var pageCount = 0;
                for (int i = 0; i < fileNames.Length; i++)
                {
                    System.IO.FileStream fs = new System.IO.FileStream(fileNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.Drawing.Image img = System.Drawing.Image.FromStream(fs);
                    //二次元状の画像の大きさを取得（ptに変換する=>Ctrl＋Dキーで測定した値と、wriiteShapedImage.Width,writeShapedImage.Heightの挙動が同じになるため)
                    double imgWidth = img.Size.Width * 72d / 96d;
                    // Pixel sizes become points at a fixed 96 DPI whatever the file's own
                    // resolution, so 960 px becomes 720 pt.
                    double imgHeight = img.Size.Height * 72d / 96d;
                    fs.Close();

                    // The larger of the two overflow ratios is used, and pictures are only ever
                    // shrunk. Example: 720×360 pt into a 500×700 box gives coef 1.44, so the
                    // picture is placed at 500×250. A smaller picture keeps its size.
                    var coef = Math.Max(imgWidth / tmpWidth, imgHeight / tmpHeight);
                    if (coef > 1)
                    {
                        imgWidth = imgWidth / coef;
                        imgHeight = imgHeight / coef;
                    }

                    // Each picture goes to column 1 of the first row of its own page, row
                    // pageCount × pageRowCount + 1. With 50 rows per page, the third picture
                    // starts at row 101.
                    var imgRange = worksheet.GetRange(1, (pageCount * pageRowCount) + 1, 1, (pageCount * pageRowCount) + 1);

                    var filename = new PathString(fileNames[i]);
                    // Left is offset by the margin, and the picture is embedded from the file at
                    // the computed size.
                    var writeShapedImage = worksheet.Shapes.AddPicture((string)filename, imgRange.Left + margin, imgRange.Top, Convert.ToSingle(imgWidth), Convert.ToSingle(imgHeight));
                    writeShapedImage.LockAspectRatio = true;

                    // The source image file is deleted right after insertion, so callers must pass
                    // files they no longer need.
                    filename.DeleteFile(); // 貼り付け済みの画像ファイルを削除する
                    pageCount++;
                }
            }
        }

        /// <summary>
        /// 指定したファイルが画像の形式として、対応しているかどうかを調べます。
        /// </summary>
        /// <param name="fileName">拡張子まで入れたファイル名</param>
        /// <returns>
        /// <para>TRUE：対応</para>
        /// <para>FALSE：未対応</para>
        /// </returns>
        public static bool IsValidPictureType(string fileName)
        {
            // Only the .FPX extension is rejected, in any letter case. Every other extension
            // returns true, including ones that are not images.
            string ext = System.IO.Path.GetExtension(fileName).ToUpper();

            // 現在、エラーが出る形式は、FPXのみ
            // 未対応：◆FPX
            return ext != ".FPX";
        }
        #endregion

        #region 改ページ
        /// <summary>
        /// Switches the active window to page break preview. If the active sheet has no vertical
        /// break, one is added at range. Otherwise the first break is dragged one step to the right
        /// when fitPrintArea is set, or moved to range. It acts on the application's active sheet,
        /// which may not be the sheet of range.
        /// </summary>
        public static void SetVPageBreak(IExcelRange range, bool fitPrintArea)
        {
            range.Application.ActiveWindow.View = EXCEL_WINDOW_VIEW.EWV_PAGEBREAKPREVIEW;

            var sheet = range.Application.ActiveSheet;
            if (sheet.VPageBreaks.Count == 0)
            {
                sheet.VPageBreaks.Add(range);
            }
            else
            {
                if (fitPrintArea)
                {
                    sheet.VPageBreaks[1].DragOff(EXCEL_DIRECTION.EDR_TORIGHT, 1);
                }
                else
                {
                    sheet.VPageBreaks[1].Location = range;
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of SetVPageBreak; with fitPrintArea, the first existing break is
        /// dragged down one step.
        /// </summary>
        public static void SetHPageBreak(IExcelRange range, bool fitPrintArea)
        {
            range.Application.ActiveWindow.View = EXCEL_WINDOW_VIEW.EWV_PAGEBREAKPREVIEW;

            var sheet = range.Application.ActiveSheet;
            if (sheet.HPageBreaks.Count == 0)
            {
                sheet.HPageBreaks.Add(range);
            }
            else
            {
                if (fitPrintArea)
                {
                    sheet.HPageBreaks[1].DragOff(EXCEL_DIRECTION.EDR_DOWN, 1);
                }
                else
                {
                    sheet.HPageBreaks[1].Location = range;
                }
            }
        }
        #endregion

        /// <summary>
        /// Doubles a leading ASCII or full-width apostrophe: 'abc becomes ''abc, and ’abc becomes
        /// ’’abc. Null gives an empty string; any other text, including an empty string, is
        /// returned unchanged.
        /// </summary>
        public static string AddTopSingleQuotation(string text)
        {
            if (text == null)
                return "";

            if (text.Length > 0)
            {
                if (text.Substring(0, 1) == "'")
                {
                    return text.Insert(0, "'");
                }
                else if (text.Substring(0, 1) == "’")
                {
                    return text.Insert(0, "’");
                }
            }
            return text;
        }

        /// <summary>
        /// Returns true at the first sheet with ProtectContents set; a book without protected
        /// sheets, or without sheets, gives false.
        /// </summary>
        public static bool ProtectedSheetsExsists(IExcelBook book)
        {
            foreach (IExcelSheet sheet in book.Sheets)
            {
                if (sheet.ProtectContents)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// シートの1ページあたりの行数を取得します。
        /// </summary>
        /// <param name="excleSheet">Excelのシート</param>
        /// <returns>1ページあたりの行数</returns>
        public static int GetPageRowCount(IExcelSheet excleSheet)
        {
            // Finds rows per printed page by writing a full-width space into column 1 at rows 1,
            // 11, 21 and so on until the sheet reports a horizontal page break. The result is that
            // break's row minus one, so a break at row 51 gives 50. The row found is at most 10
            // past the true page end.
            int pageRowCount = 0;
            IExcelPageBreaks pageBreaks = excleSheet.HPageBreaks;
            bool isSearching = true;
            int row = 1;
            while (isSearching)
            {
                // 改ページが発生するまでセルに文字を入れて進める
                IExcelRange range = excleSheet.GetRange(1, row, 1, row);
                range.Show();
                range.Text = "\u3000";
                // Each probe cell is cleared before moving 10 rows down. The last one, which
                // caused the break, is cleared only after the count is read.
                if (pageBreaks.Count == 0)
                {
                    row += 10;
                    range.ClearContents();
                }
                else
                {
                    isSearching = false;
                }
            }

            // If several breaks exist, the last one enumerated sets the result.
            foreach (IExcelPageBreak pageBreak in pageBreaks)
            {
                IExcelRange location = pageBreak.Location;
                pageRowCount = location.Row - 1;
            }

            IExcelRange lastRange = excleSheet.GetRange(1, row, 1, row);
            lastRange.ClearContents();

            // Scrolls back to A1 after measuring.
            IExcelRange topRange = excleSheet.GetRange(1, 1);
            topRange.Show();
            return pageRowCount;
        }

        /// <summary>
        /// シートの1ページあたりの列数を取得します。
        /// </summary>
        /// <param name="excleSheet">Excelのシート</param>
        /// <returns>1ページあたりの列数</returns>
        public static int GetPageColCount(IExcelSheet excleSheet)
        {
            // Column counterpart: probes row 1 every 10 columns and returns the first vertical
            // break's column minus one.
            int pageColCount = 0;
            IExcelPageBreaks pageBreaks = excleSheet.VPageBreaks;
            bool isSearching = true;
            int col = 1;
            while (isSearching)
            {
                // 改ページが発生するまでセルに文字を入れて進める
                IExcelRange range = excleSheet.GetRange(col, 1, col, 1);
                range.Show();
                range.Text = "\u3000";
                if (pageBreaks.Count == 0)
                {
                    col += 10;
                    range.ClearContents();
                }
                else
                {
                    isSearching = false;
                }
            }

            foreach (IExcelPageBreak pageBreak in pageBreaks)
            {
                IExcelRange location = pageBreak.Location;
                pageColCount = location.Column - 1;
            }

            IExcelRange lastRange = excleSheet.GetRange(col, 1, col, 1);
            lastRange.ClearContents();

            IExcelRange topRange = excleSheet.GetRange(1, 1);
            topRange.Show();
            return pageColCount;
        }

        #region 印刷ユーティリティメソッド
        /// <summary>
        /// バックグラウンドでの印刷を行います。<br/>
        /// 　表示中で空でないワークシートのうち、先頭のシートをアクティブにしてから印刷します。
        /// </summary>
        /// <param name="fileName">印刷するファイル名</param>
        /// <param name="settings">印刷を実行するプリンター設定情報</param>
        public static void PrintBackGround(string fileName, System.Drawing.Printing.PrinterSettings settings)
        {
            // Uses the shared hidden instance, which is left running afterwards.
            var excel = GetBackApplication();
            bool visibleBack = excel.Visible;

            // Opened with the same arguments CombineExcelFiles uses for its sources; the using
            // block disposes the wrapper after Close.
            using (var excelWorkBook = excel.Books.Open(fileName, true, false))
            {
                // 最初に表示範囲のあるシートを選択し、
                // かつ、フォーカスを先頭に持ってくる。
                IExcelSheet firstSheet = null;
                foreach (IExcelSheet s in excelWorkBook.Sheets)
                {
                    // Every visible, non-empty worksheet is activated and its A1 selected. The
                    // first such sheet is activated again afterwards.
                    if (s.Visible && s.IsWorkSheet() && !s.IsEmpty())
                    {
                        firstSheet = firstSheet ?? s;
                        s.Activate();
                        s.GetRange(1, 1).Select();
                    }
                }
                if (firstSheet != null)
                    firstSheet.Activate();

                excelWorkBook.PrintOut(settings);

                excelWorkBook.Close();
                // Visible is reset to false only if it was false before printing and is true now.
                if (excel.Visible && !visibleBack)
                    excel.Visible = false;
            }
        }
        #endregion

        #region NameにはBookネームとワークシートネームが入っている
        /// <summary>
        /// ExccelのNameにはワークシート名がふられているが、それと名付けられたキー名を分離して取得する
        /// </summary>
        /// <param name="name">Nameが記論すレている文字列</param>
        /// <param name="key">Nameの名前部分を抽出(名前無しはExccelのNameであるかを判定できないのでfalse)</param>
        /// <param name="sheetName">Nameのシート名部分を抽出</param>
        /// <returns>対象のExccelのNameである:true ExcceのNameではない:false</returns>
        public static bool SplitNameData(string name, ref string key, ref string sheetName)
        {
            // Splits Sheet!Key or 'Sheet name'!Key into sheetName and key, appending to whatever
            // the ref arguments already hold. Returns true only if at least one character follows
            // the separator. The name must be non-empty, because its first character is read
            // directly.
            bool result = false;
            bool findExclamation = false;

            // 文字列の始まり判定が一致
            if (name[0] == '\'')
            {
                // Quoted form: the opening quote is dropped, '' inside stands for one quote, and a
                // single ' ends the sheet part. Example: 'My ''s'!Key gives sheetName My 's and
                // key Key. The character after the closing quote, normally '!', is skipped by the
                // loop.
                name = name.Remove(0, 1);
                for (int i = 0; i < name.Length; i++)
                {
                    if (!findExclamation)
                    {
                        if (name[i] == '\'')
                        {
                            name = name.Remove(i, 1);
                            if (name[i] == '\'')
                            {
                                sheetName += name[i];
                            }
                            else
                            {
                                findExclamation = true;
                            }
                        }
                        else
                        {
                            sheetName += name[i];
                        }
                    }
                    else
                    {
                        key += name[i];
                        result = true;
                    }
                }
            }
            else
            {
                // Unquoted form: everything before the first '!' is the sheet name, so
                // Sheet1!Total gives Sheet1 and Total. Without a '!', the whole string goes to
                // sheetName and false is returned.
                for (int i = 0; i < name.Length; i++)
                {
                    if (!findExclamation)
                    {
                        if (name[i] == '!')
                        {
                            findExclamation = true;
                        }
                        else
                        {
                            sheetName += name[i];
                        }
                    }
                    else
                    {
                        key += name[i];
                        result = true;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// DefinedNameが記述されている文字列を分割して取得する
        /// </summary>
        /// <param name="sheet">ワークシート</param>
        /// <param name="nameKey">取得したいDefinedName</param>
        /// <returns>DefinedNameに記述されたExcelName</returns>
        public static IExcelName GetExcelName(IExcelSheet sheet, string nameKey)
        {
            string key, shName;
            foreach (IExcelName name in sheet.Names)
            {
                // Names whose value ends in #REF!, in any letter case, are skipped.
                if (!name.Value.ToUpper().EndsWith("#REF!"))
                {
                    key = "";
                    shName = "";

                    if (SplitNameData(name.Name, ref key, ref shName))
                    {
                        // Both the sheet part and the key must match exactly, with case counted;
                        // the first matching name is returned.
                        if (sheet.Name == shName && nameKey == key)
                        {
                            return name;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// DeifinedNameが名付けられたセルを取得する、そのセルのrangeを返す
        /// </summary>
        /// <param name="sheet">ワークシート</param>
        /// <param name="nameKey">取得したいDefinedName</param>
        /// <returns></returns>
        public static IExcelRange GetExcelNameRange(IExcelSheet sheet, string nameKey)
        {
            IExcelName name = GetExcelName(sheet, nameKey);
            if (name == null) return null;
            // The range behind the first matching name, or null when none matches.
            return name.RefersToRange;
        }
        #endregion

        #region 動作対象のExcelバージョンについてのメソッド
        /// <summary>
        /// 動作確認出来ていないベータ版と認識したExcelでアプリケーションを起動しようとした時に、
        /// 警告を出したいと考え、新規実装したメソッドです。
        /// </summary>
        public static readonly string MSG_DISABLE_EXCELVERSION = "ご使用中の「Excel」は動作環境外の「Excel」です。\n正常に出力されない可能性があります。\n\nこのまま、出力を続行します。";
        /// <summary>
        /// Excelの対象動作バージョン制約が発せられるメッセージを警告付きで表示する。
        /// </summary>
        public static void ShowMessageIfDisableExcelVersion()
        {
            // The warning is shown when the detected version does not rank above VER_XP.
            if (!CheckEnableExcelVersion())
            {
                MessageBoxEx.Show(MSG_DISABLE_EXCELVERSION);
            }
        }
        /// <summary>
        /// Excelの対象動作バージョンが以下であることを判別する。
        /// </summary>
        /// <returns></returns>
        public static bool CheckEnableExcelVersion()
        {
            // Compares enum values, so it relies on OfficeVersion.VER being ordered by release;
            // any value above VER_XP passes.
            return OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL) > OfficeVersion.VER.VER_XP;
        }
        #endregion

        #region Excelが起動時にフルスクリーンで起動するかどうかを判定する
        static private void SetMaximizedIfUseAvailableArea(IExcelApplication app)
        {
            // Versions before Excel 2013 keep their window state unchanged.
            OfficeVersion.VER tmpVer = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);

            if (!OfficeVersion.IsOver2013(tmpVer))
            {
                return;
            }

            // Excel's options key under HKEY_CURRENT_USER for the detected version.
            string REGKEY_OPTIONSDIR = ExcelAddInManager.GetOffice2007_RegRootPath(tmpVer) + ExcelAddInManager.OPTIONS;
            string excelKey = ExcelAddInManager.OPTIONS_MAXIMIZED;

            // 値が無い場合、または「3 使用可能な領域を使用する」状態になっている場合は、Excelのウインドウサイズを最大化に変更する。
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(REGKEY_OPTIONSDIR);
            // Maximizes when the options key or the value is missing, or when the value is 3.
            if (reg == null || reg.GetValue(excelKey) == null || (int)reg.GetValue(excelKey) == 3)
            {
                app.WindowState = ExcelWindowState.xlMaximized;
            }
            // The key is closed only if it was opened.
            if (reg != null)
            {
                reg.Close();
            }
        }
        #endregion

        #region 色々

        /// <summary>
        /// Finds the nearest palette entry. The +1 turns its array position into the ColorIndex
        /// numbering shown in the table comments, so entry 0 is ColorIndex 1.
        /// </summary>
        public static int GetExcel2003UnderColorIndex(uint rgbColor)
        {
            return MathDrawing.GetNearColorPalleteIndex(Excel2003UnderColorPalette, rgbColor) + 1;
        }

        /// <summary>
        /// 文字列の横位置をセル範囲に設定します。
        /// </summary>
        /// <param name="align">文字列の横位置</param>
        /// <param name="excelRange">設定するセル範囲</param>
        public static void SetHorizontalAlignment(StringAlignmentEx align, IExcelRange excelRange)
        {
            // Center becomes centered, Far becomes right, Justify becomes distributed without
            // indent, and JustifyAndSpaceEqually becomes distributed with AddIndent. Any other
            // value becomes left.
            switch (align)
            {
                case StringAlignmentEx.Center:
                    excelRange.HorizontalAlignment = EXCEL_HORIZONTAL_ALIGNMENT.EHA_CENTER;
                    break;
                case StringAlignmentEx.Far:
                    excelRange.HorizontalAlignment = EXCEL_HORIZONTAL_ALIGNMENT.EHA_RIGHT;
                    break;
                case StringAlignmentEx.JustifyAndSpaceEqually:
                    excelRange.HorizontalAlignment = EXCEL_HORIZONTAL_ALIGNMENT.EHA_DISTRIBUTED;
                    excelRange.AddIndent = true;
                    break;
                case StringAlignmentEx.Justify:
                    excelRange.HorizontalAlignment = EXCEL_HORIZONTAL_ALIGNMENT.EHA_DISTRIBUTED;
                    excelRange.AddIndent = false;
                    break;
                default:
                    excelRange.HorizontalAlignment = EXCEL_HORIZONTAL_ALIGNMENT.EHA_LEFT;
                    break;
            }
        }

        /// <summary>
        /// 56 entries in seven rows of eight, indexed from 0 for ColorIndex 1. The field is public
        /// and can be replaced or changed by callers.
        /// </summary>
        static public uint[] Excel2003UnderColorPalette = new uint[]{
                       // ColorIndex 1～8
                       0x00000000, 0x00FFFFFF, 0x000000FF, 0x0000FF00, 0x00FF0000, 0x0000FFFF, 0x00FF00FF, 0x00FFFF00,
                       // ColorIndex 9～16
                       0x00000080, 0x00008000, 0x00800000, 0x00008080, 0x00800080, 0x00808000, 0x00C0C0C0, 0x00808080,
                       // ColorIndex 17～24
                       0x00FF9999, 0x00663399, 0x00CCFFFF, 0x00FFFFCC, 0x00660066, 0x008080FF, 0x00CC6600, 0x00FFCCCC,
                       // ColorIndex 25～32
                       0x00800000, 0x00FF00FF, 0x0000FFFF, 0x00FFFF00, 0x00800080, 0x00000080, 0x00808000, 0x00FF0000,
                       // ColorIndex 33～40
                       0x00FFCC00, 0x00FFFFCC, 0x00CCFFCC, 0x0099FFFF, 0x00FFCC99, 0x00CC99FF, 0x00FF99CC, 0x0099CCFF,
                       // ColorIndex 41～48
                       0x00FF6633, 0x00CCCC33, 0x0000CC99, 0x0000CCFF, 0x000099FF, 0x000066FF, 0x00996666, 0x00969696,
                       // ColorIndex 49～56
                       0x00663300, 0x00669933, 0x00003300, 0x00003333, 0x00003399, 0x00663399, 0x00993333, 0x00333333
        };
        #endregion

        /// <summary>
        /// Excelファイルの1ページ目のプレビュー画像（JPEG）を生成します。
        /// </summary>
        /// <param name="filename">対象となるファイル名</param>
        /// <param name="saveFilename">保存先ファイル名</param>
        /// <returns>出力成功か。成功:true 失敗:false</returns>
        public static bool CreatePreviewImage(string filename, string saveFilename)
        {
            // Copies the workbook to a temp file with the same extension and exports the first
            // visible sheet to XPS through the hidden instance. It then renders XPS page 1 to a
            // JPEG at saveFilename. Any exception gives false, and both temp files are deleted in
            // finally.
            string tmpFilename = string.Empty;
            string tmpXpsFilename = string.Empty;
            try
            {
                // The temp name is a new GUID in a subfolder of the user temp path, created on
                // demand, so separate calls do not share files.
                tmpFilename = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), "Lormedor", "PreviewImage", Guid.NewGuid().ToString()), Path.GetExtension(filename));
                if (!Directory.Exists(Path.GetDirectoryName(tmpFilename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(tmpFilename));
                }
                
                // Excel then opens the copy, never the original file.
                FileUtility.CopyFileWait(filename, tmpFilename, true);

                tmpXpsFilename = Path.ChangeExtension(tmpFilename, ".xps");
                //ファイルを固定フォーマットに変換
                CreateXPSFile(tmpFilename, tmpXpsFilename);

                // A missing XPS file, for example when the book has no visible sheet, gives false.
                if (!File.Exists(tmpXpsFilename))
                {
                    return false;
                }

                //jpgファイルにして、出力
                ConvertXPStoJpg(tmpXpsFilename, saveFilename);

                // False when rendering wrote no file, as when the XPS has no first page.
                if (!File.Exists(saveFilename))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Each temp file is removed only if it exists, so failures before it was created
                // are covered.
                if (File.Exists(tmpFilename))
                {
                    FileUtility.DeleteFile(tmpFilename);
                }
                if (File.Exists(tmpXpsFilename))
                {
                    FileUtility.DeleteFile(tmpXpsFilename);
                }
            }
        }

        /// <summary>
        /// Excelファイルを固定フォーマット（XPS）に変換する
        /// </summary>
        /// <param name="excelfilePath"></param>
        /// <param name="xpsfilePath"></param>
        static void CreateXPSFile(string excelfilePath, string xpsfilePath)
        {
            // Uses the shared hidden instance, left running afterwards; the book is opened
            // read-only.
            var excelApp = GetBackApplication();

            using (var book = excelApp.Books.OpenReadOnly(excelfilePath))
            {
                // Sheets are numbered from 1. Only the first visible sheet is exported, and the
                // loop then stops; each sheet wrapper is disposed by its using block.
                for (int i = 1; i <= book.Sheets.Count; i++)
                {
                    using (var sheet = book.Sheets[i])
                    {
                        if (sheet.Visible == true)
                        {
                            sheet.ExportAsFixedFormat(ExcelFixedFormatType.xlTypeXPS, xpsfilePath, ExcelFixedFormatQuality.xlQualityMinimum);
                            break;
                        }
                    }
                }

                book.Close();
            }
        }

        /// <summary>
        /// XPSファイルをJpgファイルに変換する
        /// </summary>
        /// <param name="xpsfilePath">XPSファイルのパス</param>
        /// <param name="picfilePath">Jpgファイルを作成するパス</param>
        static void ConvertXPStoJpg(string xpsfilePath, string picfilePath)
        {
            using (var doc = new System.Windows.Xps.Packaging.XpsDocument(xpsfilePath, FileAccess.Read))
            {
                // Only page 0 is rendered. A null page returns without writing anything, so
                // CreatePreviewImage reports false.
                var pg = doc.GetFixedDocumentSequence().DocumentPaginator.GetPage(0); // １ページ目のみ
                if (pg == null) return;
                // Bitmap size is the page size in device-independent units at 96 DPI, truncated to
                // whole pixels, so 793.7 × 1122.5 gives 793 × 1122.
                var img = new System.Windows.Media.Imaging.RenderTargetBitmap((int)pg.Size.Width, (int)pg.Size.Height, 96, 96, System.Windows.Media.PixelFormats.Default);

                img.Render(pg.Visual);

                using (var fs = new FileStream(picfilePath, FileMode.Create, FileAccess.Write))
                {
                    // Written as a single JPEG frame at quality 100, overwriting any existing file
                    // at that path.
                    new System.Windows.Media.Imaging.JpegBitmapEncoder { QualityLevel = 100, Frames = { System.Windows.Media.Imaging.BitmapFrame.Create(img) } }.Save(fs);
                }
            }
        }
    }
}
