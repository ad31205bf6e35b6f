/*
 * Declares a control collection that creates popups or buttons, returning the wrapped type, and
 * lists its children by index or foreach.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelCommandBarControls : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelCommandBarPopup AddCommandBarPopup();

        IExcelCommandBarButton AddCommandBarButton();

        IExcelCommandBarControl this[int Index] { get; }

        IEnumerator<IExcelCommandBarControl> GetEnumerator();
    }
}
