/*
 * Base for command objects run against an Excel application. It holds the application, the
 * ExcelCommandManager that owns the command, the IExcelImplementCommand that created it, and a
 * window handle, all assigned from outside through properties. Execute only stores the caller's
 * lParam and returns false, so subclasses override it and call the base to keep lParam.
 * CommandTitle and DoExit both go through the command manager, so CommandManager must be set
 * before either is used. A command's identity is its runtime type's full name, which EqualName
 * compares and CommandTitle uses for the caption lookup.
 */
using System;
using Valsano.Utils.Office.Excel.Interface;
using Valsano.Utils.Drawing;

namespace Valsano.Utils.Office.Excel.Command
{
    /// <summary>
    /// EXCEL用のコマンド基底クラス
    /// </summary>
    public abstract class ExcelBaseCommand : IExcelCommand
    {
        #region private変数

        /// <summary>
        /// アプリケーション
        /// </summary>
        private IExcelApplication application;
        /// <summary>
        /// コマンドマネージャー
        /// </summary>
        private ExcelCommandManager commandManager;
        /// <summary>
        /// このコマンドに依存した実処理クラス
        /// </summary>
        private IExcelImplementCommand mplementCommand;

        #endregion
        #region パラメータ

        /// <summary>
        /// 汎用先渡しオブジェクト
        /// </summary>
        public object lParam = null;
        /// <summary>
        /// ウィンドウハンドル
        /// </summary>
        private int hwnd = 0;
        /// <summary>
        /// 実行命令
        /// </summary>
        public virtual Boolean Execute(object lParam)
        {
            // Stores the argument in the public lParam field so derived commands can read it
            // later; the base itself returns false.
            this.lParam = lParam;
            return false;
        }
        /// <summary>
        /// 解除命令
        /// </summary>
        public virtual void Terminate()
        {
        }
        /// <summary>
        /// すでにコマンドが実行されているかどうか
        /// </summary>
        public Boolean CanExecute(IExcelApplication application)
        {
            // Always true whatever application is passed; the parameter is not used here.
            return true;
        }

        #endregion

        /// <summary>
        /// アプリケーション
        /// </summary>
        public IExcelApplication Application
        {
            set
            {
                this.application = value;
            }
            get
            {
                return application;
            }
        }
        /// <summary>
        /// コマンドマネージャー
        /// </summary>
        public ExcelCommandManager CommandManager
        {
            set
            {
                this.commandManager = value;
            }
            get
            {
                return commandManager;
            }
        }
        /// <summary>
        /// 実処理クラス
        /// </summary>
        public IExcelImplementCommand ImplementCommand
        {
            set
            {
                this.mplementCommand = value;
            }
            get
            {
                return mplementCommand;
            }
        }

        /// <summary>
        /// コマンドタイトル
        /// </summary>
        public string CommandTitle
        {
            get
            {
                // Looks up the implement command by this command's full type name rather than
                // reading the ImplementCommand property, so CommandManager must be set and must
                // know that name.
                IExcelImplementCommand command = commandManager.FindExcelImplementCommand(GetType().FullName);
                return command.Caption;
            }
        }

        /// <summary>
        /// 終了オブジェクトを開放する
        /// </summary>
        public virtual void DoExit()
        {
            // Hands this instance back to the command manager for termination; derived overrides
            // such as the user-control command call this base.
            commandManager.TerminateCommand(this);
        }

        /// <summary>
        /// UI状態変更イベント
        /// </summary>
        public virtual void OnUpdateUI(IExcelUICondition condition)
        {
        }

        /// <summary>
        /// 名前は等しいか
        /// </summary>
        public virtual Boolean EqualName(String name)
        {
            // Ordinal, case-sensitive comparison against the full namespace-qualified type name,
            // so a short class name never matches.
            return GetType().FullName.Equals(name);
        }        

        /// <summary>
        /// ウィンドウハンドル
        /// </summary>
        public int Hwnd
        {
            get
            {
                return hwnd;
            }
            set
            {
                hwnd = value;
            }
        }
    }
}
