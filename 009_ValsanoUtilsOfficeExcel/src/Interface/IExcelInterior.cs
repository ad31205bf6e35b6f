/*
 * Declares a cell interior with color, pattern and pattern color, plus queries for whether color
 * or pattern is none.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelInterior : IDisposable
    {
        IExcelApplication Application { get; }

        int Color { get; set; }

        EXCEL_PATTERN Pattern { get; set; }

        int PatternColor { get; set; }

        bool IsCellColorNone();

        bool IsCellPatternNone();
    }
}
