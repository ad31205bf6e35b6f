using System.Drawing;
using System.Windows.Forms;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel.Command
{
    /// <summary>
    /// Excelのコマンドインターフェース
    /// </summary>
    public interface IExcelCommand
    {
        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <returns>変更が発生したか</returns>
        bool Execute(object lParam);
        /// <summary>
        /// 終了処理を行う
        /// </summary>
        void Terminate();
        /// <summary>
        /// コマンド実行可能か判定する
        /// </summary>
        /// <param name="application">CommandManager経由で呼び出される場合の
        /// excelApplicationインスタンス</param>
        /// <returns></returns>
        bool CanExecute(IExcelApplication application);
        /// <summary>
        /// 実行ファイルに含まれるコマンドを管理する
        /// コマンドマネージャーを取得する
        /// </summary>
        ExcelCommandManager CommandManager
        {
            // Assigned by the command manager that owns this command.
            get;
            set;
        }
        /// <summary>
        /// このコマンドを実現するビジネスロジック本体を保持するCommandディテールクラス
        /// </summary>
        IExcelImplementCommand ImplementCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Excelアプリケーションインスタンス
        /// </summary>
        IExcelApplication Application
        {
            get;
            set;
        }
        string CommandTitle
        {
            get;
        }

        /// <summary>
        /// カスタマイズされたExcelを安全に終了させる
        /// </summary>
        void DoExit();

        /// <summary>
        /// Used to look a command up by the name taken from the ribbon tag.
        /// </summary>
        bool EqualName(string name);

        void OnUpdateUI(IExcelUICondition condition);

        /// <summary>
        /// Window handle supplied to the command as an int.
        /// </summary>
        int Hwnd
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 実行モジュールに含まれるコマンドのマネージャー
    /// </summary>
    public interface IExcelImplementCommand
    {
        /// <summary>
        /// コマンドのクラス名
        /// typeof(this).FullNameで取得して返す
        /// </summary>
        string CommandClassName { get; }
        /// <summary>
        /// ショートヒントに対応するキャプションを返す
        /// </summary>
        string Caption { get; }
        System.Drawing.Image CommandIcon
        {
            get;
        }
        System.Drawing.Image CommandSmallIcon
        {
            get;
        }
        /// <summary>
        /// リボンなどに表示されるショートヒントを返す
        /// </summary>
        /// <returns></returns>
        string GetCommandHint();
        /// <summary>
        /// コマンドを作成して返す
        /// </summary>
        /// <returns></returns>
        IExcelCommand CreateCommand();
        /// <summary>
        /// 保持する名前に一致しているかを判定する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool EqualName(string name);

        /// <summary>
        /// Lets the implementation set the ribbon control's enabled and visible state.
        /// </summary>
        void OnUpdateUI(IExcelUICondition condition, ref bool enabled, ref bool visible);
    }
}
