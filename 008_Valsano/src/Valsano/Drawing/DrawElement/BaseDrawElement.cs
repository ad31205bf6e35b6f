using System.Drawing;
using Valsano.Data;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 図形要素の基本クラス。描き方が「依存」のときは描画データの一時色で描きます。
	/// 描画データの木の葉で、子は持てません
	/// </summary>
	public abstract class BaseDrawElement : KsNodeDataItem, IDrawElement
	{
		/// <summary>
		/// 利用者が自由に使うデータ
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// 線を描くペン
		/// </summary>
		public Pen Pen { get; set; } = new Pen(Color.Black);

		/// <summary>
		/// 選択できるか
		/// </summary>
		public bool CanSelect { get; set; } = true;

		/// <summary>
		/// 移動できるか
		/// </summary>
		public bool CanMove { get; set; } = true;

		/// <summary>
		/// 大きさを変えられるか
		/// </summary>
		public bool CanResize { get; set; } = true;

		public abstract RectangleD GetRectangle();

		public abstract void Draw(Graphics g, DrawInfo info, IDrawElementView view);

		/// <summary>
		/// 点が要素の内側にあるか (既定は内側を持たない要素として false)
		/// </summary>
		public virtual bool Contains(PointD point)
		{
			return false;
		}

		/// <summary>
		/// 線上で最も近い点 (既定は測れない要素として null)
		/// </summary>
		public virtual PointD? DistCheckPoint(PointD point, out double distance)
		{
			distance = double.MaxValue;
			return null;
		}

		/// <summary>
		/// 要素を囲む矩形が丸ごと rect の内側にあるか
		/// </summary>
		public virtual bool IsContainsRectangle(RectangleD rect)
		{
			return rect.Contains(GetRectangle());
		}

		/// <summary>
		/// 吸着に使う点 (既定は無し)
		/// </summary>
		public virtual bool GetTipPoint(out PointD[] points)
		{
			points = null;
			return false;
		}

		/// <summary>
		/// 図形要素は子を持てません
		/// </summary>
		public override bool CanChildItemType(IDataItem item)
		{
			return false;
		}

		/// <summary>
		/// 描き方に応じたペン (「依存」なら同じ太さ・線種で一時色にしたもの)
		/// </summary>
		protected Pen GetDrawPen(DrawInfo info)
		{
			if (info == null || info.Condition != DrawCondition.依存) return Pen;
			Pen pen = (Pen)Pen.Clone();
			pen.Color = info.TempColor;
			return pen;
		}

		/// <summary>
		/// 描き方に応じた塗りつぶしのブラシ (「依存」なら一時色)
		/// </summary>
		protected Brush GetDrawBrush(DrawInfo info, Brush brush)
		{
			if (info == null || info.Condition != DrawCondition.依存) return brush;
			return new SolidBrush(info.TempColor);
		}

		/// <summary>
		/// 辺の並びのうち点に最も近い点 (辺が無ければ null)
		/// </summary>
		protected static PointD? NearestOnSegments(System.Collections.Generic.IEnumerable<LineD> segments, PointD point, out double distance)
		{
			PointD? best = null;
			distance = double.MaxValue;
			foreach (LineD s in segments)
			{
				double d;
				PointD p = s.GetNearestPoint(point, out d);
				if (d < distance) { distance = d; best = p; }
			}
			return best;
		}
	}
}
