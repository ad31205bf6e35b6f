/*
 * Declares a command that hosts a WinForms UserControl in a custom task pane. It exposes the
 * control, the pane manager the control is placed through, and whether several can show per sheet,
 * and it declares hooks for pane close, sleep, backstage and pre-execution.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valsano.Utils.Office.Excel.Control;

namespace Valsano.Utils.Office.Excel.Command
{
    public interface IExcelUserControlCommand
    {
        UserControl UserControl
        {
            get;
        }
        IExcelCustomTaskPaneManager CustomPaneControl
        {
            get;
            set;
        }
        /// <summary>
        /// 1つのワークシートで複数表示可能かどうかを返す
        /// </summary>
        bool MultiWindow
        {
            get;
        }
        /// <summary>
        /// Customタスクペインがクローズされたときのイベント
        /// </summary>
        /// <param name="pane"></param>
        void OnCloseExcelCustomTaskPane(IExcelCustomTaskPane pane);
        /// <summary>
        /// 別のExcelブックでアクティブになるなどしたため、
        /// 現在のブックで開いているアクティブタスクペインを削除するために呼んでもらう
        /// </summary>
        void Sleep();

        void OnBackStageShow();

        void OnBackStageHide();

        /// <summary>
        /// cancel is passed by reference, so the caller reads back whatever value the implementer
        /// assigns.
        /// </summary>
        void OnBeforeExecuteSingleCommand(ref bool cancel);

        List<System.Type> RelatedCommands
        {
            get;
        }
    }
}
