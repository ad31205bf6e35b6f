/*
 * Declares the entry point that checks availability, wraps an existing application object, or
 * starts one on a file, plus enums for bar position, file-format support and window state.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelInterface
    {
        bool IsActiveVersion();

        IExcelApplication CreateExcelApplication(object application);

        IExcelApplication ExecuteExcelApplication(String files, bool readOnly, bool showUpdateLinks, bool visible, bool displayAlerts);

        /// <summary>
        /// Same as the previous overload, but also takes a BeforeExcelShowDelegate callback. The
        /// files argument is a single string in both overloads.
        /// </summary>
        IExcelApplication ExecuteExcelApplication(string files, bool readOnly, bool showUpdateLinks, bool visible, bool displayAlerts, BeforeExcelShowDelegate beforExcelShowCallBack);
    }

    public enum ExcelMsoBarPosition
    {
        msoBarLeft = 0,
        msoBarTop = 1,
        msoBarRight = 2,
        msoBarBottom = 3,
        msoBarFloating = 4,
        msoBarPopup = 5,
        msoBarMenuBar = 6
    }

    public enum ExcelUseXLSXFileState
    {
        CanUseAll = 0,
        CanUseByConverter = 1,
        CannotUse = 2
    }

    public enum ExcelWindowState
    {
        xlNormal = -4143,
        xlMinimized = -4140,
        xlMaximized = -4137
    }
}
