/*
 * Pairs a fill style with a colour and turns them into a GDI+ brush on demand. Each hatch style
 * maps to the HatchBrush pattern of the same name, with the colour as foreground and a transparent
 * background. Solid, or any other value, gives a SolidBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Valsano.Drawing.Style
{
	/// <summary>
	/// 塗りつぶしの種類と色
	/// </summary>
	public class KsBrush
	{
		/// <summary>
		/// 塗りつぶしの種類
		/// </summary>
		public KsBrushStyle BrushStyle { get; set; }

		/// <summary>
		/// 色 (ハッチでは線の色、地は透明)
		/// </summary>
		public Color Color { get; set; } = Color.Black;

		/// <summary>
		/// 種類と色から作ったブラシ
		/// </summary>
		public Brush Brush
		{
			// Each read creates a new Brush, which the caller owns and should dispose. LargeGrid
			// has the same value as Cross, so it draws the Cross hatch.
			get
			{
				switch (BrushStyle)
				{
					case KsBrushStyle.Horizontal: return new HatchBrush(HatchStyle.Horizontal, Color, Color.Transparent);
					case KsBrushStyle.Vertical: return new HatchBrush(HatchStyle.Vertical, Color, Color.Transparent);
					case KsBrushStyle.ForwardDiagonal: return new HatchBrush(HatchStyle.ForwardDiagonal, Color, Color.Transparent);
					case KsBrushStyle.BackwardDiagonal: return new HatchBrush(HatchStyle.BackwardDiagonal, Color, Color.Transparent);
					case KsBrushStyle.Cross: return new HatchBrush(HatchStyle.Cross, Color, Color.Transparent);
					case KsBrushStyle.DiagonalCross: return new HatchBrush(HatchStyle.DiagonalCross, Color, Color.Transparent);
					default: return new SolidBrush(Color);
				}
			}
		}
	}
}
