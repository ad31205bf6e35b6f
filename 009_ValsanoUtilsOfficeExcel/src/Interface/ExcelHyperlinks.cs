/*
 * Declares a hyperlink wrapper and its collection, whose only creator links a range to a named
 * sheet with display text.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelHyperlink : IDisposable
    {
        IExcelApplication Application { get; }
    }

    public interface IExcelHyperlinks : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelHyperlink AddSheetA1Link(IExcelRange range, string sheetName, string displayText);
    }
}
