/*
 * Declares a clickable command bar control with a click callback whose ref flag the handler may
 * set. Its images are write-only, so Mask and Picture cannot be read back.
 */
using System;
using System.Drawing;

namespace Valsano.Utils.Office.Excel.Interface
{
    public delegate void Event_CommandBarButtonEvents_ClickEventHandler(IExcelCommandBarButton Ctrl, ref bool CancelDefault);

    public interface IExcelCommandBarButton : IExcelCommandBarControl, IDisposable
    {
        Event_CommandBarButtonEvents_ClickEventHandler OnClickEvent { get; set; }

        ExcelMsoButtonStyle Style { get; set; }

        bool IsPictureSupport { get; }

        Image Mask { set; }

        Image Picture { set; }

    }
}
