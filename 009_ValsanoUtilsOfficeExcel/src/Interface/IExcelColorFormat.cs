/*
 * Declares a color holder whose value is one int, read and written through RGB.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelColorFormat : IDisposable
    {
        IExcelApplication Application { get; }

        int RGB { get; set; }
    }
}
