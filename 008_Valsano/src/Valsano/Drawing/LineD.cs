/*
 * Stores a segment between two double-precision points. GetNearestPoint projects a point onto the
 * segment, clamps the result to the endpoints and returns the closest point together with its
 * Euclidean distance.
 */
using System;

namespace Valsano.Drawing
{
	/// <summary>
	/// 2 点を結ぶ線分
	/// </summary>
	[Serializable]
	public class LineD
	{
		/// <summary>
		/// 始点と終点を指定して作成します
		/// </summary>
		public LineD(PointD start, PointD end)
		{
			Start = start;
			End = end;
		}

		/// <summary>
		/// 始点
		/// </summary>
		public PointD Start { get; set; }

		/// <summary>
		/// 終点
		/// </summary>
		public PointD End { get; set; }

		/// <summary>
		/// 線分上で点に最も近い点と、その距離
		/// </summary>
		public PointD GetNearestPoint(PointD pt, out double distance)
		{
			double dx = End.X - Start.X, dy = End.Y - Start.Y;
			double len2 = dx * dx + dy * dy;
			// t is the projection of the point onto the segment as a fraction of its length. A
			// zero-length segment uses t = 0, which picks Start and avoids dividing by zero.
			double t = len2 == 0 ? 0 : ((pt.X - Start.X) * dx + (pt.Y - Start.Y) * dy) / len2;
			// Example: Start (0,0), End (10,0) and pt (15,3) give t = 1.5, which is clamped to 1.
			// The near point is (10,0) and the distance is √34 ≈ 5.83.
			t = Math.Max(0, Math.Min(1, t));
			PointD near = new PointD(Start.X + dx * t, Start.Y + dy * t);
			distance = Math.Sqrt((pt.X - near.X) * (pt.X - near.X) + (pt.Y - near.Y) * (pt.Y - near.Y));
			return near;
		}
	}
}
