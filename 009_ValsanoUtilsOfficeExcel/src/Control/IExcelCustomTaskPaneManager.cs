/*
 * Declares a disposable collection of custom task panes looked up by the UserControl they host:
 * Add creates a titled pane for a control, Contains and GetCustomPane find it, and Count reports
 * how many are held.
 */
using System;
using System.Windows.Forms;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel.Control
{
    public interface IExcelCustomTaskPaneManager : IDisposable
    {
        IExcelApplication Application { get; }
        /// <summary>
        /// 指定したコントロールをカスタムパネルに表示済みかどうか
        /// </summary>
        /// <param name="userControl"></param>
        /// <returns></returns>
        bool Contains(UserControl userControl);

        IExcelCustomTaskPane Add(UserControl userControl, String title);

        IExcelCustomTaskPane GetCustomPane(UserControl userControl);

        int Count { get; }

        void Close();

    }
}
