/*
 * Declares a command bar with its controls, visibility, position and placement fields, and a
 * Delete method.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelCommandBar : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelCommandBarControls Controls { get; }

        bool Enabled { get; set; }

        bool Visible { get; set; }

        string Name { get; set; }

        ExcelMsoBarPosition Position { get; set; }

        int Top { get; set; }

        int Left { get; set; }

        int RowIndex { get; set; }

        void Delete();
    }
}
