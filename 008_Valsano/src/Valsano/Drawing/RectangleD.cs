/*
 * A double-precision rectangle stored as a position and a size, with Left, Top, Right and Bottom
 * derived from them. It is a mutable struct: Inflate and Zoom change the value in place, so
 * calling them on a copy, such as the static readonly Empty, leaves the original unchanged. Union,
 * Intersect, Contains and IntersectsWith compare edges with inclusive bounds. Conversions link it
 * to System.Drawing's Rectangle and RectangleF.
 */
using System.Drawing;

namespace Valsano.Drawing
{
    /// <summary>
    /// double 精度の矩形（単位はミリメートルなど呼び出し側が決める）
    /// </summary>
    public struct RectangleD
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public RectangleD(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        /// <summary>
        /// Right and Bottom are derived, so the edge comparisons below treat Left and Top as the
        /// minimum and expect a non-negative Width and Height.
        /// </summary>
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }

        /// <summary>
        /// 2 つの対角の点を囲む矩形
        /// </summary>
        public RectangleD(PointD p1, PointD p2)
            : this(System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), System.Math.Abs(p2.X - p1.X), System.Math.Abs(p2.Y - p1.Y))
        {
        }

        /// <summary>
        /// 位置も大きさも 0 の矩形
        /// </summary>
        public static readonly RectangleD Empty = new RectangleD();

        /// <summary>
        /// 位置も大きさも 0 か
        /// </summary>
        public bool IsEmpty { get { return X == 0 && Y == 0 && Width == 0 && Height == 0; } }

        /// <summary>
        /// Adds half the size to the position; for example, (2,4,10,6) gives the centre (7,7).
        /// </summary>
        public PointD Center { get { return new PointD(X + Width / 2, Y + Height / 2); } }
        public PointD TopLeft { get { return new PointD(Left, Top); } }
        public PointD TopRight { get { return new PointD(Right, Top); } }
        public PointD BottomLeft { get { return new PointD(Left, Bottom); } }
        public PointD BottomRight { get { return new PointD(Right, Bottom); } }

        /// <summary>
        /// 左右に x、上下に y ずつ広げる（負なら縮める）
        /// </summary>
        public void Inflate(double x, double y)
        {
            // Moving the origin by x and growing the size by 2x keeps the centre fixed; for
            // example, (0,0,10,10) inflated by 2,1 becomes (-2,-1,14,12).
            X -= x;
            Y -= y;
            Width += 2 * x;
            Height += 2 * y;
        }

        /// <summary>
        /// 基点を中心に、X・Y 方向の倍率で拡大縮小する
        /// </summary>
        /// <param name="zoom">X・Y 方向の倍率</param>
        /// <param name="basePoint">基点</param>
        public void Zoom(PointD zoom, PointD basePoint)
        {
            // Each coordinate's distance from basePoint is scaled, so basePoint stays put: with
            // base X 0, X 10, Width 4 and zoom.X 2, the result is X 20 and Width 8.
            X = basePoint.X + (X - basePoint.X) * zoom.X;
            Y = basePoint.Y + (Y - basePoint.Y) * zoom.Y;
            Width *= zoom.X;
            Height *= zoom.Y;
        }

        /// <summary>
        /// 2 つの矩形を囲む矩形
        /// </summary>
        public static RectangleD Union(RectangleD a, RectangleD b)
        {
            // A union with Empty still takes in the origin, because Empty is a real rectangle at
            // (0,0); for example, Empty and (5,5,1,1) give (0,0,6,6).
            double l = System.Math.Min(a.Left, b.Left), t = System.Math.Min(a.Top, b.Top);
            return new RectangleD(l, t, System.Math.Max(a.Right, b.Right) - l, System.Math.Max(a.Bottom, b.Bottom) - t);
        }

        /// <summary>
        /// 点が矩形の内側（辺上を含む）にあるか
        /// </summary>
        public bool Contains(PointD pt)
        {
            return pt.X >= Left && pt.X <= Right && pt.Y >= Top && pt.Y <= Bottom;
        }

        /// <summary>
        /// 矩形 r が丸ごとこの矩形の内側にあるか
        /// </summary>
        public bool Contains(RectangleD r)
        {
            return r.Left >= Left && r.Right <= Right && r.Top >= Top && r.Bottom <= Bottom;
        }

        /// <summary>
        /// 2 つの矩形が重なるか（辺が接するだけのときも重なるとする。幅・高さ 0 の線分も扱える）
        /// </summary>
        public bool IntersectsWith(RectangleD r)
        {
            // Inclusive comparisons make rectangles that only touch count as intersecting, and
            // they let zero-width or zero-height rectangles take part.
            return r.Left <= Right && r.Right >= Left && r.Top <= Bottom && r.Bottom >= Top;
        }

        /// <summary>
        /// 2 つの矩形の重なり（重ならなければ Empty）
        /// </summary>
        public static RectangleD Intersect(RectangleD a, RectangleD b)
        {
            // Touching rectangles pass this test and yield a zero-size overlap rather than Empty:
            // (0,0,10,10) and (10,0,5,5) give (10,0,0,5).
            if (!a.IntersectsWith(b)) return Empty;
            double l = System.Math.Max(a.Left, b.Left), t = System.Math.Max(a.Top, b.Top);
            return new RectangleD(l, t, System.Math.Min(a.Right, b.Right) - l, System.Math.Min(a.Bottom, b.Bottom) - t);
        }

        public static explicit operator RectangleD(Rectangle r)
        {
            return new RectangleD(r.X, r.Y, r.Width, r.Height);
        }

        public static explicit operator RectangleD(RectangleF r)
        {
            return new RectangleD(r.X, r.Y, r.Width, r.Height);
        }

        /// <summary>
        /// Graphics.DrawImage などにそのまま渡せるように RectangleF へ変換する
        /// </summary>
        public static implicit operator RectangleF(RectangleD r)
        {
            // This implicit conversion narrows each value to float, so large or finely fractional
            // coordinates may be rounded.
            return new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
        }
    }
}
