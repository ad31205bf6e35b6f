/*
 * Declares P/Invoke entry points into DssUtils.dll and, in the static constructor, makes sure that
 * DLL is in the process before any of them is called. A class with an explicit static constructor
 * runs it before any static member is first used, extern methods included, so the first call to
 * ExecuteTeamViewer or either FAQ method triggers the load.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.Utils;

namespace Native
{
    internal class DssUtilsNative
    {
        /// <summary>
        /// DSSi DLLの名称
        /// </summary>
        private const string DssUtilsDLL = "DssUtils.dll";
        /// <summary>
        /// DSSi 特有の処理を実行するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleCV = IntPtr.Zero;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        static DssUtilsNative()
        {
            String strDllDir = "";
            // A zero handle means no module of this name is loaded yet, so the load from the
            // common bin folder is tried only in that case.
            hModuleCV = Kernel32DLL.GetModuleHandle(DssUtilsDLL);
            if (hModuleCV == IntPtr.Zero)
            {
                //DLLへのパスの取得
                strDllDir = KsEnvironment.GetCommonFilesBinPath();

                // Once loaded by full path, the module stays in the process, and the DllImport
                // bindings, which give only the file name, resolve to it.
                hModuleCV = Kernel32DLL.LoadLibrary(strDllDir + DssUtilsDLL);
            }
            if (hModuleCV == IntPtr.Zero)
            {
                // Throwing here aborts type initialization, so this and every later use of the
                // class fails with TypeInitializationException.
                throw new Exception(strDllDir + DssUtilsDLL + "のロードに失敗しました");
            }
        }

        //TeamViewer*********************************************************/
        [DllImport(DssUtilsDLL, CharSet = CharSet.Ansi)]
        public static extern int ExecuteTeamViewer();

        [DllImport(DssUtilsDLL, CharSet = CharSet.Ansi)]
        public static extern int ShowFAQTopPage(StringBuilder productCode);

        [DllImport(DssUtilsDLL, CharSet = CharSet.Ansi)]
        public static extern int ShowFAQItemPage(StringBuilder faqPage);

        //*****************************************************ここまでTeamviewer
    }
}
