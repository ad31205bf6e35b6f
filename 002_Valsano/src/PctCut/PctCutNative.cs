/*
 * Wraps the native PctCut.dll, whose part-selection dialog writes the chosen output file name back
 * into a StringBuilder supplied by the caller. The static constructor calls LoadDLL before the
 * first imported call. LoadDLL returns at once when a handle is already held. Otherwise it looks
 * for an already loaded module, then loads the DLL from Common Files\Bin\, under either a base
 * folder derived from this assembly's location or the "Install Folder" registry value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.Utils;
using System.Windows.Forms;

namespace PctCut
{
    /// <summary>
    /// Valsano.DekiSpart.Drawing.PctCutManagerで利用する、PctCut.dllラッパー
    /// </summary>
    internal static class PctCutNative
    {
        private const string DLL_NAME = "PctCut.dll";

        static private IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// 婆sとウインドウにセットする
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="iconHandke"></param>
        /// <returns>0：アイコンセット成功、-1：データがありません</returns>
        [DllImport(DLL_NAME)]
        public static extern int SetAplHandle(IntPtr handle, IntPtr iconHandke);

        /// <summary>
        /// 部品選択ダイアログを表示する
        /// </summary>
        /// <param name="orgFileName">入力ファイル名フルパス</param>
        /// <param name="fileName">出力部品図ファイル名フルパス</param>
        /// <returns>
        /// 正常終了１
        /// エラー ０
        /// 図面を変更していない場合で、入力ファイル名と同じファイルが存在する場合は処理を行わない。
        /// </returns>
        [DllImport(DLL_NAME)]
        public static extern int ShowModalPartSelectDlg(string orgFileName,System.Text.StringBuilder fileName);

        #region static.コンストラクタ
        static PctCutNative()
        {
            m_handle = IntPtr.Zero;
            LoadDLL();
        }

        public static void LoadDLL()
        {
            // Once a handle is held, repeated calls do nothing.
            if (m_handle != System.IntPtr.Zero)
            {
                return;
            }
            string filePath = "";
            m_handle = Kernel32DLL.GetModuleHandle(DLL_NAME); // DLLのロード
            if (m_handle == System.IntPtr.Zero)
            {
                PathString pathS = new PathString();
                pathS = (PathString)SystemEnvironmentUtility.GetAssemblyPathName(System.Reflection.Assembly.GetExecutingAssembly());
                pathS.SetFileName("", true);
                pathS.CutDir();
                pathS.FolderString();

                // The folder derived from the assembly's path is probed first. Only when
                // PctCut.dll is missing there is the "Install Folder" registry value read, with
                // the derived path as its default.
                if (System.IO.File.Exists(pathS + @"Common Files\Bin\" + DLL_NAME) == true)
                {
                    pathS = pathS + @"Common Files\Bin\";
                }
                else
                {
                    ExtRegistry adsjReg = new ExtRegistry();
                    adsjReg.UseAppName = false;
                    pathS.Path = adsjReg.ReadString("Install Folder", pathS.Path);
                    pathS.FolderString();
                    pathS = pathS + @"Common Files\Bin\";
                }
                filePath = pathS;
                // The folder is handed to AddEnvironmentPath before LoadLibrary loads the DLL by
                // its full path.
                SystemEnvironmentUtility.AddEnvironmentPath(filePath);

                m_handle = Kernel32DLL.LoadLibrary(filePath + DLL_NAME);
            }
            // On failure a message is shown and an exception is thrown; when this happens inside
            // the static constructor, the type becomes unusable.
            if (m_handle == System.IntPtr.Zero)
            {
                MessageBoxEx.Show(filePath + DLL_NAME + @"のロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(filePath + DLL_NAME + @"のロードに失敗しました");
            }
        }
        #endregion
    }
}
