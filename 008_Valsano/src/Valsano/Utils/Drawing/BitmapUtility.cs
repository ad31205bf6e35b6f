/*
 * Helpers that build transparent, mask and DPI-scaled copies of bitmaps, taking the background
 * color from a corner pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace Valsano.Utils.Drawing
{
	public class BitmapUtility
	{
		public static void KsMakeTransparent(Bitmap bitmap)
		{
			// The color of the bottom-left pixel becomes transparent throughout the bitmap.
			bitmap.MakeTransparent(bitmap.GetPixel(0, bitmap.Size.Height - 1));
		}
		public static void KsMakeTransparentTopLeft(Bitmap bitmap)
		{
			bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
		}

		/// <summary>
		/// 背景をマスクした形の画像を指定された画像から作る
		/// </summary>
		/// <param name="image"></param>
		/// <param name="topTransparent">左上1ピクセルの色を切り抜くか</param>
		/// <returns></returns>
		public static Bitmap MakeMaskBitmap(Image image, bool topTransparent)
		{
			// ビットマップを作る
			Bitmap bitmap = new Bitmap(image);
			Size size = bitmap.Size;
			// 背景色を得る
			Color trans = bitmap.GetPixel(0, topTransparent ? 0 : bitmap.Size.Height - 1);
			for (int x = 0; x < size.Width; ++x)
			{
				for (int y = 0; y < size.Height; ++y)
				{
					// 同じ色なら白（元画像表示）に
					if(trans == bitmap.GetPixel(x, y))
						bitmap.SetPixel(x, y, Color.White);
					// 違う色なら黒（元画像非表示）に
					else
						bitmap.SetPixel(x, y, Color.Black);

				}
			}
			return bitmap;
		}

	
		public static Bitmap CreateBitmap(Assembly asm, string name)
		{
			Bitmap bitmap = new Bitmap(asm.GetManifestResourceStream(name));
			bitmap.MakeTransparent();
			return bitmap;
		}

		/// <summary>
		/// スケーリングした場合のビットマップのサイズ
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public static Size ScaledBitmapSize(Image image)
		{
			double scale = GraphicUtility.GetDpiScaleX();
			Size size = image.Size;
		  // Both dimensions use the same factor and round up, so a 10×10 image at scale 1.25 gives
		  // 13×13.
		  return new Size((int)Math.Ceiling(size.Width*scale), (int)Math.Ceiling(image.Size.Height * scale));
		}

		public static Bitmap ScaledBitmap(Image image, InterpolationMode interpolationMode)
		{
			Size size = ScaledBitmapSize(image);
			// The new bitmap takes its resolution from a Graphics made over the source image. The
			// source is then drawn stretched to the scaled size with the chosen interpolation.
			Bitmap bitmap = new Bitmap(size.Width, size.Height, Graphics.FromImage(image));
			using (Graphics sg = Graphics.FromImage(bitmap))
			{
				sg.InterpolationMode = interpolationMode;
				sg.DrawImage(image, 0, 0, size.Width, size.Height);
			}
			return bitmap;
		}

	}
}
