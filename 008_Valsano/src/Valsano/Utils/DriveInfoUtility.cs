/*
 * Formats byte counts as binary-unit size strings and finds the DriveInfo whose root matches a
 * path. The two helpers are independent and keep no state.
 */
using System;
using System.Linq;
using System.IO;

namespace Valsano.Utils
{
    public class DriveInfoUtility
    {
        /// <summary>
        /// ドライブ表記（GB、MB）に変換する
        /// </summary>
        /// <param name="amt">数値</param>
        /// <param name="rounding">小数点　表示桁数</param>
        /// <returns>ドライブ単位</returns>
        public static string FormatSize(Int64 amt, int rounding)
        {
            // Thresholds are tested from the largest down, so the first unit whose power of 1024
            // the amount reaches wins. For example, 1,610,612,736 bytes is 1.5 × 2^30, so with
            // rounding 1 the result is "1.5 GB".
            if (amt >= Math.Pow(2, 10*8))			// YB
            {
                double nFullCount = amt / Math.Pow(2, 10*7);
                return Math.Round(nFullCount, rounding) + " YB";
            }
            else if (amt >= Math.Pow(2, 10*7))			// ZB
            {
                double nFullCount = amt / Math.Pow(2, 10*7);
                return Math.Round(nFullCount, rounding) + " ZB";
            }
            else if (amt >= Math.Pow(2, 10*6))		    // EB
            {
                double nFullCount = amt / Math.Pow(2, 10*6);
                return Math.Round(nFullCount, rounding) + " EB";
            }
            else if (amt >= Math.Pow(2, 10*5))		    // PB
            {
                double nFullCount = amt / Math.Pow(2, 10*5);
                return Math.Round(nFullCount, rounding) + " PB";
            }
            else if (amt >= Math.Pow(2, 10*4))		    // TB
            {
                double nFullCount = amt / Math.Pow(2, 10*4);
                return Math.Round(nFullCount, rounding) + " TB";
            }
            else if (amt >= Math.Pow(2, 10*3))		    // GB
            {
                double nFullCount = amt / Math.Pow(2, 10*3);
                return Math.Round(nFullCount, rounding) + " GB";
            }
            else if (amt >= Math.Pow(2, 10*2))		    // MB
            {
                double nFullCount = amt / Math.Pow(2, 10*2);
                return Math.Round(nFullCount, rounding) + " MB";
            }
            else if (amt >= Math.Pow(2, 10)) 		    // KB
            {
                return Math.Round((amt / Math.Pow(2, 10)), rounding) + " KB";
            }
            else
            {
                // Amounts below 1024, including zero and negative ones, are returned as the raw
                // count with no rounding.
                return amt + " Bytes";
            }
        }

        /// <summary>
        /// パスからドライブ情報（GB、MB）を取得
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>ドライブ情報</returns>
        public static DriveInfo GetDriveInfo(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return (null);
            }

            // GetPathRoot gives "C:\" for "C:\data\a.txt", which has the same form as
            // DriveInfo.Name. A relative path yields an empty root, so no drive matches.
            string root = System.IO.Path.GetPathRoot(path);

            // The match is an exact, case-sensitive string comparison, and null is returned when
            // no drive matches.
            return System.IO.DriveInfo.GetDrives().FirstOrDefault(q => q.Name == root);
        }
    }
}
