/*
 * Opens a sketch drawing in the REW.exe editor and reports whether the editor changed it.
 * TemporaryExecute works on a copy of the file set in the sketch system folder, copies the result
 * back only when the copy changed, and removes the copy depending on the outcome. A change is
 * detected by comparing last-write times taken before and after the editor runs.
 */
using System.Collections.Generic;
using System.IO;

using Valsano.Utils;
using Valsano.Utils.Office;
using Valsano.Utils.Drawing;

using Valsano.DekiSpart;
using Valsano.DekiSpart.KsRzCad;

namespace Valsano.DekiSpart.Drawing
{
    [System.Obsolete("Valsano.Dekispart.KsRzCad.KsRzCadUtilsを使用してください")]
    public static class 略図作成システム
    {
        /// <summary>
        /// The editor path is built once, when the class is first touched, so a later
        /// SetLormedorPath does not change it.
        /// </summary>
        static string 略図RW_EXE名 = KsEnvironment.GetLormedorPath() + "REW.exe";
        /// <summary>
        /// Only .rk0–.rk2 files are accepted, because Get実行可能FileName throws for anything else; the
        /// editor gets the extensionless name in quotes, and the result is true when the given
        /// file's write time changed.
        /// </summary>
        public static bool Execute(string filename)
        {
            var 実行可能filename = 略図Utils.Get実行可能FileName(filename);
            var old = File.GetLastWriteTime(filename);
            // The time check after this call works only if the editor has finished by the time it
            // returns.
            SystemEnvironmentUtility.ExecuteApplication(略図RW_EXE名, "\"" + 実行可能filename + "\"", true);
            var now = File.GetLastWriteTime(filename);
            return old != now;
        }

        public static bool TemporaryExecute(string filename, bool saveSystem)
        {
            string ext = Path.GetExtension(filename);

            // A unique name in the system folder keeps the copy from overwriting another sketch
            // already there.
            string tempFilename = FileUtility.GetUniqueFileName(略図Utils.システムフォルダ + Path.GetFileName(filename));

            // Both lists come from the same extension, so they have the same length and matching
            // order, and index i in one pairs with index i in the other.
            List<string> FromFileNames = new List<string>(略図Utils.Get関連FileNames(filename));
            List<string> ToFileNames = new List<string>(略図Utils.Get関連FileNames(tempFilename));
            int i = 0;
            while (i < FromFileNames.Count)
            {
                // File.Copy without overwrite throws if any target name already exists.
                File.Copy(FromFileNames[i], ToFileNames[i]);
                i++;
            }
            bool ret = Execute(tempFilename);
            if (ret)
            {
                // Copies back only the files that still exist, overwriting the originals.
                for (int j = 0; j < FromFileNames.Count; j++)
                {
                    if (File.Exists(ToFileNames[j]))
                        File.Copy(ToFileNames[j], FromFileNames[j], true);
                }
            }
            // The copies are kept only when the edit succeeded and saveSystem is true; in all
            // other cases they are deleted.
            if (!ret || !saveSystem)
            {
                foreach (string fileName in ToFileNames)
                {
                    if (File.Exists(fileName))
                        FileUtility.DeleteFile(fileName);
                }
            }
            return ret;
        }
    }
}
