/*
 * Loads Ks3DIllustWrapperNative.dll once, from the already-loaded module list or else from the
 * common bin path, and exposes its single entry point for starting Ks3DIllust in a given mode with
 * an output folder.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;

namespace Native
{
    /// <summary>
    /// Ks3DIllust用ラッパークラス
    /// </summary>
    internal class Ks3DIllustNative
    {
        /// <summary>
        /// With no CharSet on its DllImport, Ks3DIllustExecute marshals its StringBuilder with the
        /// default, Ansi.
        /// </summary>
        private const string Ks3DIllustDLL = "Ks3DIllustWrapperNative.dll";
        /// <summary>
        /// Ks3DIllustを制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKs3DIllust = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static Ks3DIllustNative()
        {
            String strDllDir = "";
            hModuleKs3DIllust = Kernel32DLL.GetModuleHandle(Ks3DIllustDLL);
            //初めての場合、DLLをロード
            if (hModuleKs3DIllust == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModuleKs3DIllust = Kernel32DLL.LoadLibrary(strDllDir + Ks3DIllustDLL);
            }
            if (hModuleKs3DIllust == IntPtr.Zero)
            {
                // Failure here aborts type initialization, so Ks3DIllustExecute is never reached
                // without the DLL loaded.
                throw new Exception(strDllDir + Ks3DIllustDLL + "のロードに失敗しました");
            }
        }

        /// <summary>
        /// Ks3DIllust起動のラッパー
        /// </summary>
        /// <param name="mode">起動モード</param>
        /// <param name="outputDirectory">出力先フォルダ</param>
        /// <returns>処理結果</returns>
        [DllImport(Ks3DIllustDLL)]
        public static extern int Ks3DIllustExecute(int mode, StringBuilder outputDirectory);
    }
}
