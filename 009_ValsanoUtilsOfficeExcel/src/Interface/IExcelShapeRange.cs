/*
 * Declares a set of shapes handled together: grouping, scaling, rotation, flipping, z-order,
 * position and lock aspect ratio. Its members are reached by count and index.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelShapeRange : IDisposable
    {
        IExcelApplication Application { get; }

        /// <summary>
        /// Returns the group it forms as a single IExcelShape.
        /// </summary>
        IExcelShape Group();

        void ScaleHeight(float Factor, bool RelativeToOriginalSize);

        void ScaleWidth(float Factor, bool RelativeToOriginalSize);

        float Rotation { get; set; }

        void FlipFlipHorizontal();

        void FlipFlipVertical();

        void SendToBack();

        void BringToFront();

        float Top { get; set; }

        float Left { get; set; }

        bool LockAspectRatio { get; set; }

        int Count { get; }

        /// <summary>
        /// Each member is an IExcelShape; Count bounds the index.
        /// </summary>
        IExcelShape this[int index] { get; }
    }
}
