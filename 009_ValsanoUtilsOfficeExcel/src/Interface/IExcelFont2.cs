/*
 * Declares a font wrapper with a single write-only far-east name.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelFont2 : IDisposable
    {
        IExcelApplication Application { get; }

        string NameFarEast { set; }
    }
}
