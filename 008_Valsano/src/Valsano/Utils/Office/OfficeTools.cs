/*
 * Reports whether an executable exists at a fixed path under the Program Files folder.
 */
using System;
using System.IO;

namespace Valsano.Utils.Office
{
    /// <summary>
    /// Office関連のツール
    /// </summary>
    public class OfficeTools
    {
        const string MOC_FORMAT = "\\Microsoft Office\\Office12\\Moc.exe";
        /// <summary>
        /// 2007形式のファイル変換用モジュールが存在しているかを確認します。
        /// </summary>
        public static bool Exists2007FormatConverters
        {
            get
            {
                string path;
                // On a 64-bit OS the x86 Program Files folder is searched; otherwise the regular
                // Program Files folder is used.
                if (Environment.Is64BitOperatingSystem)
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                }
                else
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }
                path += MOC_FORMAT;
                return File.Exists(path);
            }
        }
    }
}
