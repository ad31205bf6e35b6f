/*
 * Declares a shape fill with back and fore colors, a pattern, visibility and a Solid method.
 * Transparency can only be set.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelFillFormat : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelColorFormat BackColor { get; }

        IExcelColorFormat ForeColor { get; }

        EXCEL_MSOPATTERNTYPE Pattern { get; set; }

        float Transparency { set; }

        void Solid();

        bool Visible { get; set; }

    }
}
