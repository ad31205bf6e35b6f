/*
 * Declares one border edge with a read-write color, line style and weight.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelBorder : IDisposable
    {
        IExcelApplication Application { get; }

        int Color { get; set; }

        EXCEL_LINESTYLE LineStyle { get; set; }

        EXCEL_BORDER_WEIGHT Weight { get; set; }
    }
}
