/*
 * Holds an ordered list of double-precision vertices that form an open polyline or, when IsClose
 * is set, a closed polygon. Vertices are only ever appended, and the rectangle constructor fills
 * in four corners and marks the shape closed. GetBounds, GetSegments and Contains all walk the
 * same list, with IsClose deciding whether the edge from the last vertex back to the first counts.
 * ToPointFs converts the list to float points for drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Valsano.Drawing
{
	/// <summary>
	/// 頂点の並びからなる折れ線 (閉じれば多角形)
	/// </summary>
	[Serializable]
	public class PolyLineD
	{
		private readonly List<PointD> points = new List<PointD>();

		/// <summary>
		/// 空の折れ線を作成します
		/// </summary>
		public PolyLineD()
		{
		}

		/// <summary>
		/// 矩形の 4 隅を左上から時計回りに結んだ、閉じた折れ線を作成します
		/// </summary>
		public PolyLineD(RectangleD rect)
		{
			// Corners go top-left, top-right, bottom-right, bottom-left, so each neighbouring pair
			// is one side and IsClose supplies the fourth side.
			points.Add(new PointD(rect.Left, rect.Top));
			points.Add(new PointD(rect.Right, rect.Top));
			points.Add(new PointD(rect.Right, rect.Bottom));
			points.Add(new PointD(rect.Left, rect.Bottom));
			IsClose = true;
		}

		/// <summary>
		/// 頂点を追加します
		/// </summary>
		public void Add(PointD pt)
		{
			points.Add(pt);
		}

		/// <summary>
		/// 頂点の数
		/// </summary>
		public int Count
		{
			get { return points.Count; }
		}

		/// <summary>
		/// 終点と始点を結ぶか
		/// </summary>
		public bool IsClose { get; set; }

		/// <summary>
		/// 閉じた内側を塗りつぶすか
		/// </summary>
		public bool IsFillArea { get; set; }

		/// <summary>
		/// 頂点を囲む最小の矩形 (頂点が無ければ Empty)
		/// </summary>
		public RectangleD GetBounds()
		{
			if (points.Count == 0) return RectangleD.Empty;
			// Starting from opposite extremes lets the first vertex set all four bounds; a single
			// vertex gives a zero-size rectangle at that point.
			double l = double.MaxValue, t = double.MaxValue, r = double.MinValue, b = double.MinValue;
			foreach (PointD p in points)
			{
				l = Math.Min(l, p.X); t = Math.Min(t, p.Y);
				r = Math.Max(r, p.X); b = Math.Max(b, p.Y);
			}
			return new RectangleD(l, t, r - l, b - t);
		}

		/// <summary>
		/// 頂点 (追加した順)
		/// </summary>
		public IList<PointD> Points
		{
			// Returns a read-only wrapper over the internal list, so callers can read the vertices
			// but must use Add to change them.
			get { return points.AsReadOnly(); }
		}

		/// <summary>
		/// 辺の一覧 (閉じていれば終点から始点への辺を含む)
		/// </summary>
		internal IEnumerable<LineD> GetSegments()
		{
			for (int i = 1; i < points.Count; i++) yield return new LineD(points[i - 1], points[i]);
			// The closing edge needs three or more vertices, because with two it would retrace the
			// only segment. A closed two-point line therefore yields one segment and a closed
			// square yields four.
			if (IsClose && points.Count > 2) yield return new LineD(points[points.Count - 1], points[0]);
		}

		/// <summary>
		/// 点が閉じた多角形の内側にあるか (交差数判定。閉じていなければ false)
		/// </summary>
		public bool Contains(PointD pt)
		{
			if (!IsClose || points.Count < 3) return false;
			bool inside = false;
			// This is an even-odd ray cast. j trails i, so the first pass pairs the last vertex
			// with the first, and every edge, the closing one included, is tested once.
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
			{
				PointD a = points[i], b = points[j];
				// The first test keeps only edges that straddle the horizontal line through pt,
				// which also skips horizontal edges and so avoids dividing by zero. The second
				// test checks that the crossing lies to the right of pt.
				if ((a.Y > pt.Y) != (b.Y > pt.Y) && pt.X < (b.X - a.X) * (pt.Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		/// <summary>
		/// 描画用の単精度の頂点配列
		/// </summary>
		internal PointF[] ToPointFs()
		{
			return points.ConvertAll(p => (PointF)p).ToArray();
		}
	}
}
