using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    /// <summary>
    /// セル範囲や文字列のフォント。Color は OLE 色 (ColorTranslator.ToOle) をそのまま渡す。
    /// </summary>
    public interface IExcelFont : IDisposable
    {
        IExcelApplication Application { get; }

        int Color { get; set; }

        XlUnderlineStyle Underline { get; set; }
    }
}
