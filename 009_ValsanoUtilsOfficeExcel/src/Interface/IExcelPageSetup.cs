/*
 * Declares print layout settings: orientation, order, paper size, margins, title rows, print area,
 * centering and a fit-to-one-page call.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelPageSetup : IDisposable
    {
        IExcelApplication Application { get; }

        /// <summary>
        /// 列印方向
        /// </summary>
        EXCEL_PAGE_ORIENTATION Orientation { get; set; }

        /// <summary>
        /// 編碼方向
        /// </summary>
        EXCEL_ORDER Order { get; set; }

        /// <summary>
        /// 列印紙張
        /// </summary>
        EXCEL_PAPERSIZE PaperSize { get; set; }

        /// <summary>
        /// The margins are doubles; the interface does not state their unit.
        /// </summary>
        double TopMargin { get; set; }

        double BottomMargin { get; set; }

        double LeftMargin { get; set; }

        double RightMargin { get; set; }

        /// <summary>
        /// Title rows are given as a start and end row number instead of an address string, unlike
        /// PrintArea.
        /// </summary>
        void SetPrintTitleRows(int startRow, int endRow);

        String PrintArea { get; set; }

        void FitOnePage();

        bool CenterHorizontally { get; set; }

        bool CenterVertically { get; set; }
    }
}
