/*
 * Collects the installed font families that GDI's EnumFontFamiliesEx reports for a chosen
 * character set and pitch, and maps them back to System.Drawing FontFamily objects. The
 * constructor first indexes every installed family by upper-cased name. It then borrows the screen
 * DC, runs the enumeration and releases the DC, and each callback adds the matching family to
 * matchedFamilies. The list is complete once the constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FontEnumeration
{
	class FontEnumerator
	{
		byte truetypeDeviceFontType;
		byte rasterDeviceFontType;

		[DllImport("gdi32.dll")]
		static extern int EnumFontFamiliesEx(
			IntPtr hdc,
			[In] IntPtr lpLogFont,
			IntPtr lpProc, //CALLBACK
			IntPtr lParam,
			uint dwFlags //予約不使用
		);

		[StructLayout(LayoutKind.Sequential)]
		class LogFont
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		struct ENUMLOGFONTEX
		{
			public LogFont elfLogFont;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string elfFullName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfStyle;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfScript;
		}

		delegate int EnumFontFamilyProc(ref ENUMLOGFONTEX lpELFE, IntPtr lpntme, int lFontType, int lParam);

		/// <summary>
		/// Filled only during construction; each FontFamily appears once, in the order GDI first
		/// reports its face.
		/// </summary>
		internal List<FontFamily> matchedFamilies = new List<FontFamily>();

		/// <summary>
		/// Maps each upper-cased family name to its family, so the callback can match face names
		/// regardless of case.
		/// </summary>
		Dictionary<string, FontFamily> all;
		byte charset = 128;//SHIFTJIS_CHARSET;
		byte byFamilyPitch = 1;//FIXED_PITCH; //GDI32 DLLのリテラル定義を参照のこと。

		public FontEnumerator(bool proportinal, bool japaneseOnly)
		{
			all = new Dictionary<string, FontFamily>();
			foreach (var ff in new System.Drawing.Text.InstalledFontCollection().Families)
			{
				all[ff.Name.ToUpper()] = ff;
			}

			IntPtr hdc = Valsano.Win32.User32DLL.GetDC(IntPtr.Zero);
			EnumInstalledFonts(hdc, proportinal, japaneseOnly);
			Valsano.Win32.User32DLL.ReleaseDC(IntPtr.Zero, hdc);
		}


		private void EnumInstalledFonts(IntPtr hdc, bool proportinal, bool japaneseOnly)
		{
			LogFont lf = new LogFont();
			// An empty face name makes GDI enumerate every face rather than one named family.
			lf.lfFaceName = "";
			lf.lfPitchAndFamily = 0;
			lf.lfCharSet = japaneseOnly ? charset : (byte)1;
			lf.lfPitchAndFamily = (byte)(proportinal ? (truetypeDeviceFontType | rasterDeviceFontType) : byFamilyPitch);

			IntPtr lplf = Marshal.AllocHGlobal(Marshal.SizeOf(lf));
			Marshal.StructureToPtr(lf, lplf, true);

			// The delegate is held in a local and kept alive with GC.KeepAlive below, so the
			// collector cannot reclaim it while native code still calls through procPtr.
			EnumFontFamilyProc callback = new EnumFontFamilyProc(this.EnumFontFamExProc);
			var procPtr = Marshal.GetFunctionPointerForDelegate(callback);
			EnumFontFamiliesEx(hdc, lplf, procPtr, IntPtr.Zero, 0);
			GC.KeepAlive(callback);

			Marshal.FreeHGlobal(lplf);
		}

		/// <summary>
		/// GDI can report the same face several times, and the Contains check keeps one entry.
		/// Faces whose upper-cased name is not in the installed collection are skipped. Returning
		/// nonzero tells GDI to continue enumerating.
		/// </summary>
		private int EnumFontFamExProc(ref ENUMLOGFONTEX lpELFE, IntPtr lpntme, int lFontType, int lParam)
		{
			var name = lpELFE.elfLogFont.lfFaceName;
			if (this.all.ContainsKey(name.ToUpper()))
			{
				if (!this.matchedFamilies.Contains(all[name.ToUpper()]))
				{
					matchedFamilies.Add(all[name.ToUpper()]);
				}
			}
			return 1;
		}

	}
}
