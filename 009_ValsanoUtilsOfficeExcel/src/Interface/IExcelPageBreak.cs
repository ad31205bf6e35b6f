/*
 * Declares a page break whose location range can be moved, or dragged off in a direction for a
 * region index.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelPageBreak : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelRange Location { get; set; }

        void DragOff(EXCEL_DIRECTION direction, int RegionIndex);
    }
}
