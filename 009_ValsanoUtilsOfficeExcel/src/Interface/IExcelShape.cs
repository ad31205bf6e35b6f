/*
 * Declares a drawing shape: name, geometry, rotation, fill, line, text frames, connectors and its
 * anchoring cells. The IsGroup, IsTextBox and IsCircle flags tell which kind it is. GroupItems
 * lists a group's members as IExcelShape, so a nested group can be walked by checking IsGroup on
 * each item. Select, Delete, Copy and CopyPicture act on the shape itself, and IncrementTop and
 * IncrementLeft move it by an offset.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelShape : IDisposable
    {
        IExcelApplication Application { get; }

        String Name { get; set; }

        bool LockAspectRatio { get; set; }

        IExcelAdjustments Adjustments { get; }

        IExcelLineFormat Line { get; }

        IExcelFillFormat Fill { get; }

        IExcelTextFrame TextFrame { get; }

        IExcelTextFrame2 TextFrame2 { get; }

        bool IsCircle { get; }

        float Left { get; set; }

        float Top { get; set; }

        float Width { get; set; }

        float Height { get; set; }

        bool IsGroup { get; }

        bool IsTextBox { get; }

        IExcelGroupShapes GroupItems { get; }

        /// <summary>
        /// TopLeftCell and BottomRightCell return the cells at the shape's corners as IExcelRange.
        /// </summary>
        IExcelRange BottomRightCell { get; }

        IExcelRange TopLeftCell { get; }

        float Rotation { get; set; }

        void Select();

        void Delete();

        void Copy();

        void CopyPicture();

        /// <summary>
        /// IncrementTop and IncrementLeft take an amount to add, while setting Top or Left assigns
        /// an absolute position.
        /// </summary>
        void IncrementTop(float Incremanet);

        void IncrementLeft(float Incremanet);

        AUTO_SHAPE_TYPE AutoShapeType { get; set; }

        IExcelConnectorFormat ConnectorFormat { get; }
    }
}
