/*
 * Unpacks a zip archive into a folder beside it that is named after the archive, then returns the
 * first XML file found anywhere under that folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// 組別列表(navi.dat 等の圧縮ファイル)を展開する
    /// </summary>
    public static class ExtractAreaInfo
    {
        /// <summary>
        /// 圧縮ファイルを同じ場所の「ファイル名」フォルダに展開し、中の XML ファイルのパスを返す
        /// </summary>
        /// <param name="archive">圧縮ファイル</param>
        /// <param name="extractedXmlPath">展開した XML ファイル</param>
        /// <returns>展開できたか（圧縮ファイルでない・XML が無い場合は false）</returns>
        public static bool Extract(string archive, out string extractedXmlPath)
        {
            extractedXmlPath = null;
            try
            {
                // C:\data\navi.dat extracts into C:\data\navi; the extension is ignored, so any
                // file in zip format works.
                var dir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(archive)), Path.GetFileNameWithoutExtension(archive));
                using (var zip = ZipFile.OpenRead(archive))
                {
                    // Entries with an empty Name are directory entries and are skipped; the
                    // folders they stand for are created as files are written.
                    foreach (var entry in zip.Entries.Where(e => !string.IsNullOrEmpty(e.Name)))
                    {
                        var to = Path.Combine(dir, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(to));
                        // Existing files are overwritten, so running again refreshes an earlier
                        // extraction.
                        entry.ExtractToFile(to, true);
                    }
                }
                // Searches the whole folder, so an XML file left by an earlier extraction can also
                // be returned.
                extractedXmlPath = Directory.GetFiles(dir, "*.xml", SearchOption.AllDirectories).FirstOrDefault();
                return extractedXmlPath != null;
            }
            catch (Exception)
            {
                // An archive that is not a zip, can't be read, or can't be written all end here
                // with a null path.
                return false;
            }
        }
    }
}
