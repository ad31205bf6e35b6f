/*
 * Draws a straight segment and supports hit testing against it. Bounds come from the two
 * endpoints, the nearest-point search is passed to LineD, and both endpoints are offered as snap
 * points.
 */
using System;
using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 線分の要素
	/// </summary>
	public class LineElement : BaseDrawElement
	{
		/// <summary>
		/// 線分を指定して作成します
		/// </summary>
		public LineElement(LineD line)
		{
			Line = line;
		}

		/// <summary>
		/// 形
		/// </summary>
		public LineD Line { get; private set; }

		public override RectangleD GetRectangle()
		{
			PointD s = Line.Start, e = Line.End;
			// Using Min and Abs makes the box independent of direction. Example: start (5,1) and
			// end (2,4) give (2,1,3,3).
			return new RectangleD(Math.Min(s.X, e.X), Math.Min(s.Y, e.Y), Math.Abs(e.X - s.X), Math.Abs(e.Y - s.Y));
		}

		public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
		{
			g.DrawLine(GetDrawPen(info), (PointF)Line.Start, (PointF)Line.End);
		}

		public override PointD? DistCheckPoint(PointD point, out double distance)
		{
			// This always returns a point, so a line can always be measured. Contains stays false,
			// as inherited from the base class.
			return Line.GetNearestPoint(point, out distance);
		}

		public override bool GetTipPoint(out PointD[] points)
		{
			points = new PointD[] { Line.Start, Line.End };
			return true;
		}
	}
}
