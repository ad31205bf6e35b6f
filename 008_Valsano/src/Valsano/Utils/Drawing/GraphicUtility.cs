/*
 * Measures text and converts between millimetres, pixels and points for layout code. Most
 * measuring methods share one static Graphics over a 1×1 bitmap. They set its PageUnit to the
 * requested unit on every call and leave it there, so results come back in that unit.
 * GetStringHeightWrapText uses TextRenderer instead and simulates character-level wrapping to
 * total a height. Unit conversions read DPI from a throwaway bitmap Graphics, from a caller's
 * Graphics or dpi value, or from the screen DC, and the scale methods measure against a 96 dpi
 * baseline.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Valsano.Utils.Drawing
{
	/// <summary>
	/// 1インチ=25.4mm
	/// </summary>
	public class GraphicUtility
	{
		const float inch = 25.4f;	//mm

		/// <summary>
		/// Shared by the measuring methods; its PageUnit is changed by each call and is not
		/// restored.
		/// </summary>
		static Graphics _graphics;

		static GraphicUtility()
		{
			Bitmap bmp = new Bitmap(1, 1);
			_graphics = Graphics.FromImage(bmp);
		}

		#region MeasureStringの簡単便利型

		public static double GetStringHeight(string text, string fontname, double fontsize, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			return GetStringSize(text, fontname, fontsize, FontStyle.Regular, flags, graphicsUnit).Height;
		}

		public static double GetStringHeight(string text, string fontname, double fontsize, FontStyle fontstyle, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			return GetStringSize(text, fontname, fontsize, fontstyle, flags, graphicsUnit).Height;
		}

		public static double GetStringWidth(string text, string fontname, double fontsize, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			return GetStringSize(text, fontname, fontsize, FontStyle.Regular, flags, graphicsUnit).Width;
		}

		public static double GetStringWidth(string text, string fontname, double fontsize, FontStyle fontstyle, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			return GetStringSize(text, fontname, fontsize, fontstyle, flags, graphicsUnit).Width;
		}

		public static SizeF GetStringSize(string text, string fontname, double fontsize, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			return GetStringSize(text, fontname, fontsize, FontStyle.Regular, flags, graphicsUnit);
		}

		public static SizeF GetStringSize(string text, string fontname, double fontsize, FontStyle fontstyle, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			// MeasureTrailingSpaces is always added, so a string ending in spaces measures wider
			// than its trimmed form. The int.MaxValue width keeps a line from wrapping.
			flags |= StringFormatFlags.MeasureTrailingSpaces;
			_graphics.PageUnit = graphicsUnit;

			Font font = new Font(fontname, (float)fontsize, fontstyle, graphicsUnit);
			StringFormat stf = new StringFormat(flags);
			return _graphics.MeasureString(text, font, int.MaxValue, stf);
		}

		/// <summary>
		/// Measures each line separately and combines the results. Horizontal text takes the widest
		/// line and sums the heights; vertical text sums the widths and takes the tallest. For
		/// example, two horizontal lines of 30×10 and 50×10 give 50×20.
		/// </summary>
		public static SizeF GetLinesSize改行コードなし(string lines, string fontname, double fontsize, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			string[] spl_lines = lines.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			SizeF size = SizeF.Empty;
			foreach (string line in spl_lines)
			{
				var rect = GetStringSize(line, fontname, fontsize, flags, graphicsUnit);
				if ((flags & StringFormatFlags.DirectionVertical) == StringFormatFlags.DirectionVertical)
				{
					size.Height = Math.Max(size.Height, rect.Height);
					size.Width += rect.Width;
				}
				else
				{
					size.Width = Math.Max(size.Width, rect.Width);
					size.Height += rect.Height;
				}
			}

			return size;
		}

		/// <summary>
		/// Unlike the other GetStringSize overloads, this one wraps within area, always uses the
		/// Regular style and does not add MeasureTrailingSpaces.
		/// </summary>
		public static SizeF GetStringSize(string text, string fontname, double fontsize, SizeF area, StringFormatFlags flags, GraphicsUnit graphicsUnit)
		{
			_graphics.PageUnit = graphicsUnit;
			Font font = new Font(fontname, (float)fontsize, graphicsUnit);
			StringFormat stf = new StringFormat(flags);
			return _graphics.MeasureString(text, font, area, stf);
		}

		public static Size GetStringSizeByTextRenderer(string text, Font font, TextFormatFlags flags)
		{
			// Measures against an effectively unbounded size, so the result is the text's
			// unwrapped extent.
			return TextRenderer.MeasureText(_graphics, text, font, new Size(int.MaxValue, int.MaxValue), flags);
		}

		/// <summary>
		/// Totals the height of text wrapped by character at width, where each line break starts a
		/// new line. A line that fits adds its own height. Otherwise a substring grows from
		/// startIdx one character at a time, and when it first exceeds width a row is added and the
		/// next row starts at the overflowing character. Example: width 10 with three characters 4
		/// wide each, "ab" is 8 and "abc" is 12, so one row is added; the end-of-line check adds
		/// another, giving two rows.
		/// </summary>
		public static int GetStringHeightWrapText(string text, Font font, TextFormatFlags flags, int width)
		{
			var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

			int height = 0;

			foreach (var item in lines)
			{
				// An empty line is measured as one character, so it still adds a row.
				var item2 = item != "" ? item : "あ";
				var size = GraphicUtility.GetStringSizeByTextRenderer(item2, font, flags);
				if (size.Width > width)
				{
					int startIdx = 0;
					for (int i = 1; i <= item2.Length; i++)
					{
						var s = item2.Substring(startIdx, i - startIdx);
						var s_size = GraphicUtility.GetStringSizeByTextRenderer(s, font, flags);
						if (s_size.Width > width)
						{
							// If the first character alone is wider than width, processing of that
							// line ends without adding any height.
							if (i == 1)
							{
								break;
							}

							height += s_size.Height;
							startIdx = i - 1;
						}

						if (i == item2.Length)
						{
							height += s_size.Height;
						}
					}
				}
				else
				{
					height += size.Height;
				}
			}

			return height;
		}
		#endregion

		//とりあえず単位用
		#region ピクセルのミリメートル化変換
		/// <summary>
		/// ミリメートルからピクセルに変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。
		/// </summary>
		public static float MillimeterToPixel(float milli)
		{
			Bitmap bmp = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bmp);
			float screenDpi = g.DpiX;
			// There are 25.4 mm per inch: at 96 dpi, 25.4 mm gives 96 px and 10 mm gives about
			// 37.8 px.
			float pixel = screenDpi / inch * milli;
			return pixel;
		}

		/// <summary>
		/// ミリメートルからピクセルに変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。代わりに(int)にキャストします。
		/// </summary>
		public static int MillimeterToPixel(double milli, Graphics graphics)
		{
			float screenDpi = graphics.DpiX;
			// The int cast truncates toward zero, so 10 mm at 96 dpi gives 37, not 38.
			int pixel = (int)(screenDpi / inch * milli);
			return pixel;
		}

		/// <summary>
		/// ミリメートルからピクセルに変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。代わりに(float)にキャストします。
		/// </summary>
		public static float MillimeterToPixelF(double milli, Graphics graphics)
		{
			float screenDpi = graphics.DpiX;
			float pixel = (float)(screenDpi / inch * milli);
			return pixel;
		}


		/// <summary>
		/// ピクセルをミリメートルに変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。
		/// </summary>
		public static float PixcelToMillimeter(float pixel)
		{
			Bitmap bmp = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bmp);
			float screenDpi = g.DpiX;
			float mm = inch / screenDpi * pixel;
			return mm;
		}

		/// <summary>
		/// ピクセルをミリメートルに変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。
		/// </summary>
		public static float PixcelToMillimeter(float pixel, int dpi)
		{
			float mm = inch / dpi * pixel;
			return mm;
		}

		/// <summary>
		/// ミリメートルからピクセル数に変換
		/// ※画面のDPIに基づいて単位を解決するので物理的なミリとは異なることに注意してください。
		/// </summary>
		public static int PixcelFromMillimeter(double milli, int dpi)
		{
			// mm holds millimetres per pixel; at 96 dpi, 10 mm gives a quotient of about 37.8
			// before MathEx turns it into a whole number.
			float mm = inch / dpi;
			return (int)MathEx.TruncateDecimals(MathEx.RoundOff(milli / mm), 0);
		}
		#endregion

		public static int PointToPixcel(float point)
		{
			Bitmap bmp = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bmp);
			float screenDpi = g.DpiX;

			// There are 72 points per inch: 12 pt at 96 dpi gives 16 px, and fractional results
			// are truncated.
			return (int)((point / 72.0) * screenDpi);
		}

		/// <summary>
		/// StringFormatの配置に応じた描画位置を矩形から求めます。
		/// </summary>
		public static PointF GetDrawStringPoint(RectangleF rect, StringFormat sf)
		{
			float x, y;
			StringAlignment horizontal, vertical;

			// In vertical text, Alignment runs along the column, so it controls y and
			// LineAlignment controls x; horizontal text uses the opposite mapping.
			if ((sf.FormatFlags & StringFormatFlags.DirectionVertical) == StringFormatFlags.DirectionVertical)
			{
				vertical = sf.Alignment;
				horizontal = sf.LineAlignment;
			}
			else
			{
				horizontal = sf.Alignment;
				vertical = sf.LineAlignment;
			}

			switch (horizontal)
			{
				case StringAlignment.Near:
					x = rect.Left;
					break;
				case StringAlignment.Far:
					x = rect.Right;
					break;
				// Only Center reaches this branch, which gives the rectangle's midpoint.
				default:
					x = (float)((rect.Left + rect.Right) / 2.0);
					break;
			}

			switch (vertical)
			{
				case StringAlignment.Near:
					y = rect.Top;
					break;
				case StringAlignment.Far:
					y = rect.Bottom;
					break;
				default:
					y = (float)((rect.Top + rect.Bottom) / 2.0);
					break;
			}

			return new PointF(x, y);
		}

		#region MeasureCharacterRanges用

		/// <summary>
		/// Graphicsオブジェクトを使用して文字列のアウトラインを取得
		/// </summary>
		public static RectangleF MeasureCharacterRanges(string text, string fontname, float fontsize, bool bold, bool italic,
			RectangleF layoutRect, StringFormat stringFormat, GraphicsUnit graphicsUnit)
		{
			FontStyle style = FontStyle.Regular;

			if (bold)
			{
				style |= FontStyle.Bold;
			}

			if (italic)
			{
				style |= FontStyle.Italic;
			}

			return MeasureCharacterRanges(text, fontname, fontsize, style, layoutRect, stringFormat, graphicsUnit);
		}


		/// <summary>
		/// Graphicsオブジェクトを使用して文字列のアウトラインを取得
		/// </summary>
		public static RectangleF MeasureCharacterRanges(string text, string fontname, float fontsize, FontStyle style,
			RectangleF layoutRect, StringFormat stringFormat, GraphicsUnit graphicsUnit)
		{

			if (!string.IsNullOrEmpty(text))
			{
				_graphics.PageUnit = graphicsUnit;
				// A single range covering the whole text makes regions[0] span all of its
				// characters; this replaces any ranges already set on the caller's StringFormat.
				stringFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
				Region[] regions = _graphics.MeasureCharacterRanges(text, new Font(fontname, fontsize, style, graphicsUnit), layoutRect, stringFormat);

				Region region = regions[0];
				// The bounds are in the PageUnit just set, so the rectangle is in graphicsUnit.
				RectangleF rect = region.GetBounds(_graphics);
				return rect;
			}

			// Null or empty text returns an empty rectangle without touching the shared Graphics.
			return RectangleF.Empty;
		}


		#endregion

		#region Font関連便利型
		public static double GetFontSizeMillimeter(Font font)
		{
			if (font.Unit == GraphicsUnit.Millimeter)
			{
				return font.Size;
			}
			else
			{
				Font temp = new Font(font.Name, font.Size, font.Style, GraphicsUnit.Millimeter);
				// temp.Size / temp.SizeInPoints is millimetres per point (25.4/72), and font.Size
				// is treated as points: a 72 pt font gives 25.4 mm.
				double size = font.Size * temp.Size / temp.SizeInPoints;
				temp.Dispose();
				return size;
			}
		}

		public static float GetFontSizePoint(Font font)
		{
			if (font.Unit == GraphicsUnit.Point)
			{
				return font.Size;
			}
			else
			{
				Font temp = new Font(font.Name, font.Size, font.Style, GraphicsUnit.Millimeter);
				// Applies the inverse ratio, points per millimetre, to font.Size: a 25.4 mm font
				// gives 72 pt.
				float size = (float)(font.Size * temp.SizeInPoints / temp.Size);
				temp.Dispose();
				return size;
			}
		}
		#endregion

		#region DPI系
		public static int GetDpiX()
		{
			IntPtr desktopWnd = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
			// Reads logical pixels per inch from the screen DC, which is released before
			// returning.
			int nResult = Valsano.Win32.GDI32DLL.GetDeviceCaps(desktopWnd, Valsano.Win32.ComHelper.DEVICECAPS.LOGPIXELSX);
			Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, desktopWnd);
			return nResult;
		}

		public static int GetDpiY()
		{
			IntPtr desktopWnd = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
			int nResult = Valsano.Win32.GDI32DLL.GetDeviceCaps(desktopWnd, Valsano.Win32.ComHelper.DEVICECAPS.LOGPIXELSY);
			Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, desktopWnd);
			return nResult;
		}

		public static float GetDpiScaleX()
		{
			// 96 dpi is scale 1; 120 dpi gives 1.25 and 144 dpi gives 1.5.
			return (float)(GetDpiX() / 96.0);
		}

		public static float GetDpiScaleY()
		{
			return (float)(GetDpiY() / 96.0);
		}

		public static Size GetDpiScaledSize(int width, int height)
		{
			// Rounds up so scaled sizes never fall below the exact product: 101 at scale 1.5 is
			// 151.5 and becomes 152.
			return new Size((int)Math.Ceiling(width * GetDpiScaleX()), (int)Math.Ceiling(height * GetDpiScaleY()));
		}
		#endregion
	}
}
