/*
 * Declares the page break collection: count, indexing, enumeration, and Add at a given range.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelPageBreaks : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelPageBreak this[int Index] { get; }

        IEnumerator<IExcelPageBreak> GetEnumerator();

        IExcelPageBreak Add(IExcelRange range);
    }
}
