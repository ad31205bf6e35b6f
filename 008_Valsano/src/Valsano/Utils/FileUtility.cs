/*
 * Static helpers for temporary names, copying and deleting, access checks, lock files and
 * gzip-compressed XML files. Copy and lock operations retry on IOException every RetryInterval
 * milliseconds, up to RetryCount times. The delete helpers report failure by returning false
 * instead of throwing, which lets the cleanup paths here call them without a try block.
 * CreateLockFile and UnLockFile form a pair that share the naming rule "file name plus .lock". The
 * GZip helpers pass data through a uniquely named file in the caller's work folder and delete it
 * afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Xml;

namespace Valsano.Utils
{
    /// <summary>
    /// ファイル・フォルダ操作のユーティリティ
    /// </summary>
    public static class FileUtility
    {
        #region 定数
        /// <summary>コピー・ロックを再試行する回数</summary>
        private const int RetryCount = 50;
        /// <summary>再試行の間隔（ミリ秒）</summary>
        private const int RetryInterval = 100;
        #endregion

        #region 一時ファイル
        /// <summary>
        /// 一時フォルダ（システムの一時フォルダ下の subFolder）のパスを返す。末尾は区切り文字。
        /// </summary>
        public static string GetTempPath(string subFolder)
        {
            // Only builds the path and does not create the folder. The trailing separator lets
            // callers append a file name directly, as GetTempFileName does.
            return Path.Combine(Path.GetTempPath(), subFolder) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// 一時フォルダ内の重ならないファイル名をパス付きで返す（ファイルは作らない）。
        /// </summary>
        public static string GetTempFileName(string subFolder)
        {
            // A GUID in "N" format is 32 hex digits with no hyphens, so names differ without
            // checking the disk; neither the folder nor the file is created.
            return GetTempPath(subFolder) + Guid.NewGuid().ToString("N") + ".tmp";
        }

        /// <summary>
        /// 同名のファイルが既にあれば「名前(n).拡張子」の形で空いている名前を返す。
        /// </summary>
        public static string GetUniqueFileName(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            string name = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);
            string result = fileName;
            // The first pass checks the name as given, and each later pass tries the next number,
            // so if b.txt and b(1).txt exist the result is b(2).txt. A folder with the name also
            // counts as taken. The name is only checked, not created.
            for (int n = 1; File.Exists(result) || Directory.Exists(result); n++)
            {
                result = Path.Combine(dir, string.Format("{0}({1}){2}", name, n, ext));
            }
            return result;
        }

        /// <summary>
        /// ファイル名の前後の空白と制御文字（タブ・改行）を取り除く。
        /// </summary>
        public static string TranslateValidFileName(string fileName)
        {
            // Null passes through unchanged instead of throwing.
            if (fileName == null) return null;
            return FileNameCharacterChecker.RemoveControlCode(fileName).Trim();
        }
        #endregion

        #region コピー・削除
        /// <summary>
        /// ファイルをコピーする。コピー元が他のプロセスに使われている間は少し待って再試行する。
        /// </summary>
        public static void CopyFileWait(string srcFileName, string dstFileName, bool overwrite)
        {
            // With RetryCount at 50, this allows 51 attempts and about five seconds of waiting
            // before the last IOException escapes.
            for (int i = 0; ; i++)
            {
                try
                {
                    File.Copy(srcFileName, dstFileName, overwrite);
                    return;
                }
                catch (IOException)
                {
                    // Gives up at once when waiting cannot help: the source is gone, or the target
                    // exists and overwrite is false. Exception types other than IOException are
                    // not caught, so they propagate on the first attempt.
                    if (i >= RetryCount || !File.Exists(srcFileName) || (!overwrite && File.Exists(dstFileName)))
                        throw;
                    Thread.Sleep(RetryInterval);
                }
            }
        }

        /// <summary>
        /// ファイルを削除する（読み取り専用も削除する）。無いファイルは削除済みとみなす。
        /// </summary>
        /// <returns>削除できたか、元から無ければ true</returns>
        public static bool DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    // Resetting the attributes to Normal clears ReadOnly, which would otherwise
                    // make File.Delete fail.
                    File.SetAttributes(fileName, FileAttributes.Normal);
                    File.Delete(fileName);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// フォルダを中身ごと削除する（読み取り専用のファイルも削除する）。
        /// </summary>
        /// <returns>削除できたか、元から無ければ true</returns>
        public static bool DeleteDirectory(string directory)
        {
            try
            {
                if (Directory.Exists(directory))
                {
                    // Only files have their attributes reset; subfolders keep theirs.
                    foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                        File.SetAttributes(file, FileAttributes.Normal);
                    Directory.Delete(directory, true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region 属性の確認
        /// <summary>
        /// フォルダにファイルの作成・書込み・読込み・削除ができるかどうかを返す。
        /// </summary>
        public static bool CheckFullAccessFolder(string folder)
        {
            // A GUID file name keeps the test away from any existing file in the folder.
            string testFile = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(testFile, "test");
                bool ok = File.ReadAllText(testFile) == "test";
                File.Delete(testFile);
                return ok;
            }
            catch (Exception)
            {
                // Removes the test file if the write got far enough to create it. DeleteFile
                // catches its own errors, so this path always reaches return false.
                DeleteFile(testFile);
                return false;
            }
        }

        /// <summary>
        /// 実行ファイル（PE）のヘッダを読み、32ビット（x86）用かどうかを返す。
        /// </summary>
        public static bool Is32BitApplication(string exePath)
        {
            const ushort IMAGE_FILE_MACHINE_I386 = 0x014c;
            // FileShare.ReadWrite allows the header to be read while another process has the file
            // open for writing.
            using (FileStream fs = new FileStream(exePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader reader = new BinaryReader(fs))
            {
                // BinaryReader reads little-endian, so the bytes "MZ" arrive as 0x5A4D.
                if (reader.ReadUInt16() != 0x5A4D)          // "MZ"
                    throw new BadImageFormatException("実行ファイルではありません。", exePath);
                // Offset 0x3C of the DOS header holds the file offset of the PE header, which the
                // next line jumps to.
                fs.Position = 0x3C;
                fs.Position = reader.ReadInt32();
                if (reader.ReadUInt32() != 0x00004550)      // "PE\0\0"
                    throw new BadImageFormatException("実行ファイルではありません。", exePath);
                // The machine field follows the PE signature directly, and any machine other than
                // I386 gives false. A file too short for these reads makes BinaryReader throw
                // EndOfStreamException.
                return reader.ReadUInt16() == IMAGE_FILE_MACHINE_I386;
            }
        }
        #endregion

        #region ロックファイル
        /// <summary>
        /// ファイルのロックファイル（ファイル名 + ".lock"）を排他で開く。他で開かれている間は待つ。
        /// </summary>
        public static FileStream CreateLockFile(string fileName)
        {
            string lockFile = fileName + ".lock";
            for (int i = 0; ; i++)
            {
                try
                {
                    // The lock is the open handle, not the file's existence. OpenOrCreate reuses a
                    // leftover .lock file, and FileShare.None makes any other open fail with
                    // IOException until this stream is closed. The caller owns the returned
                    // stream.
                    return new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    if (i >= RetryCount) throw;
                    Thread.Sleep(RetryInterval);
                }
            }
        }

        /// <summary>
        /// CreateLockFile で開いたロックファイルを閉じて削除する。
        /// </summary>
        public static void UnLockFile(string fileName, FileStream lockFile)
        {
            if (lockFile != null)
                lockFile.Close();
            DeleteFile(fileName + ".lock");
        }
        #endregion

        #region GZip
        /// <summary>
        /// XML 文書を作業フォルダに書き出し、GZip 圧縮してファイルに保存する。
        /// </summary>
        public static void CompressGZipXMLFile(XmlDocument document, string fileName, string workFolder)
        {
            string work = Path.Combine(workFolder, Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Requires workFolder to exist.
                document.Save(work);
                using (FileStream src = File.OpenRead(work))
                using (FileStream dst = File.Create(fileName))
                using (GZipStream gz = new GZipStream(dst, CompressionMode.Compress))
                {
                    // The using blocks dispose the GZipStream before dst, so the gzip trailer is
                    // written before the output file closes. File.Create replaces any existing
                    // target.
                    src.CopyTo(gz);
                }
            }
            finally
            {
                // Runs whether or not saving or compressing failed, so the uncompressed work copy
                // is removed on both paths.
                DeleteFile(work);
            }
        }

        /// <summary>
        /// GZip 圧縮されたファイルを作業フォルダに展開し、XML 文書に読み込む。
        /// </summary>
        public static void DecompressGZipXMLFile(string fileName, XmlDocument document, string workFolder)
        {
            string work = Path.Combine(workFolder, Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (FileStream src = File.OpenRead(fileName))
                using (GZipStream gz = new GZipStream(src, CompressionMode.Decompress))
                using (FileStream dst = File.Create(work))
                {
                    gz.CopyTo(dst);
                }
                // Loads only after the using block has closed the work file, so the whole
                // decompressed text is on disk.
                document.Load(work);
            }
            finally
            {
                DeleteFile(work);
            }
        }
        #endregion
    }
}
