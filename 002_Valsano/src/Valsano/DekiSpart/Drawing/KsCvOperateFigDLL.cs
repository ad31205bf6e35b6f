/*
 * Wraps the native KsCvOperateFig.dll, which provides the CAD part-selection dialogs used by
 * PctCutManager and a protection check. The static constructor calls LoadDLL before the first
 * imported call. LoadDLL reuses a module already in the process, or loads the DLL from a KsCvCad\
 * folder under either a base folder derived from this assembly's location or the "Install Folder"
 * registry value. If loading fails, it shows a message and throws.
 */
using System;
using Valsano.Win32;
using System.Runtime.InteropServices;
using Valsano.Utils;
using System.Reflection;
using System.Windows.Forms;

namespace Valsano.DekiSpart.Drawing
{
    public static class KsCvOperateFigDLL
    {
        private const string DLL_NAME = "KsCvOperateFig.dll";

        static private IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// The parameter block is passed by reference so that the DLL can write the chosen output
        /// path back into szNewFilePath. PctCutManager treats a return value of 1 as success.
        /// </summary>
        [DllImport(DLL_NAME)]
        public static extern int OPRATEFIG_ShowModalPartSelectDlg(IntPtr hOwner, ref PartSelectDialogParam pParam);

        [DllImport(DLL_NAME)]
        public static extern int OPRATEFIG_ShowModalPartSelectDlg_KeyCheck(IntPtr hOwner, ref PartSelectDialogParam pParam);

        /// <summary>
        /// By default, a bool return is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(DLL_NAME)]
        public static extern bool OPRATEFIG_CheckProtect();

        #region static.コンストラクタ
        static KsCvOperateFigDLL()
        {
            m_handle = IntPtr.Zero;
            LoadDLL();
        }

        public static void LoadDLL()
        {
            // Once a handle is held, further calls return at once.
            if (m_handle != System.IntPtr.Zero)
            {
                return;
            }
            string filePath = "";
            m_handle = Kernel32DLL.GetModuleHandle(DLL_NAME); // DLLのロード
            if (m_handle == System.IntPtr.Zero)
            {
                PathString pathS = new PathString();
                pathS = (PathString)SystemEnvironmentUtility.GetAssemblyPathName(Assembly.GetExecutingAssembly());
                pathS.SetFileName("", true);
                pathS.CutDir();
                pathS.FolderString();

                if (System.IO.File.Exists(pathS + @"KsCvCad\" + DLL_NAME) == true)
                {
                    pathS = pathS + @"KsCvCad\";
                }
                else
                {
                    ExtRegistry adsjReg = new ExtRegistry();
                    adsjReg.UseAppName = false;
                    pathS.Path = adsjReg.ReadString("Install Folder", pathS.Path);
                    pathS.FolderString();
                    pathS = pathS + @"KsCvCad\";
                }
                filePath = pathS;
                SystemEnvironmentUtility.AddEnvironmentPath(filePath);

                m_handle = Kernel32DLL.LoadLibrary(filePath + DLL_NAME);
            }
            if (m_handle == System.IntPtr.Zero)
            {
                MessageBoxEx.Show(filePath + DLL_NAME + @"のロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(filePath + DLL_NAME + @"のロードに失敗しました");
            }
        }
        #endregion
    }
}
