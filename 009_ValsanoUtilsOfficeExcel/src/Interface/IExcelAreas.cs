/*
 * Declares the area list of a range. Range(index) and the indexer both return an IExcelRange by
 * position; Count bounds the index.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelAreas : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelRange Range(int index);

        IExcelRange this[int index] { get; }

        IEnumerator<IExcelRange> GetEnumerator();
    }
}
