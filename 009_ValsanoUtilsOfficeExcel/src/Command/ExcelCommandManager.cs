/*
 * Runs named Excel menu commands. Implementations are registered first, by LoadCommand from a DLL
 * or by AddCommand, and ExecuteCommand finds one by name, creates or reuses an instance for the
 * current window (matched by the application's Hwnd) and records it as running. Three lists hold
 * the shared state: mExcelCommands for implementations, mCreatedCommands for instances made from
 * them, and mRunningCommands for active ones. Commands with a user-control pane stay alive and are
 * put to sleep when another pane command takes over. Plain sheet commands are terminated before a
 * new one runs, after every running pane command has had a chance to veto.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valsano.Utils.Office.Excel.Control;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Drawing;
using System.Drawing;

#pragma warning disable 1591 // コメントが無い型またはメンバーの、XML コメントがないことに関する警告を非表示にする

namespace Valsano.Utils.Office.Excel.Command
{
    /// <summary>
    /// Excelのカスタムメニューで使用するコマンドライン管理を行います。
    /// </summary>
    public class ExcelCommandManager
    {
        #region 属性

        // 起動中のコマンドのリスト
        List<IExcelCommand> mRunningCommands = new List<IExcelCommand>();

        // 生成したコマンドのリスト
        List<IExcelCommand> mCreatedCommands = new List<IExcelCommand>();

        // 実際のコマンドのリスト
        List<IExcelImplementCommand> mExcelCommands = new List<IExcelImplementCommand>();

        // ExcelApplication
        IExcelApplication mApplication = null;

        // ExcelCustomTaskPaneManager
        IExcelCustomTaskPaneManager mCustomPaneControl = null;

        // IDisposable.Dispose実行済みフラグ
        private bool disposedValue;

        // コマンドをロードしたアセンブリのリスト
        List<Assembly> mAssemblies = new List<Assembly>();

        #endregion

        #region 構築＆削除
        /// <summary>
        /// Stores the application and task-pane manager; every Hwnd comparison and every pane
        /// command set up later uses these two references.
        /// </summary>
        public ExcelCommandManager(IExcelApplication application, IExcelCustomTaskPaneManager customPaneControl)
        {
            mApplication = application;
            mCustomPaneControl = customPaneControl;
        }
        /// <summary>
        /// The finalizer and the public Dispose both route to Dispose(bool), which only records
        /// that disposal happened.
        /// </summary>
        ~ExcelCommandManager()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only flips disposedValue once; no list or command is released here, so repeated calls
        /// have no further effect.
        /// </summary>
        public void Dispose(bool isDisposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="lParam">わたされたパラメタ</param>
        public virtual void ExecuteCommand(string commandName, object lParam)
        {
            // 指定したコマンド名のコマンドを取得
            IExcelCommand runningCommand = FindRunningCommand(commandName);
            // Stays true unless the named pane command is already showing; in that case Execute is
            // skipped but the command still goes through the sleep and registration steps below.
            bool runExecute = true;

            // ユーザコントロールを使用するコマンドがあるかのチェック
            if (runningCommand is IExcelUserControlCommand)
            {
                // 指定したコマンド名のコマンドが表示されてたら、起動しない
                IExcelUserControlCommand userCommand = runningCommand as IExcelUserControlCommand;
                // A pane command running in this window is not terminated; only its pane
                // visibility decides whether it executes again, so a hidden pane is re-executed in
                // place.
                Valsano.Utils.Office.Excel.Control.IExcelCustomTaskPane pane = userCommand.CustomPaneControl.GetCustomPane(userCommand.UserControl);

                if (pane.Visible)
                {
                    runExecute = false;
                }
            }
            else
            {
                //指定したコマンド名のコマンドが起動していたら、終了
                if (runningCommand != null)
                {
                    // A non-pane command already running in this window is terminated first, so
                    // running it again restarts it; the same instance is then reused through
                    // FindCreatedCommand.
                    TerminateCommand(runningCommand);
                }
            }

            // 起動していないコマンドをアクティブワークブックから探す
            IExcelCommand command = FindCreatedCommand(commandName);
            // No instance yet for this implementation in the current window, so one is created and
            // wired to this manager, the application and the window handle, then cached for later
            // calls from the same window.
            if (command == null)
            {
                command = FindExcelImplementCommand(commandName).CreateCommand();
                command.CommandManager = this;
                command.Application = mApplication;
                command.Hwnd = mApplication.Hwnd;

                mCreatedCommands.Add(command);
                runningCommand = command;
            }

            // ユーザコントールを使用するコマンドかどうか
            IExcelUserControlCommand scommand = command as IExcelUserControlCommand;
            // Pane commands get the shared pane manager on every call, because
            // SleepUserControlCommands and the visibility checks read it from the command.
            if (scommand != null)
            {
                // コマンドのコントロールパネルをセット
                scommand.CustomPaneControl = mCustomPaneControl;

                // 現在のアーティブブックの名前を保管
                string activeBookName = string.Empty;
                // The active book name is captured before other commands are slept, since sleeping
                // them can switch the active book.
                if (mApplication.ActiveBook != null)
                {
                    activeBookName = mApplication.ActiveBook.Name;
                }

                // 他のコントロールを使用しているコマンドを中断する
                SleepUserControlCommands(scommand);

                // アクティブブックが変更(非アクティブ化による変更は除く）された場合は、
                // 直前までアクティブだったブックをアクティブに戻す。
                if ((mApplication.ActiveBook != null) &&
                     (activeBookName != mApplication.ActiveBook.Name))
                {
                    // Reactivates the book by name only when a book is still active and its name
                    // changed; if no book is active afterwards, nothing is restored.
                    foreach (IExcelBook book in mApplication.Books)
                    {
                        if (book.Name == activeBookName)
                        {
                            book.Activate();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Sheetのシングルコマンドの実行しようとするとき

                // 現在殻枠の状態を確認する
                bool cancel = false;
                // Every running pane command is asked whether a sheet command may run now; one
                // veto cancels this call before anything is terminated or executed.
                this.OnBeforeExecuteSingleCommand(ref cancel);

                // 現在殻枠が処理可能なコマンドは、処理実行する
                if (cancel)
                {
                    return;
                }

                // Clears all running non-pane commands, so at most one such command is running
                // once this one is registered.
                TerminateSingleCommands();
            }

            // TerminateCommand acts only on commands already in the running list, so a newly
            // created command whose Execute returns false is simply left unregistered.
            if (runExecute && !command.Execute(lParam))
            {
                TerminateCommand(command);
                return;
            }

            // The check keeps the list free of duplicates when an already running command, such as
            // a visible pane command, passes through again.
            if (!mRunningCommands.Contains(command))
            {
                mRunningCommands.Add(command);
            }

        }

        /// <summary>
        /// ExcelCommandを終了させます。
        /// </summary>
        /// <param name="command">終了させるコマンド</param>
        public virtual void TerminateCommand(IExcelCommand command)
        {
            // Commands not in the running list are ignored, so Terminate is called at most once
            // per registration; removal happens before Terminate.
            if (mRunningCommands.IndexOf(command) >= 0)
            {
                mRunningCommands.Remove(command);
                command.Terminate();
            }
        }

        /// <summary>
        /// 指定したコマンド以外のユーザーコントロールを使用するコマンドを中断させます。
        /// </summary>
        /// <param name="curCommand">実行するコマンド</param>
        protected void SleepUserControlCommands(IExcelUserControlCommand curCommand)
        {
            // Only running pane commands are considered; they are split by whether they belong to
            // the current Excel window.
            var userCommands = mRunningCommands
                .Where(p => p is IExcelUserControlCommand);

            // Commands compare their own Hwnd with the application's current Hwnd, so each window
            // keeps its own set of instances.
            var nowWindUserCommands = userCommands
               .Where(p => p.Hwnd == mApplication.Hwnd);
            var otherWindUserCommands = userCommands
               .Where(p => p.Hwnd != mApplication.Hwnd);

            // 現在表示しているウィンドウのユーザーコントロール
            nowWindUserCommands.OfType<IExcelUserControlCommand>().ToList()
                .ForEach(p =>
                {
                    // In the current window every other pane command sleeps, leaving only the
                    // command being started awake.
                    if (p != curCommand)
                    {
                        p.Sleep();
                    }
                });

            // 他のウィンドウのユーザーコントロール
            otherWindUserCommands.OfType<IExcelUserControlCommand>()
                .Where(p => p.GetType() == curCommand.GetType() && !p.MultiWindow)
                .ToList().ForEach(p =>
                    {
                        // In other windows only instances of the same concrete type sleep, and
                        // only when that type does not allow multiple windows.
                        p.Sleep();
                    });

            // 共通オブジェクトを使用するコマンド
            userCommands
                .Where(p => curCommand.RelatedCommands.Contains(p.GetType()))
                .OfType<IExcelUserControlCommand>()
                .ToList().ForEach(p => p.Sleep());
        }

        /// <summary>
        /// 他のコマンドを使用中でもその影響を受けずに実行できるコマンドを終了する。
        /// </summary>
        protected void TerminateSingleCommands()
        {
            #region 現在殻枠の状態を確認し、コマンドを終了する

            // Walks from the end because TerminateCommand removes entries; going backwards keeps
            // the remaining indices valid.
            for (int i = mRunningCommands.Count - 1; i >= 0; i--)
            {
                IExcelCommand command = mRunningCommands[i];
                IExcelUserControlCommand userCommand = command as IExcelUserControlCommand;
                if (userCommand == null)
                {
                    TerminateCommand(command);
                }

            }
            #endregion
        }

        /// <summary>
        /// 指定したコマンド名のコマンドを実行中から探す
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>指定したコマンド名の実行中のコマンド</returns>
        protected IExcelCommand FindRunningCommand(string commandName)
        {
            // Returns the first running command with the name in the current window only, or null.
            foreach (IExcelCommand command in mRunningCommands)
            {
                if (command.EqualName(commandName) &&
                    command.Hwnd == mApplication.Hwnd)
                {
                    return command;
                }
            }
            return null;
        }

        /// <summary>
        /// コマンド名より実行中のコマンドオブジェクトを探す
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="includeInvisibleCommand">ユーザーコントロールのパネルが非表示中のコマンドを含める</param>
        /// <param name="sameWindow">現在アクティブなウィンドウのコマンドのみ</param>
        /// <returns> 起動しているコマンドのリストIExcelCommand[]</returns>
        protected IEnumerable<IExcelCommand> FindRunningCommand(string commandName, bool includeInvisibleCommand, bool sameWindow)
        {
            // Iterator method: the filter runs lazily each time the result is enumerated, reading
            // mRunningCommands at that moment.
            foreach (IExcelCommand command in mRunningCommands)
            {
                if (command.EqualName(commandName))
                {
                    // With sameWindow false, matches from every Excel window are returned.
                    if (sameWindow && command.Hwnd != mApplication.Hwnd)
                    {
                        continue;
                    }

                    // With includeInvisibleCommand true, pane visibility is not checked and every
                    // name match passes.
                    if (includeInvisibleCommand == true)
                    {
                        yield return command;
                    }
                    else
                    {
                        // A command without a panel is always returned; a panel command only
                        // when its pane is visible.
                        IExcelUserControlCommand uslrCommand = command as IExcelUserControlCommand;
                        if (uslrCommand == null)
                        {
                            yield return command;
                            continue;
                        }
                        Valsano.Utils.Office.Excel.Control.IExcelCustomTaskPane pane = uslrCommand.CustomPaneControl.GetCustomPane(uslrCommand.UserControl);
                        if (pane.Visible)
                        {
                            yield return command;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定したコマンドが動作中かどうかを返します
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns></returns>
        public bool IsRunningCommand(string commandName)
        {
            // Counts non-panel commands and commands whose panel is currently visible, in any window.
            return FindRunningCommand(commandName, false, false).Count() > 0;
        }

        /// <summary>
        /// 指定したコマンド名の動作中のコマンドを中断する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        public void SleepCommand(string commandName)
        {
            // Visits visible pane commands and non-pane commands in all windows; only the pane
            // commands are slept.
            foreach (IExcelCommand command in FindRunningCommand(commandName, false, false))
            {
                if (command is IExcelUserControlCommand)
                {
                    (command as IExcelUserControlCommand).Sleep();
                }
            }
        }

        /// <summary>
        /// コマンド名より実際のExcelコマンドオブジェクトを探す
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>実際のコマンド</returns>
        public IExcelImplementCommand FindExcelImplementCommand(string commandName)
        {
            // Returns the first registered implementation with the name, so an earlier
            // registration shadows a later one with the same name.
            foreach (IExcelImplementCommand command in mExcelCommands)
            {
                if (command.EqualName(commandName))
                {
                    return command;
                }
            }
            return null;
        }

        /// <summary>
        /// 実際のコマンドをDLLから読み込む
        /// 静的に読み込んでいない場合はこの処理が必ず必要になる
        /// </summary>
        /// <param name="dllName">DLL名</param>
        /// <returns>読み込んだコマンド数</returns>
        public int LoadCommand(string dllName)
        {
            // Counts the implementation instances added from this DLL.
            int num = 0;
            // A missing file throws at once; any failure after this point is caught below and ends
            // with the count reached so far.
            if (!File.Exists(dllName))
            {
                throw new System.Exception("ExcelCommandManager LoadCommand : " + dllName + "のDLLロードに失敗しました");
            }
            string fullName = typeof(IExcelImplementCommand).FullName;
            try
            {
                // The assembly is kept even if no command is found in it, because GetMenuIcon
                // searches every loaded assembly for bitmaps.
                Assembly assembly = Assembly.LoadFrom(dllName);
                this.mAssemblies.Add(assembly);
                foreach (Type type in assembly.GetTypes())
                {
                    // Takes public, non-abstract classes that implement IExcelImplementCommand,
                    // matched by the interface's full name.
                    if ((type.IsClass && type.IsPublic) && (!type.IsAbstract && (type.GetInterface(fullName) != null)))
                    {
                        // Assembly.CreateInstance uses the type's public parameterless
                        // constructor; an exception from it ends the scan through the catch.
                        this.mExcelCommands.Add((IExcelImplementCommand)assembly.CreateInstance(type.FullName));
                        num++;
                    }
                }
            }
            catch
            {
            }
            return num;
        }

        /// <summary>
        /// 実際のコマンドのUIの状態を変更する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <param name="condition">UI設定の状態</param>
        /// <param name="enabled">有効・無効状態</param>
        /// <param name="visible">表示状態</param>
        public void OnUpdateUI(string commandName, IExcelUICondition condition, ref bool enabled, ref bool visible)
        {
            // 本当のコマンドのUI状態を取得する
            IExcelImplementCommand command = FindExcelImplementCommand(commandName);
            // Unknown names disable the menu item and leave visible unchanged.
            if (command != null)
            {
                // 本当のコマンドのUI設定
                command.OnUpdateUI(condition, ref enabled, ref visible);

                // メニューの表示状態に従い、コマンドのUIの状態を設定する
                IExcelCommand runningCommand = FindRunningCommand(commandName);
                // The running instance in the current window receives the same condition after the
                // implementation has set enabled and visible.
                if (runningCommand != null)
                {
                    runningCommand.OnUpdateUI(condition);
                }
            }
            else
            {
                // Marks the item disabled because no registered implementation carries this name.
                enabled = false;
            }
        }

        /// <summary>
        /// 動作中のコマンドのUIの状態を変更する
        /// </summary>
        /// <param name="condition">UI設定の状態</param>
        public void OnUpdateControlPane(IExcelUICondition condition)
        {
            // Only pane commands belonging to the current window are refreshed; non-pane and
            // other-window commands are skipped.
            for (int i = mRunningCommands.Count - 1; i >= 0; i--)
            {
                IExcelCommand command = mRunningCommands[i];
                IExcelUserControlCommand userCommand = command as IExcelUserControlCommand;
                if (userCommand != null &&
                     command.Hwnd == mApplication.Hwnd)
                {
                    // 動作中のコマンドの状態を設定する
                    command.OnUpdateUI(condition);
                }
            }
        }

        /// <summary>
        /// コマンドのヒントを取得する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>コマンドのヒントの文言</returns>
        public string GetCommandHint(string commandName)
        {
            IExcelImplementCommand command = FindExcelImplementCommand(commandName);
            if (command != null)
            {
                return command.GetCommandHint();
            }
            // An unknown command name gives an empty hint rather than null.
            return "";
        }

        /// <summary>
        /// コマンドのアイコンデータを取得する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>コマンドのアイコンデータ</returns>
        public Image GetCommandIcon(string commandName)
        {
            // Reads the large icon from the registered implementation; null when the name is
            // unknown.
            IExcelImplementCommand command = FindExcelImplementCommand(commandName);
            if (command != null)
            {
                return command.CommandIcon;
            }
            return null;
        }

        /// <summary>
        /// コマンドの小さいアイコンデータを取得する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>コマンドの小さいサイズのアイコンデータ</returns>
        public Image GetCommandSmallIcon(string commandName)
        {
            // Same lookup as GetCommandIcon but for the small icon.
            IExcelImplementCommand command = FindExcelImplementCommand(commandName);
            if (command != null)
            {
                return command.CommandSmallIcon;
            }
            return null;
        }

        /// <summary>
        /// メニューに設定するためのアイコンデータを取得する
        /// </summary>
        /// <param name="menuName">メニュー名</param>
        /// <returns>メニューに設定するためのアイコンデータ</returns>
        public Image GetMenuIcon(string menuName)
        {
            // Assemblies are searched in load order for a resource named menuName plus ".bmp"; for
            // "Tools" that is "Tools.bmp", and the first non-null bitmap wins.
            foreach (Assembly assembly in this.mAssemblies)
            {
                Image bitmap = ImageUtility.GetBitmap(assembly, menuName + ".bmp");
                if (bitmap != null)
                {
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// 生成済みのコマンドを現在のウィンドウから探して取得する
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns>生成したExceCommand.</returns>
        private IExcelCommand FindCreatedCommand(string commandName)
        {
            // Created instances are matched by the implementation object, not by name, and then
            // restricted to the current window.
            IExcelImplementCommand impCommand = FindExcelImplementCommand(commandName);
            if (impCommand != null)
            {
                return this.mCreatedCommands.Where(p => p.ImplementCommand == impCommand)
                    .FirstOrDefault(p => p.Hwnd == mApplication.Hwnd);
            }
            return null;
        }

        /// <summary>
        /// 指定した実行コマンドを追加する。Excel2007以前は、動的に追加できなかったため、
        /// ユーザコマンド作成者、もしくは、分割コマンドが使用する。
        /// </summary>
        /// <param name="command">足すコマンドの実装</param>
        public void AddCommand(IExcelImplementCommand command)
        {
            // Appends without a duplicate check; because lookups return the first match, an
            // earlier implementation with the same name takes precedence.
            mExcelCommands.Add(command);
        }
        #endregion

        #region イベントハンドリング

        /// <summary>
        /// バックステージ表示時
        /// </summary>
        public void OnBackStageShow()
        {
            // Every running pane command, in all windows, is told the backstage opened.
            for (int i = mRunningCommands.Count - 1; i >= 0; i--)
            {
                IExcelCommand command = mRunningCommands[i];
                IExcelUserControlCommand userCommand = command as IExcelUserControlCommand;
                if (userCommand != null)
                {
                    userCommand.OnBackStageShow();
                }
            }
        }

        /// <summary>
        /// バックステージ非表示時
        /// </summary>
        public void OnBackStageHide()
        {
            // Mirror of OnBackStageShow: every running pane command is told the backstage closed.
            for (int i = mRunningCommands.Count - 1; i >= 0; i--)
            {
                IExcelCommand command = mRunningCommands[i];
                IExcelUserControlCommand userCommand = command as IExcelUserControlCommand;
                if (userCommand != null)
                {
                    userCommand.OnBackStageHide();
                }
            }
        }

        /// <summary>
        /// Sheetに対してのコマンドを実行時
        /// </summary>
        /// <param name="cancel"></param>
        protected void OnBeforeExecuteSingleCommand(ref bool cancel)
        {
            // Collects the vetoes; the incoming value of cancel is overwritten at the end.
            bool ret = false;

            #region 現在の状態を確認し、コマンドを実行可能か確認する
            // Every running pane command is asked, even after an earlier one has already vetoed.
            for (int i = mRunningCommands.Count - 1; i >= 0; i--)
            {
                IExcelCommand command = mRunningCommands[i];
                IExcelUserControlCommand userCommand = command as IExcelUserControlCommand;
                if (userCommand != null)
                {
                    // Reset before each call so one command's answer is not passed in as the next
                    // command's starting value.
                    cancel = false;
                    userCommand.OnBeforeExecuteSingleCommand(ref cancel);
                    if (cancel == true)
                    {
                        ret = true;
                    }

                }
            }
            #endregion

            // True when at least one pane command vetoed, false otherwise, including when none is
            // running.
            cancel = ret;
        }

        #endregion
    }
}
