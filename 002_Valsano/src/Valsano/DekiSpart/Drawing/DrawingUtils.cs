/*
 * Maps a sketch drawing file to the set of files that belong with it, and to the base name its
 * editor is started with. Sketch drawings come in three-file sets (.rk0–.rk2 or .kz0–.kz2), and
 * callers copy or delete every file in a set together.
 */
using System;
using System.Collections.Generic;
using System.IO;


using Valsano.Utils.Office;
using Valsano.Utils.Drawing;
using Valsano.Utils;

namespace Valsano.DekiSpart.Drawing
{
    public static class 略図Utils
    {
        #region システムフォルダ
        public static string システムフォルダ
        {
            get
            {
                // The system folder is a "略図" sub-folder of the install folder.
                return KsEnvironment.GetLormedorPath() + "略図\\";
            }
        }
        #endregion

        /// <summary>
        /// The extension test ignores case, but the names returned always use lowercase extensions:
        /// "D:\w\a.RK1" gives "D:\w\a.rk0", "D:\w\a.rk1" and "D:\w\a.rk2", and any other file gives
        /// just itself.
        /// </summary>
        public static IEnumerable<string> Get関連FileNames(string filename)
        {
            string name = Path.GetDirectoryName(filename) + "\\" + Path.GetFileNameWithoutExtension(filename);
            string ext = Path.GetExtension(filename).ToLower();
            if (ext == ".rk0" || ext == ".rk1" || ext == ".rk2")
            {
                yield return name + ".rk0";
                yield return name + ".rk1";
                yield return name + ".rk2";
            }
            else if (ext == ".kz0" || ext == ".kz1" || ext == ".kz2")
            {
                yield return name + ".kz0";
                yield return name + ".kz1";
                yield return name + ".kz2";
            }
            else
            {
                yield return filename;
            }
        }

        /// <summary>
        /// Returns the path with its extension removed, so "D:\w\a.rk0" gives "D:\w\a"; a file that
        /// is not .rk0–.rk2 raises a plain Exception.
        /// </summary>
        public static string Get実行可能FileName(string filename)
        {
            var name = Path.GetDirectoryName(filename) + "\\" + Path.GetFileNameWithoutExtension(filename);
            string ext = Path.GetExtension(filename).ToLower();
            if (ext == ".rk0" || ext == ".rk1" || ext == ".rk2")
            {
                return name;
            }
            throw new Exception();
        }
    }
}
