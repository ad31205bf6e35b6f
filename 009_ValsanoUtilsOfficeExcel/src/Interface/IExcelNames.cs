/*
 * Declares the name collection: count, positional access, enumeration, and Add from a name and a
 * data string.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelNames : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelName this[int Index] { get; }

        IExcelName Add(string name, string data);

        IEnumerator<IExcelName> GetEnumerator();
    }
}
