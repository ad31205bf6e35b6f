/*
 * Declares a character span of a cell with its own font, text access and an Insert that takes a
 * string.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelCharacters : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelFont Font { get; }

        void Insert(string String);

        string Text { get; set; }
    }
}
