/*
 * Lists installed font families filtered by pitch and Japanese character set, and reads a font's
 * embedding flags from GDI outline metrics. GetFontFamilys builds its list through FontEnumerator,
 * keeps only families that also offer a Regular style, and caches the result in static fields
 * until the flag pair changes. GetFsType calls NativeGetOutlineTextMetrics, which selects the font
 * into a screen DC through HdcFontSelector, asks GDI for the metrics and copies them into managed
 * structs. The HDC and the created HFONT live only inside that selector's using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Text;

namespace Valsano.Utils.Drawing
{
	/// <summary>
	/// フォントに関する便利な機能をまとめたクラスです。※カスタムフォントは非対応
	/// 
	/// 2013/02/13 プロポーショナルフォントも取得できるように修正
	/// </summary>
	public class FontUtility
	{
		//同じリストを何度も作りたくないので
		static List<FontFamily> _japaneseFamilies;
		/// <summary>
		/// The flag pair the cached list was built with; a call with a different pair rebuilds it.
		/// </summary>
		static bool previousPorp;
		static bool previousJpn;

		/// <summary>
		/// 現在インストールされている、Style属性にRegularがあるフォントファミリを
		/// リストアップします。
		/// </summary>
		/// <param name="proportinal">プロポーショナルフォントを含める場合はtrue</param>
		/// <param name="japaneseOnly">日本語フォントのみリストアップする場合はtrue</param>
		public static FontFamily[] GetFontFamilys(bool proportinal, bool japaneseOnly)
		{
			if ((_japaneseFamilies == null) || (previousPorp != proportinal) || (previousJpn != japaneseOnly))
			{
				_japaneseFamilies = new List<FontFamily>();

				var fontFamilyMethods = new FontEnumeration.FontEnumerator(proportinal, japaneseOnly);

				// Iterates the installed collection rather than matchedFamilies, so the result
				// follows the installed collection's order; Contains compares the two collections'
				// families with Equals.
				foreach (var ff in new InstalledFontCollection().Families)
				{
					if (fontFamilyMethods.matchedFamilies.Contains(ff))
					{
						if (ff.IsStyleAvailable(FontStyle.Regular))
						{
							_japaneseFamilies.Add(ff);
						}
					}
				}

				previousPorp = proportinal;
				previousJpn = japaneseOnly;
			}

			// Returns a fresh array on each call, so callers cannot alter the cached list.
			return _japaneseFamilies.ToArray();
		}


		/// <summary>
		/// GetFsType関数で使用する構造体
		/// </summary>
		struct OUTLINETEXTMETRIC
		{
			internal uint otmSize;
			internal TEXTMETRIC otmTextMetrics;
			internal byte otmFiller;
			internal PANOSE otmPanoseNumber;
			internal uint otmfsSelection;
			/// <summary>
			/// The embedding flags that GetFsType casts to FontFsType.
			/// </summary>
			internal uint otmfsType;
			internal int otmsCharSlopeRise;
			internal int otmsCharSlopeRun;
			internal int otmItalicAngle;
			internal uint otmEMSquare;
			internal int otmAscent;
			internal int otmDescent;
			internal uint otmLineGap;
			internal uint otmsCapEmHeight;
			internal uint otmsXHeight;
			internal RECT otmrcFontBox;
			internal int otmMacAscent;
			internal int otmMacDescent;
			internal uint otmMacLineGap;
			internal uint otmusMinimumPPEM;
			internal POINT otmptSubscriptSize;
			internal POINT otmptSubscriptOffset;
			internal POINT otmptSuperscriptSize;
			internal POINT otmptSuperscriptOffset;
			internal uint otmsStrikeoutSize;
			internal int otmsStrikeoutPosition;
			internal int otmsUnderscoreSize;
			internal int otmsUnderscorePosition;
			/// <summary>
			/// These four hold byte offsets from the start of the GDI buffer to the name strings.
			/// The strings lie past the struct, which is why the buffer is sized by GDI's answer
			/// rather than by Marshal.SizeOf.
			/// </summary>
			internal uint otmpFamilyName;
			internal uint otmpFaceName;
			internal uint otmpStyleName;
			internal uint otmpFullName;
		}

		struct PANOSE
		{
			internal byte bFamilyType;
			internal byte bSerifStyle;
			internal byte bWeight;
			internal byte bProportion;
			internal byte bContrast;
			internal byte bStrokeVariation;
			internal byte bArmStyle;
			internal byte bLetterform;
			internal byte bMidline;
			internal byte bXHeight;
		}

		[Serializable]
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct TEXTMETRIC
		{
			internal int tmHeight;
			internal int tmAscent;
			internal int tmDescent;
			internal int tmInternalLeading;
			internal int tmExternalLeading;
			internal int tmAveCharWidth;
			internal int tmMaxCharWidth;
			internal int tmWeight;
			internal int tmOverhang;
			internal int tmDigitizedAspectX;
			internal int tmDigitizedAspectY;
			internal char tmFirstChar;
			internal char tmLastChar;
			internal char tmDefaultChar;
			internal char tmBreakChar;
			internal byte tmItalic;
			internal byte tmUnderlined;
			internal byte tmStruckOut;
			internal byte tmPitchAndFamily;
			internal byte tmCharSet;
		}

		struct POINT
		{
			internal int X;
			internal int Y;
		}

		[Serializable]
		struct RECT
		{
			internal int Left;
			internal int Top;
			internal int Right;
			internal int Bottom;
		}

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern uint GetOutlineTextMetrics(IntPtr hdc, uint cbData, IntPtr lpOTM);

		/// <summary>
		/// 指定したフォントの埋め込み属性を取得します。
		/// </summary>
		/// <param name="font">埋め込みを許可するかどうかを調べるフォントです。</param>
		/// <returns>フォントの埋め込み属性。取得に失敗した場合は-1が返ります。</returns>
		public static FontFsType GetFsType(Font font)
		{
			OUTLINETEXTMETRIC? metrics = NativeGetOutlineTextMetrics(font);
			if (metrics.HasValue)
			{
				return (FontFsType)metrics.Value.otmfsType;
			}
			// When no metrics can be read, the result is -1 cast to FontFsType.
			return (FontFsType)(-1);
		}

		/// <summary>
		/// アウトライン フォントのメトリックを取得します。
		/// </summary>
		/// <param name="font">メトリックを取得するフォントです。</param>
		static OUTLINETEXTMETRIC? NativeGetOutlineTextMetrics(Font font)
		{
			using (HdcFontSelector ic = new HdcFontSelector())
			{
				ic.SelectedFont = font;
				// With size 0 and a null buffer, GDI returns the number of bytes needed. A result
				// of 0 means the selected font gives no outline metrics, so null is returned.
				uint otmResult = FontUtility.GetOutlineTextMetrics(ic.GetHdc(), 0, IntPtr.Zero);
				if (otmResult == 0)
				{
					return null;
				}

				IntPtr otmMem = Marshal.AllocHGlobal((int)otmResult);
				try
				{
					// The second call fills the buffer. PtrToStructure copies the fixed part into
					// a managed struct before the finally block frees the memory, and a zero
					// return falls through to null.
					if (FontUtility.GetOutlineTextMetrics(ic.GetHdc(), otmResult, otmMem) != 0)
					{
						return (OUTLINETEXTMETRIC)Marshal.PtrToStructure(otmMem, typeof(OUTLINETEXTMETRIC));
					}
				}
				finally
				{
					Marshal.FreeHGlobal(otmMem);
				}

				return null;
			}
		}


		/// <summary>
		/// Provides the HDC of a screen Graphics with a chosen font selected, for GDI calls that
		/// read the DC's current font. GetHdc fetches the HDC once and caches it, and Dispose
		/// deselects the font and releases the HDC.
		/// </summary>
		class HdcFontSelector : IDeviceContext
		{
			Graphics g;
			public HdcFontSelector()
			{
				g = Graphics.FromHwnd(IntPtr.Zero);
			}

			Font _font;
			public Font SelectedFont
			{
				get { return _font; }
				set
				{
					// Font has no == overload, so this compares references; assigning the same
					// instance again does nothing.
					if (this._font != value)
					{
						this._font = value;
						if (_font != null)
						{
							// ToHfont creates a new GDI font handle owned by this selector; it is
							// deleted when SelectedFont is set to null.
							fontHandle = _font.ToHfont();
							IntPtr oldHandle = GdiNativeMethods.SelectObject(new HandleRef(this, this.GetHdc()), new HandleRef(this, fontHandle));

							if (oldHandle != IntPtr.Zero)
							{
								GdiNativeMethods.DeleteObject(new HandleRef(this, oldHandle));
							}
						}
						else if (fontHandle != IntPtr.Zero)
						{
							// Puts the stock system font back into the DC before deleting the
							// handle, because a font still selected into a DC should not be
							// deleted.
							GdiNativeMethods.SelectObject(new HandleRef(this, this.GetHdc()), new HandleRef(this, GdiNativeMethods.GetStockObject(GdiNativeMethods.SYSTEM_FONT)));
							GdiNativeMethods.DeleteObject(new HandleRef(this, fontHandle));
							fontHandle = IntPtr.Zero;
						}
					}
				}
			}

			IntPtr gHandle = IntPtr.Zero;
			IntPtr fontHandle = IntPtr.Zero;
			public IntPtr GetHdc()
			{
				// Graphics.GetHdc can be held only once before ReleaseHdc, so the handle is cached
				// and reused by both GetOutlineTextMetrics calls.
				if (this.gHandle == IntPtr.Zero)
				{
					this.gHandle = g.GetHdc();
				}

				return this.gHandle;
			}

			public void ReleaseHdc()
			{
				// Setting null deselects and deletes the font handle before the HDC goes
				// back to the Graphics.
				this.SelectedFont = null;
				if (this.gHandle != IntPtr.Zero)
				{
					g.ReleaseHdc();
					this.gHandle = IntPtr.Zero;
				}
			}

			void IDisposable.Dispose()
			{
				ReleaseHdc();
			}

			internal class GdiNativeMethods
			{
				[DllImport("Gdi32", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
				public static extern IntPtr SelectObject(HandleRef hdc, HandleRef obj);

				[DllImport("Gdi32", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
				public static extern bool DeleteObject(HandleRef hObject);

				public const int SYSTEM_FONT = 13;

				[DllImport("Gdi32", SetLastError = true)]
				public static extern IntPtr GetStockObject(int fnObject);
			}
		}

	}
}
