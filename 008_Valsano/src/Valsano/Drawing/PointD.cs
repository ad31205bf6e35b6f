using System;

namespace Valsano.Drawing
{
	/// <summary>
	/// 倍精度の座標 (mm 単位の図面座標など)
	/// </summary>
	[Serializable]
	public struct PointD
	{
		/// <summary>
		/// 原点 (0,0)
		/// </summary>
		public static readonly PointD Empty = new PointD();

		private double x;
		private double y;

		/// <summary>
		/// 座標を指定して作成します
		/// </summary>
		public PointD(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// X 座標
		/// </summary>
		public double X
		{
			get { return x; }
			set { x = value; }
		}

		/// <summary>
		/// Y 座標
		/// </summary>
		public double Y
		{
			get { return y; }
			set { y = value; }
		}

		/// <summary>
		/// 原点かどうか
		/// </summary>
		public bool IsEmpty
		{
			get { return x == 0 && y == 0; }
		}

		/// <summary>
		/// 整数座標から変換します
		/// </summary>
		public static explicit operator PointD(System.Drawing.Point pt)
		{
			return new PointD(pt.X, pt.Y);
		}

		/// <summary>
		/// 単精度座標へ変換します
		/// </summary>
		public static explicit operator System.Drawing.PointF(PointD pt)
		{
			return new System.Drawing.PointF((float)pt.x, (float)pt.y);
		}

		public override string ToString()
		{
			return "{X=" + x + ",Y=" + y + "}";
		}
	}
}
