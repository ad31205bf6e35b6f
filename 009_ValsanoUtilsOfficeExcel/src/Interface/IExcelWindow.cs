/*
 * Describes one application window: its selected sheets, visible cells, view mode, zoom, position
 * and size, plus conversion from points to screen pixels and lookup of what lies under a screen
 * point. Every wrapper here is disposable, so callers release it after use.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    public interface IExcelWindow : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        IExcelSheets SelectedSheets { get; }

        IExcelRange VisibleRange { get;}

        EXCEL_WINDOW_VIEW View { get; set; }

        bool IsWorkbookWindow { get; }

        bool Visible { get; set; }

        /// <summary>
        /// 缩放
        /// </summary>
        int Zoom { get; set; }


        /// <summary>
        /// Converts horizontally only; use the Y variant for vertical distances, since the two axes
        /// are handled separately.
        /// </summary>
        int PointsToScreenPixelsX(int Points);

        int PointsToScreenPixelsY(int Points);

        /// <summary>
        ///  窗口位置
        /// </summary>
        double Top { get; set; }

        /// <summary>
        ///  窗口位置
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// 窗口高度
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// 窗口宽度
        /// </summary>
        double Width { get; set; }


        /// <summary>
        /// Returns a plain object, so callers must check what kind of item lies under the point
        /// before using it.
        /// </summary>
        object RangeFromPoint(int x, int y);

        IExcelDrawingObject SelectedDrawingObject { get; }

        int WindowNumber { get; }

        /// <summary>
        /// 激活窗口
        /// </summary>
        void Activate();
    }
}
