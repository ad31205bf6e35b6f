/*
 * Declares a selected drawing object: scaling, rotation, flipping, z-order and position, with
 * ShapeRange leading to group-level operations.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelDrawingObject : IDisposable
    {
        IExcelApplication Application { get; }

        /// <summary>
        /// Returns a bool, unlike the CopyPicture members on IExcelShape and IExcelRange.
        /// </summary>
        bool CopyPicture(EXCEL_COPY_PICTURE_FORMAT format);

        void ScaleHeight(float Factor, bool RelativeToOriginalSize);

        void ScaleWidth(float Factor, bool RelativeToOriginalSize);

        void ScaleSize(float Factor);

        void Rotation(float Factor);

        void FlipHorizontal();

        void FlipVertical();

        void BringToFront();

        void SendToBack();

        float Top { get; set; }

        float Left { get; set; }


        IExcelShapeRange ShapeRange { get; }

    }
}
