/*
 * Builds paths for the running executable and for downloaded installers, creates parent folders,
 * and checks a downloaded installer against an MD5 hash. GetDownloadInstallerPath joins the
 * DllStatic pieces with plain concatenation, so each piece must carry its own separators.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using LorbeTra.Common.Library;

namespace LorbeTra.Utils
{
    /// <summary>
    /// フォルダ・ファイルに関するユーティリティ
    /// </summary>
    public static class FolderUtils
    {
        /// <summary>
        /// 実行中の exe のフルパスを取得する（フォルダはアプリケーションのベースフォルダ）
        /// </summary>
        public static string GetProcessFileName()
        {
            // Combines the base directory with only the exe's file name, so the result points into
            // the application base folder even if ExecutablePath names another folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(Application.ExecutablePath));
        }

        /// <summary>
        /// インストーラの既定のダウンロード先（[LocalApplicationData]\Lormedor\DssWebIns\Installer\ファイル名）を取得する
        /// </summary>
        public static string GetDownloadInstallerPath(string fileName)
        {
            return string.Concat(DllStatic.Path_AD_Lormedor, DllStatic.Dir_DssWebIns, DllStatic.Dir_Installer, fileName);
        }

        /// <summary>
        /// ファイルパスの親フォルダを作成する
        /// </summary>
        public static void CreateDirectory(string filePath)
        {
            // Backslashes become the platform separator first so GetDirectoryName splits
            // correctly; a bare file name gives an empty directory, and nothing is created.
            var dir = Path.GetDirectoryName(filePath.Replace('\\', Path.DirectorySeparatorChar));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// ダウンロードしたファイルのハッシュ（MD5、小文字16進、区切りなし）が一致するか
        /// </summary>
        public static bool IsValidInstaller(string dir, string fileName, string hash)
        {
            var path = Path.Combine(dir, fileName);
            // A missing file counts as invalid instead of throwing.
            if (!File.Exists(path))
            {
                return false;
            }
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var md5 = MD5.Create())
            {
                // The hash bytes print as "AB-CD-…" and are then lowercased with the dashes
                // removed, giving 32 characters. The comparison is ordinal and case-sensitive, so
                // an expected hash in uppercase never matches.
                return BitConverter.ToString(md5.ComputeHash(fs)).ToLower().Replace("-", "") == hash;
            }
        }
    }
}
