namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    /// <summary>
    /// A span of text in a newer-style frame.
    /// </summary>
    public interface IExcelTextRange2 : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }


        /// <summary>
        /// return a write-only font object 
        /// </summary>
        IExcelFont2 Font { get; }

        
        /// <summary>
        /// Returns a sub-span of this range; Start and Length measure characters.
        /// </summary>
        IExcelTextRange2 CharactersRange(int Start, int Length);
    }
}
