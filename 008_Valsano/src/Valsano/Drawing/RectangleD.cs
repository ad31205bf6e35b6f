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
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }

        /// <summary>
        /// Graphics.DrawImage などにそのまま渡せるように RectangleF へ変換する
        /// </summary>
        public static implicit operator RectangleF(RectangleD r)
        {
            return new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
        }
    }
}
