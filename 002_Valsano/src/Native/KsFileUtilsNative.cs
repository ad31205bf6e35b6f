/*
 * Loads KsFileUtils.dll on first use and exposes its file encode and decode exports, each taking a
 * source and a destination file name. When the DLL is neither in the process nor loadable from the
 * common bin path, the user sees an error box before the exception ends type initialization.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;
using System.Windows.Forms;
using Valsano.Utils;

namespace Native
{
    //ダイレクト呼出しする側
    internal class KsFileUtilsNative
    {
        /// <summary>
        /// KsFileUtils.dllの名称
        /// </summary>
        private const string KsFileUtilsDLL = "KsFileUtils.dll";
        /// <summary>
        /// KsFileUtils.dll を制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKsFileUtils = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static KsFileUtilsNative()
        {
            String strDllDir = "";
            // GetModuleHandle is tried first, so the load from the common bin path is attempted
            // only when no module of this name is present.
            hModuleKsFileUtils = Kernel32DLL.GetModuleHandle(KsFileUtilsDLL);
            //初めての場合、DLLをロード
            if (hModuleKsFileUtils == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModuleKsFileUtils = Kernel32DLL.LoadLibrary(strDllDir + KsFileUtilsDLL);
            }
            if (hModuleKsFileUtils == IntPtr.Zero)
            {
                // The message box blocks until dismissed, and the throw that follows makes every
                // later use of this class fail with TypeInitializationException.
                MessageBoxEx.Show(strDllDir + KsFileUtilsDLL + "のロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(strDllDir + KsFileUtilsDLL + "のロードに失敗しました");
            }
        }


        /// <summary>
        /// ファイルを暗号化
        /// </summary>
        /// <param name="orgFileName">暗号化したいファイル名</param>
        /// <param name="encFileName">暗号化されたファイルのファイル名</param>
        /// <returns>true:正常終了, false:暗号化失敗</returns>
        [DllImport(KsFileUtilsDLL, CharSet = CharSet.Ansi)]
        public static extern bool EncodeFile(StringBuilder orgFileName, StringBuilder encFileName);

        /// <summary>
        /// 暗号化されているファイルを元に戻す
        /// </summary>
        /// <param name="encFileName">暗号化されているファイルのファイル名</param>
        /// <param name="decFileName">元に戻したファイル名</param>
        /// <returns>true:正常終了, false:暗号化解除失敗</returns>
        [DllImport(KsFileUtilsDLL, CharSet = CharSet.Ansi)]
        public static extern bool DecodeFile(StringBuilder encFileName, StringBuilder decFileName);

    }
}
