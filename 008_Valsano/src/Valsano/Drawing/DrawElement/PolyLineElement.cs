/*
 * Draws an open polyline or a closed polygon from a PolyLineD. A closed shape can also be filled.
 * Distance is measured to the nearest segment, Contains is passed to the polyline, and every
 * vertex is offered as a snap point.
 */
using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 折れ線・多角形の要素
	/// </summary>
	public class PolyLineElement : BaseDrawElement
	{
		/// <summary>
		/// 折れ線を指定して作成します
		/// </summary>
		public PolyLineElement(PolyLineD polyLine)
		{
			PolyLine = polyLine;
		}

		/// <summary>
		/// 形
		/// </summary>
		public PolyLineD PolyLine { get; private set; }

		/// <summary>
		/// 塗りつぶしのブラシ (PolyLine.IsFillArea のとき)
		/// </summary>
		public Brush Brush { get; set; }

		public override RectangleD GetRectangle()
		{
			return PolyLine.GetBounds();
		}

		public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
		{
			PointF[] pts = PolyLine.ToPointFs();
			// With fewer than two points there is no segment to draw, so nothing is painted.
			if (pts.Length < 2) return;
			if (PolyLine.IsClose)
			{
				// The fill is painted before the outline so the outline stays visible on top. In
				// the dependent mode GetDrawBrush replaces the brush with one in the temporary
				// colour.
				if (PolyLine.IsFillArea && Brush != null) g.FillPolygon(GetDrawBrush(info, Brush), pts);
				g.DrawPolygon(GetDrawPen(info), pts);
			}
			else
			{
				g.DrawLines(GetDrawPen(info), pts);
			}
		}

		/// <summary>
		/// 点が閉じた多角形の内側にあるか
		/// </summary>
		public override bool Contains(PointD point)
		{
			return PolyLine.Contains(point);
		}

		public override PointD? DistCheckPoint(PointD point, out double distance)
		{
			// Distance goes to the closest of the polyline's segments, as returned by GetSegments.
			return NearestOnSegments(PolyLine.GetSegments(), point, out distance);
		}

		public override bool GetTipPoint(out PointD[] points)
		{
			// Copying into a new array keeps the caller from changing the polyline's own point
			// collection.
			points = new System.Collections.Generic.List<PointD>(PolyLine.Points).ToArray();
			return points.Length > 0;
		}
	}
}
