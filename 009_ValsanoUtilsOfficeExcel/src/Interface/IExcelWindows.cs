/*
 * Indexed, enumerable and disposable collection of window wrappers, with Count giving how many the
 * indexer can reach.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    using System;
    using System.Collections.Generic;

    public interface IExcelWindows : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelWindow this[int Index] { get; }

        IEnumerator<IExcelWindow> GetEnumerator();
    }
}
