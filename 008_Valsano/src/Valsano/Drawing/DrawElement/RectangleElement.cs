/*
 * Draws the outline of a rectangle. Hit testing counts the whole area as inside, while
 * nearest-point distance is measured to the four edges. The four corners are offered as snap
 * points.
 */
using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 矩形の枠の要素
	/// </summary>
	public class RectangleElement : BaseDrawElement
	{
		/// <summary>
		/// 矩形を指定して作成します
		/// </summary>
		public RectangleElement(RectangleD rect)
		{
			Rectangle = rect;
		}

		/// <summary>
		/// 形
		/// </summary>
		public RectangleD Rectangle { get; set; }

		public override RectangleD GetRectangle()
		{
			return Rectangle;
		}

		public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
		{
			// Graphics.DrawRectangle takes floats, so the double coordinates are narrowed here.
			g.DrawRectangle(GetDrawPen(info), (float)Rectangle.X, (float)Rectangle.Y, (float)Rectangle.Width, (float)Rectangle.Height);
		}

		/// <summary>
		/// 点が枠の内側 (辺上を含む) にあるか
		/// </summary>
		public override bool Contains(PointD point)
		{
			return Rectangle.Contains(point);
		}

		public override PointD? DistCheckPoint(PointD point, out double distance)
		{
			// Building a PolyLineD from the rectangle supplies its edges, so a point inside still
			// gets its distance to the nearest edge rather than 0.
			return NearestOnSegments(new PolyLineD(Rectangle).GetSegments(), point, out distance);
		}

		public override bool GetTipPoint(out PointD[] points)
		{
			// The corners are listed in order around the rectangle, starting at the top left.
			points = new PointD[] { Rectangle.TopLeft, Rectangle.TopRight, Rectangle.BottomRight, Rectangle.BottomLeft };
			return true;
		}
	}
}
