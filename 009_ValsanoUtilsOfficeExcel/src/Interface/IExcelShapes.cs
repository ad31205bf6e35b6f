namespace Valsano.Utils.Office.Excel.Interface
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps a sheet's shape collection; disposing it is the caller's job, as every wrapper here is
    /// IDisposable.
    /// </summary>
    public interface IExcelShapes: IDisposable
    {

        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        int Count { get; }

        /// <summary>
        /// The index base is set by the implementation, not by this contract.
        /// </summary>
        IExcelShape Item(int index);

        /// <summary>
        /// Names select existing shapes by name, so duplicates or unknown names depend on the
        /// implementation.
        /// </summary>
        IExcelShapeRange GetRange(string[] names);

        IExcelShape AddPicture(string Filename, float Left, float Top, float Width, float Height);
        
        /// <summary>
        /// The extra flag selects an elliptical picture frame, spelled isEllepse as declared.
        /// </summary>
        IExcelShape AddPicture(string Filename, float Left, float Top, float Width, float Height, bool isEllepse);

        IExcelShape AddLine(float BeginX, float BeginY, float EndX, float EndY);

        /// <summary>
        /// Points are in sheet coordinates, and at least two are needed for a visible line.
        /// </summary>
        IExcelShape AddPolyline(System.Drawing.PointF[] SafeArrayOfPoints);

        IExcelShape AddCurve(System.Drawing.PointF[] SafeArrayOfPoints);

        /// <summary>
        /// 圆弧
        /// </summary>
        /// <param name="center">圆心点</param>
        /// <param name="R">半径</param>
        /// <param name="statrAngle">开始角度  x正半轴方向顺时针旋转的角度（0到360）</param>
        /// <param name="sweepAngle">圆弧对应的圆周角的度量大小  (-360到360)</param>
        /// <returns></returns>
        IExcelShape AddArc(System.Drawing.PointF center, float R, float statrAngle, float sweepAngle);

        /// <summary>
        /// 弓形
        /// </summary>
        /// <param name="center">圆心点</param>
        /// <param name="R">半径</param>
        /// <param name="statrAngle">开始角度  x正半轴方向顺时针旋转的角度（0到360）</param>
        /// <param name="sweepAngle">圆弧对应的圆周角的度量大小  (-360到360)</param>
        /// <returns></returns>
        IExcelShape AddChord(System.Drawing.PointF center, float R, float statrAngle, float sweepAngle);


        /// <summary>
        /// 椭圆
        /// </summary>
        /// <param name="left">left – The left boundary of the rectangle that frames the ellipse.</param>
        /// <param name="top">top – The top boundary of the rectangle that frames the ellipse.</param>
        /// <param name="width">width – The width of the rectangle that frames the ellipse.</param>
        /// <param name="height">height – The height of the rectangle that frames the ellipse.</param>
        /// <returns></returns>
        IExcelShape AddEllipse(float left, float top, float width, float height);

        /// <summary>
        /// 矩形
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        IExcelShape AddRectangle(System.Drawing.RectangleF rect);

        /// <summary>
        /// Begin and end points share the coordinate units of AddLine.
        /// </summary>
        IExcelShape AddConnector(CONNECTOR_TYPE connectorType, System.Single BeginX, System.Single BeginY, System.Single EndX, System.Single EndY);


        /// <summary>
        /// 横排文本 
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        IExcelShape AddTextboxHorizontal(RectangleF rect);

        /// <summary>
        /// 竖排文本
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        IExcelShape AddTextboxVertical(RectangleF rect);

        /// <summary>
        /// 右旋转
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        IExcelShape AddTextboxPlus90Rotate(RectangleF rect);

        /// <summary>
        /// 左旋转
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        IExcelShape AddTextboxMinus90Rotate(RectangleF rect);

        /// <summary>
        /// Declared directly so foreach works on the wrapper even though it is not IEnumerable.
        /// </summary>
        IEnumerator<IExcelShape> GetEnumerator();
        void SelectAll();
    }
}
