/*
 * Builds composite drawing elements whose shape is the combination of their children. Bounds,
 * drawing, hit tests, nearest-point search and snap points each loop over the children in sibling
 * order and merge the results. Only IDrawElement items can be added as children. GroupElement adds
 * nothing to this base and serves as a plain container, for example as a drawing-data root.
 */
using System.Collections.Generic;
using System.Drawing;
using Valsano.Data;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 子の図形要素を持つ要素の基本クラス。形・描画・当たり判定は子をまとめたものです
	/// </summary>
	public abstract class BaseNodeDrawElement : BaseDrawElement
	{
		/// <summary>
		/// 子の図形要素 (先頭から Next でたどる順)
		/// </summary>
		protected IEnumerable<IDrawElement> Children
		{
			get
			{
				for (IDataItem item = Child; item != null; item = item.Next)
				{
					// Items that are not IDrawElement are skipped, so the enumeration contains
					// only drawable children.
					if (item is IDrawElement) yield return (IDrawElement)item;
				}
			}
		}

		/// <summary>
		/// 子は図形要素のみ持てます
		/// </summary>
		public override bool CanChildItemType(IDataItem item)
		{
			return item is IDrawElement;
		}

		/// <summary>
		/// 子をすべて囲む矩形 (子が無ければ Empty)
		/// </summary>
		public override RectangleD GetRectangle()
		{
			// The first child's bounds seed the union, so an Empty start never enlarges the
			// result. Example: children (0,0,2,2) and (5,1,1,4) give (0,0,6,5). With no children
			// the result is Empty.
			RectangleD r = RectangleD.Empty;
			bool first = true;
			foreach (IDrawElement e in Children)
			{
				RectangleD b = e.GetRectangle();
				r = first ? b : RectangleD.Union(r, b);
				first = false;
			}
			return r;
		}

		/// <summary>
		/// 子を順に描画します
		/// </summary>
		public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
		{
			foreach (IDrawElement e in Children) e.Draw(g, info, view);
		}

		public override bool Contains(PointD point)
		{
			foreach (IDrawElement e in Children)
			{
				// This returns on the first child that contains the point; later children are not
				// tested.
				if (e.Contains(point)) return true;
			}
			return false;
		}

		public override PointD? DistCheckPoint(PointD point, out double distance)
		{
			PointD? best = null;
			distance = double.MaxValue;
			foreach (IDrawElement e in Children)
			{
				double d;
				PointD? p = e.DistCheckPoint(point, out d);
				// Children that cannot measure return null and are ignored. If none can measure,
				// the result is null and the distance stays double.MaxValue.
				if (p != null && d < distance) { distance = d; best = p; }
			}
			return best;
		}

		public override bool GetTipPoint(out PointD[] points)
		{
			List<PointD> list = new List<PointD>();
			foreach (IDrawElement e in Children)
			{
				PointD[] pts;
				// Snap points from all children are concatenated in child order, and children that
				// report none add nothing.
				if (e.GetTipPoint(out pts) && pts != null) list.AddRange(pts);
			}
			// An empty array is still assigned, so callers get a non-null array even when the
			// method returns false.
			points = list.ToArray();
			return list.Count > 0;
		}
	}

	/// <summary>
	/// 図形要素のまとまり (グループ)
	/// </summary>
	public class GroupElement : BaseNodeDrawElement
	{
	}
}
