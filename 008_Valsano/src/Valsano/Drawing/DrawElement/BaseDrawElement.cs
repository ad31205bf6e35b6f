using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 図形要素の基本クラス。描き方が「依存」のときは描画データの一時色で描きます
	/// </summary>
	public abstract class BaseDrawElement : IDrawElement
	{
		/// <summary>
		/// 利用者が自由に使うデータ
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// 線を描くペン
		/// </summary>
		public Pen Pen { get; set; } = new Pen(Color.Black);

		public abstract RectangleD GetRectangle();

		public abstract void Draw(Graphics g, DrawInfo info, IDrawElementView view);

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
	}
}
