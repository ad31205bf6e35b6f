/*
 * Runs a part-selection dialog on a drawing file and returns the path of the cut-out part drawing,
 * or "" when the dialog does not succeed. The public ShowDialog proposes an output path in a _BBZ
 * folder under the temp path, then picks a dialog by file type. A file with a CAD extension goes
 * to KsCvOperateFigDLL, with task windows disabled while the dialog is open. Every other file, and
 * any file when bForceRaster is set, goes to PctCutNative.
 */
using System;
using System.Linq;
using System.Text;
using Valsano.Drawing;
using Valsano.Utils;
using System.IO;
using PctCut;

namespace Valsano.DekiSpart.Drawing
{
    /// <summary>
    /// 部品切り出し
    /// </summary>
    static public class PctCutManager
    {
        /// <summary>
        /// 部品切り出し
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="bForceRaster"></param>
        /// <returns>切り出した部品図のファイル名（失敗時は空文字）</returns>
        static public string ShowDialog(string fileName, bool bForceRaster)
        {
            // Uses no owner window and the key-checking variant of the CAD dialog.
            return ShowDialog(IntPtr.Zero, fileName ,bForceRaster, true);
        }

        static public string ShowDialog(IntPtr hWnd, string fileName, bool bForceRaster, bool bKeyCheck)
        {
            string uniqueID = "";
            PathString tempPath = (PathString)(KsEnvironment.GetTempPath() + @"_BBZ\");

            tempPath.CreateDirectry();
            // For example, "plan.DWG" with bForceRaster false matches ".dwg" and takes the CAD
            // path; with bForceRaster true, the same file goes to the raster dialog.
            bool isAcadFile = !bForceRaster && is_ACAD_FileExt(fileName);

            // The proposed output keeps the source file name, as in "<temp>_BBZ\plan.DWG"; the
            // path returned is whatever the dialog writes back.
            string saveBuffFileName = tempPath + Path.GetFileName(fileName);

            if (isAcadFile)
            {
                // The windows disabled here are re-enabled from the returned list once the dialog
                // closes.
                IntPtr[] focused = SystemEnvironmentUtility.DisableTaskWindows();
                uniqueID = ShowDialog(hWnd, fileName, saveBuffFileName, bKeyCheck);
                SystemEnvironmentUtility.EnableTaskWindows(focused);
            }
            else
            {
                // The builder starts holding the proposed output path, and the DLL writes the
                // chosen path into it.
                // The capacity is the Windows MAX_PATH so that a longer chosen path still fits.
                System.Text.StringBuilder fileName1 = new System.Text.StringBuilder(saveBuffFileName, 260);
                uniqueID = ShowDialog(fileName, fileName1);
            }

            return uniqueID;
        }

        static private readonly string[] ACAD_EXTS = 
        { 
            ".ant",
            ".hoc",
            ".kcd",
            ".mnd",
            ".dxf",
            ".dwg",
            ".jwc",
            ".jww",
            ".jws",
            ".jwk",
            ".p21",
            ".sfc",
            ".rk0",
            ".rkz"
        };

        static private string ShowDialog(IntPtr hWnd, string fileName, string newFileName, bool bKeyCheck)
        {
            PartSelectDialogParam Param = new PartSelectDialogParam();
            Param.szFilePath = fileName;
            Param.szNewFilePath = newFileName;

            // bKeyCheck picks which of the two DLL entry points is called, and only a return of 1
            // yields the written-back path.
            if (bKeyCheck )
            {
                if (KsCvOperateFigDLL.OPRATEFIG_ShowModalPartSelectDlg_KeyCheck(hWnd, ref Param) == 1)
                {
                    return Param.szNewFilePath;
                }
            }
            else
            {
                if (KsCvOperateFigDLL.OPRATEFIG_ShowModalPartSelectDlg(hWnd ,ref Param) == 1)
                {
                    return Param.szNewFilePath;
                }
            }
            return "";
        }

        static private string ShowDialog(string fileName, System.Text.StringBuilder newFileName)
        {
            // hWnd and bKeyCheck play no part on this path.
            if (PctCutNative.ShowModalPartSelectDlg(fileName, newFileName) == 1)
            {
                return newFileName.ToString();
            }
            return "";
        }

        static private bool is_ACAD_FileExt(string fileName)
        {
            // The extension is lower-cased before matching, so ".DWG" and ".dwg" are treated
            // alike; a file with no extension never matches.
            string sExt = Path.GetExtension(fileName).ToLower();
            return ACAD_EXTS.Any(p =>{
                return p == sExt;
            });
        }
    }
}
