/*
 * Flags choosing how a string is analysed for script shaping and layout, ORed together; None is 0
 * and sets no option.
 */
using System;
using System.Diagnostics.Contracts;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices.ComTypes;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Valsano.Win32 {
	using ComTypes = System.Runtime.InteropServices.ComTypes;

	[Flags]
	public enum ScripStringAnalyseOptions {
		None = 0,

		Break = 64,

		Clip = 4,

		Dzwg = 16,

		Fallback = 32,

		Fit = 8,

		Glyphs = 128,

		Gcp = 512,

		HideHotKey = 8192,

		HotKey = 1024,

		/// <summary>
		/// HotKeyOnly is HotKey | HideHotKey, 1024 + 8192 = 9216, so a value holding it tests true
		/// for both of those flags.
		/// </summary>
		HotKeyOnly = 9216,

		Link = 4096,

		Metafile = 2048,

		Password = 1,

		Rtl = 256,

		Tab = 2
	}
}
