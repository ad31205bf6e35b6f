/*
 * Draws rubber-band lines and rectangles straight through the GDI device context of a Graphics.
 * Each draw runs through Paint, which takes the HDC and builds a GDI pen from the current Pen's
 * style, width and colour. It then switches to the inverting raster mode with a hollow brush, runs
 * the drawing callback and restores everything. The object takes ownership of the Graphics and
 * disposes it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Valsano.Drawing.GDI
{
	/// <summary>
	/// ラバーバンド (反転描画)。同じ図形をもう一度描くと消えます。
	/// GDI の描画モード R2_NOTXORPEN で描くため、Graphics のデバイスコンテキストを使います
	/// </summary>
	public class DrawRubber : IDisposable
	{
		private const int R2_NOTXORPEN = 10;
		private const int NULL_BRUSH = 5;
		private const int PS_SOLID = 0, PS_DASH = 1, PS_DOT = 2, PS_DASHDOT = 3, PS_DASHDOTDOT = 4;

		[DllImport("gdi32")] private static extern int SetROP2(IntPtr hdc, int mode);
		[DllImport("gdi32")] private static extern IntPtr CreatePen(int style, int width, int color);
		[DllImport("gdi32")] private static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);
		[DllImport("gdi32")] private static extern IntPtr GetStockObject(int obj);
		[DllImport("gdi32")] private static extern bool DeleteObject(IntPtr obj);
		[DllImport("gdi32")] private static extern bool Rectangle(IntPtr hdc, int l, int t, int r, int b);
		[DllImport("gdi32")] private static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr old);
		[DllImport("gdi32")] private static extern bool LineTo(IntPtr hdc, int x, int y);

		/// <summary>
		/// This is set once in the constructor and cleared by Dispose. Drawing after Dispose has no
		/// Graphics to work on.
		/// </summary>
		private Graphics graphics;
		private Pen pen = new Pen(Color.Black);

		/// <summary>
		/// 描画先を指定して作成します
		/// </summary>
		public DrawRubber(Graphics g)
		{
			graphics = g;
		}

		/// <summary>
		/// 描くペン (色・線種・幅 (1 未満は 1))
		/// </summary>
		public void SetPen(Pen pen)
		{
			// The Pen is stored by reference and read on every draw, so later changes to it take
			// effect on the next draw.
			this.pen = pen;
		}

		/// <summary>
		/// 矩形を反転描画します
		/// </summary>
		public void DrawRectangle(System.Drawing.Rectangle rect)
		{
			// GDI's Rectangle takes the right and bottom edges, not a width and height. The hollow
			// stock brush selected in Paint leaves the interior unfilled.
			Paint(hdc => Rectangle(hdc, rect.Left, rect.Top, rect.Right, rect.Bottom));
		}

		/// <summary>
		/// 線を反転描画します
		/// </summary>
		public void DrawLine(Point p1, Point p2)
		{
			Paint(hdc => { MoveToEx(hdc, p1.X, p1.Y, IntPtr.Zero); LineTo(hdc, p2.X, p2.Y); });
		}

		private void Paint(Action<IntPtr> draw)
		{
			IntPtr hdc = graphics.GetHdc();
			try
			{
				// The width is truncated and then raised to at least 1. Example: a width of 0.5
				// casts to 0 and becomes 1.
				IntPtr hPen = CreatePen(GetPenStyle(), Math.Max(1, (int)pen.Width), ColorTranslator.ToWin32(pen.Color));
				int oldRop = SetROP2(hdc, R2_NOTXORPEN);
				IntPtr oldPen = SelectObject(hdc, hPen);
				IntPtr oldBrush = SelectObject(hdc, GetStockObject(NULL_BRUSH));
				draw(hdc);
				// The old brush and pen are selected back before DeleteObject, because GDI does
				// not delete a pen while it is selected into a device context.
				SelectObject(hdc, oldBrush);
				SelectObject(hdc, oldPen);
				SetROP2(hdc, oldRop);
				DeleteObject(hPen);
			}
			finally
			{
				// The HDC is released in finally so the Graphics can be used again even if the
				// drawing throws.
				graphics.ReleaseHdc(hdc);
			}
		}

		private int GetPenStyle()
		{
			switch (pen.DashStyle)
			{
				case DashStyle.Dash: return PS_DASH;
				case DashStyle.Dot: return PS_DOT;
				case DashStyle.DashDot: return PS_DASHDOT;
				case DashStyle.DashDotDot: return PS_DASHDOTDOT;
				// Solid, Custom and any other dash style become a solid GDI pen.
				default: return PS_SOLID;
			}
		}

		/// <summary>
		/// 描画先を解放します
		/// </summary>
		public void Dispose()
		{
			// The Graphics given to the constructor is disposed here, so the caller must not
			// dispose it or keep using it.
			if (graphics != null) graphics.Dispose();
			graphics = null;
		}
	}
}
