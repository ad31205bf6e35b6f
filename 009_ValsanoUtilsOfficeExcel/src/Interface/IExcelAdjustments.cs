/*
 * Declares an indexed, counted list of float adjustment values that can be read and written by
 * position.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelAdjustments : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        float this[int Index] { get; set; }
    }
}
