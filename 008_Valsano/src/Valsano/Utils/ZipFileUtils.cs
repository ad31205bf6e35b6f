/*
 * Zips a whole directory and extracts archives with DotNetZip, always using Shift-JIS for entry
 * names. The plain overloads report only precondition failures through their bool result and let
 * library exceptions escape; the password overloads catch them, and password extraction first
 * verifies the password with CheckPassword.
 */
using System.Text;
using System.IO;
using Ionic.Zip;
using Ionic.Zlib;
namespace Valsano.Utils {
	/// <summary>
	/// Zipファイルの圧縮/非圧縮
	/// </summary>
	public static class ZipFileUtils {
		/// <summary>
		/// Zip圧縮
		/// </summary>
		/// <param name="directoryname">圧縮するディレクトリ</param>
		/// <param name="filename">生成するファイル名</param>
		/// <returns>True Sucessflag</returns>
		public static bool CompressZip(string directoryname, string filename) {
			string CheckDir = Path.GetDirectoryName(filename);
			// Path.GetDirectoryName of a bare file name is empty, which Directory.Exists rejects,
			// so filename needs a directory part.
			if (!Directory.Exists(directoryname) || !Directory.Exists(CheckDir)) {
				return false;
			}
			using (ZipFile zip = new ZipFile(System.Text.Encoding.GetEncoding("shift-jis"))) {
				// Zip圧縮を設定
				//	NO_COMPRESSION	: 無圧縮
				//	BEST_SPEED		: 速度優先
				//	DEFAULT			: デフォルト
				//	BEST_COMPRESSION: 圧縮優先
				zip.CompressionLevel = CompressionLevel.Level9;
				zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
				zip.AddDirectory(directoryname);
				zip.Save(filename);
			}
			return File.Exists(filename);
		}

		#region 圧縮ファイルを非圧縮化
		/// <summary>
		/// 圧縮ファイルを開く
		/// </summary>
		/// <param name="filename">圧縮ファイルのパスファイル名</param>
		public static bool DeCompressZip(string filename, string exportDirectory) {
			// Only the export directory is checked; a missing archive makes ZipFile.Read throw out
			// of this method.
			if (!Directory.Exists(exportDirectory)) {
				return false;
			}
			ReadOptions ro = new ReadOptions();
			ro.Encoding = System.Text.Encoding.GetEncoding("shift-jis");
			using (ZipFile zip = ZipFile.Read(filename, ro)) {
				foreach (ZipEntry z in zip) {
					z.Extract(exportDirectory);
				}
			}
			return true;
		}

		/// <summary>
		/// Zip圧縮
		/// </summary>
		/// <param name="directoryname">圧縮するディレクトリ</param>
		/// <param name="filename">生成するファイル名</param>
		/// <returns>True Sucessflag</returns>
		public static bool CompressZip(string directoryname, string filename, string password) {
			string CheckDir = System.IO.Path.GetDirectoryName(filename);
			if (!Directory.Exists(directoryname) || !Directory.Exists(CheckDir)) {
				return false;
			}
			try {
				using (ZipFile zip = new ZipFile(System.Text.Encoding.GetEncoding("shift-jis"))) {
					// Zip圧縮を設定
					//	NO_COMPRESSION	: 無圧縮
					//	BEST_SPEED		: 速度優先
					//	DEFAULT			: デフォルト
					//	BEST_COMPRESSION: 圧縮優先
					zip.Password = password;
					zip.CompressionLevel = CompressionLevel.Level9;
					zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
					// Added after the password is set, so the added entries get that password.
					zip.AddDirectory(directoryname);
					zip.Save(filename);
				}
			}
			catch {
				// Any failure while building or saving the archive yields false.
				return false;
			}
			return File.Exists(filename);
		}

		/// <summary>
		/// FileNotExist is returned when the export directory is missing; Failed covers any
		/// exception, including an unreadable archive.
		/// </summary>
		public enum ErrorCode {
			None,
			FileNotExist,
			IncorrectPassword,
			Failed
		}

		#region 圧縮ファイルを非圧縮化
		/// <summary>
		/// 圧縮ファイルを開く
		/// </summary>
		/// <param name="filename">圧縮ファイルのパスファイル名</param>
		public static ErrorCode DeCompressZip(string filename, string exportDirectory, string password) {
			if (!Directory.Exists(exportDirectory)) {
				return ErrorCode.FileNotExist;
			}
			ReadOptions ro = new ReadOptions();
			ro.Encoding = System.Text.Encoding.GetEncoding("shift-jis");
			try {
				// CheckPassword reopens the archive by path, so a wrong password returns before
				// any entry is extracted.
				using (ZipFile zip = ZipFile.Read(filename, ro))
                {
                    //パスワードのチェック
                    if (!CheckPassword(filename, password))
                    {
                        return ErrorCode.IncorrectPassword;
                    }
                    //パスワードの設定
                    zip.Password = password;
                    foreach (ZipEntry z in zip)
                    {
						z.Extract(exportDirectory);
					}
				}
			}
			catch {
				return ErrorCode.Failed;
			}
			return ErrorCode.None;
		}
		#endregion
		#endregion

		#region 圧縮ファイルかどうか
		/// <summary>
		/// 圧縮ファイルか？
		/// </summary>
		/// <param name="zipFileName">圧縮ファイルのパスファイル名</param>
		public static bool IsZipFile(string zipFileName) {
			if (!File.Exists(zipFileName)) {
				return false;
			}
			// A missing path returns false before the library examines the file.
			return ZipFile.IsZipFile(zipFileName);
		}
		#endregion

        #region パスワードのチェック
        /// <summary>
        /// パスワードのチェック
        /// </summary>
        static bool CheckPassword(string filePath, string password)
        {
            //ファイルが存在するか
            if (!File.Exists(filePath))
            {
                return false;
            }
            return ZipFile.CheckZipPassword(filePath, password);

        }
        #endregion

    }
} // namespace Valsano.Utils
