/*
 * Draws text at an anchor point whose meaning depends on the StringFormat alignment. Bounds are
 * found by measuring the text and shifting the box so that it lines up with the anchor. Contains
 * uses those bounds. In the dependent mode the text is painted in the temporary colour.
 */
using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 文字列の要素。位置は StringFormat の配置の基準点です
	/// </summary>
	public class StringElement : BaseDrawElement
	{
		/// <summary>
		/// 文字列と書式を指定して作成します
		/// </summary>
		public StringElement(string text, Font font, Color color, PointD location, StringFormat format)
		{
			Text = text;
			Font = font;
			Color = color;
			Location = location;
			Format = format;
		}

		public string Text { get; private set; }
		public Font Font { get; private set; }
		public Color Color { get; private set; }
		public PointD Location { get; private set; }
		public StringFormat Format { get; private set; }

		public override RectangleD GetRectangle()
		{
			SizeF size;
			// A scratch 1×1 bitmap provides a Graphics for MeasureString, since none is passed in.
			// Both objects are disposed right after measuring.
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				size = g.MeasureString(Text, Font, new PointF(0, 0), Format);
			}
			double x = Location.X, y = Location.Y;
			// With no format the location is treated as the top-left corner.
			if (Format != null)
			{
				// Example: Center alignment, a width of 40 and x = 100 give a box starting at x =
				// 80. Far alignment would give x = 60.
				if (Format.Alignment == StringAlignment.Center) x -= size.Width / 2;
				else if (Format.Alignment == StringAlignment.Far) x -= size.Width;
				if (Format.LineAlignment == StringAlignment.Center) y -= size.Height / 2;
				else if (Format.LineAlignment == StringAlignment.Far) y -= size.Height;
			}
			return new RectangleD(x, y, size.Width, size.Height);
		}

		public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
		{
			Color c = (info != null && info.Condition == DrawCondition.依存) ? info.TempColor : Color;
			// A new brush is created and disposed on every draw, so the element holds no GDI brush
			// between draws.
			using (SolidBrush b = new SolidBrush(c))
			{
				g.DrawString(Text, Font, b, (PointF)Location, Format);
			}
		}

		/// <summary>
		/// 点が文字列を囲む矩形の内側にあるか
		/// </summary>
		public override bool Contains(PointD point)
		{
			// Each call measures the text again, as it goes through GetRectangle.
			return GetRectangle().Contains(point);
		}
	}
}
