/*
 * Exposes a text frame through a set-only word-wrap flag and a text range for font access.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    public interface IExcelTextFrame2 : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        bool WordWrap { set; }

        IExcelTextRange2 TextRange { get;}
    }
}
