/*
 * Declares a shape outline: colors, dash and line style, pattern, visibility, transparency and
 * weight. Arrowheads come in matching begin and end sets of length, style and width, so each end
 * of a line is set separately. Unlike IExcelFillFormat, Transparency here can be both read and
 * written.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelLineFormat : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelColorFormat BackColor { get; }

        EXCEL_MSOLINEDASHSTYLE DashStyle { get; set; }

        EXCEL_MSOARROWHEADLENGTH BeginArrowheadLength { get; set; }

        EXCEL_MSOARROWHEADSTYLE BeginArrowheadStyle { get; set; }

        EXCEL_MSOARROWHEADWIDTH BeginArrowheadWidth { get; set; }

        EXCEL_MSOARROWHEADLENGTH EndArrowheadLength { get; set; }

        EXCEL_MSOARROWHEADSTYLE EndArrowheadStyle { get; set; }

        EXCEL_MSOARROWHEADWIDTH EndArrowheadWidth { get; set; }

        IExcelColorFormat ForeColor { get; }

        EXCEL_MSOPATTERNTYPE Pattern { get; set; }

        EXCEL_MSOLINESTYLE Style { get; set; }

        bool Visible { get; set; }

        float Transparency { get; set; }

        float Weight { get; set; }
    }
}
