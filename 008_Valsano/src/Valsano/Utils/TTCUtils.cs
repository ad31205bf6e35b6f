/*
 * Font file helpers: one splits a collection into single-font files through TtcCollection and
 * TrueTypeFont, the other loads a font file into a private font collection via unmanaged memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fonts.TrueTypeCollection;
using System.Drawing;

namespace Valsano.Utils {
	public static class TTCUtils {

		/// <summary>
		/// Ttcファイルを専用ディレクトリにttfファイルとして分割保存する
		/// </summary>
		/// <param name="ttcFileName">Ttcファイル</param>
		/// <param name="outputDirectory">Ttfファイル格納ディレクトリ</param>
		/// <returns>生成したTTFファイル名の配列</returns>
		public static string[] CreateTTFForTTC(string ttcFileName, string outputDirectory) {
			TtcCollection ttcf = new TtcCollection();
			using (var fileOpen = new System.IO.FileStream(ttcFileName, FileMode.Open, FileAccess.Read)) {
				// The whole collection is parsed into memory before the source file closes, so all
				// writing happens afterwards.
				ttcf.Read(fileOpen);
			}
			{
				List<string> list = new List<string>();
				if (!Directory.Exists(outputDirectory)) {
					Directory.CreateDirectory(outputDirectory);
				}
				string fileNameWork;
				foreach (TrueTypeFont item in ttcf.TTFs) {					
					// 同名のTTFファイルが存在しないことを確認
					fileNameWork = null;
					// Names come from Path.GetRandomFileName, retried until unused; they keep its
					// random extension rather than .ttf.
					do {
						fileNameWork = outputDirectory + "\\" + System.IO.Path.GetFileName(Path.GetRandomFileName());
					} while (File.Exists(fileNameWork));
					using (var fileOpen = new System.IO.FileStream(fileNameWork, FileMode.Create)) {
						item.Write(fileOpen);
					}
					list.Add(fileNameWork);
				}
				
				// Paths are returned in the collection's font order.
				return list.ToArray();
			}
		}


		/// <summary>
		/// フォントファイルのFontFamilyの配列を返す
		/// </summary>
		/// <param name="fontFileName">ttcファイル</param>
		/// <returns>TTCファイルに含まれるTTFの情報（Private）</returns>
		public static FontFamily[] GetFontFamilies(string fontFileName) {
			System.Drawing.Text.PrivateFontCollection fontcol = new System.Drawing.Text.PrivateFontCollection();
			using (Stream stream = File.Open(fontFileName, FileMode.Open, FileAccess.Read)) {				
				// The whole file is read into one array sized by an int cast, so its length must
				// fit in an int.
				byte[] fontData = new byte[stream.Length];
				stream.Read(fontData, 0, (int)stream.Length);
				IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(fontData.Length);
				System.Runtime.InteropServices.Marshal.Copy(fontData, 0, ptr, fontData.Length);
				fontcol.AddMemoryFont(ptr, (int)stream.Length);
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
			}
			return fontcol.Families;
		}
	}
} // namespace Valsano.Utils
