/*
 * Declares the members of a grouped shape, reached by zero-argument Count and positional Item.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelGroupShapes : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelShape Item(int index);
    }
}
