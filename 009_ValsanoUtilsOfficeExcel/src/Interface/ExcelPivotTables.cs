/*
 * Declares pivot table wrappers: a collection that counts and enumerates tables, each exposing its
 * range as TableRange2.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelPivotTable : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelRange TableRange2 { get; }
    }

    public interface IExcelPivotTables : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IEnumerator<IExcelPivotTable> GetEnumerator();
    }
}
