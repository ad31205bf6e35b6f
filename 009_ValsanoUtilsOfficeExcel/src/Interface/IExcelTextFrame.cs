namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    /// <summary>
    /// Text layout for a shape: margins, alignment and orientation.
    /// </summary>
    public interface IExcelTextFrame : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        /// <summary>
        /// Turning this on means the margin values are chosen automatically.
        /// </summary>
        bool AutoMargins { get; set; }

        float MarginBottom { get; set; }

        float MarginLeft { get; set; }

        float MarginRight { get; set; }

        float MarginTop { get; set; }

        EXCEL_XLHALIGN HorizontalAlignment { get; set; }

        EXCEL_XLVALIGN VerticalAlignment { get; set; }

        /// <summary>
        /// Covers the frame's whole text; use CharactersRange for part of it.
        /// </summary>
        IExcelCharacters Characters { get;}

        /// <summary>
        /// Characters 文本区域信息
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="Length"></param>
        /// <returns></returns>
        IExcelCharacters CharactersRange(object Start, object Length);

        /// <summary>
        /// When on, the shape resizes to fit its text, so later size settings may be overridden.
        /// </summary>
        bool AutoSize { get; set; }

        /// <summary>
        /// Replaces all text, so earlier character formatting may be lost.
        /// </summary>
        void SetText(string text);

        /// <summary>
        /// Determines the orientation of the text in an object. 
        /// </summary>
        EXCEL_TEXT_ORIENTATION Orientation { get; set; }
    }
}
