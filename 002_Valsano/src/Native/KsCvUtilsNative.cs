/*
 * Wraps KsCvUtils.dll, whose exports check for a protection key, switch and restore the
 * application name used for key authentication, and check an entered key code. The static
 * constructor loads the DLL from the common bin path when it is not already in the process, then
 * passes the Lormedor path to SetSystemPath, so every export is called only after the DLL has been
 * given that path. Because an empty static method still triggers the static constructor, DoNothing
 * lets callers run that setup without calling any export.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.Utils;

namespace Native
{
    internal class KsCvUtilsNative
    {
        /// <summary>
        /// KsCvUtils.dllの名称
        /// </summary>
        private const string KsCvUtilsDLL = "KsCvUtils.dll";
        /// <summary>
        /// KsCvUtils.dll を制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKsCvUtils = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static KsCvUtilsNative()
        {
            String strDllDir = "";
            hModuleKsCvUtils = Kernel32DLL.GetModuleHandle(KsCvUtilsDLL);
            //初めての場合、DLLをロード
            if (hModuleKsCvUtils == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModuleKsCvUtils = Kernel32DLL.LoadLibrary(strDllDir + KsCvUtilsDLL);
            }
            if (hModuleKsCvUtils == IntPtr.Zero)
            {
                throw new Exception(strDllDir + KsCvUtilsDLL + "のロードに失敗しました");
            }
            // SetSystemPath is reached only after a successful load; its int result is not
            // checked, so a path the DLL rejects does not stop initialization.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(KsEnvironment.GetLormedorPath());
            SetSystemPath(sb);
        }

        /// <summary>
        /// 何もしない。
        /// </summary>
        internal static void DoNothing()
        {
        }

        /// <summary>
        /// キーがあるか？
        /// </summary>
        /// <returns>1:キーあり。0:キー無し</returns>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern int KeyCheck();

        /// <summary>
        /// All four arguments go straight to the DLL; each StringBuilder is marshaled as an ANSI
        /// buffer the native side may read or write within its capacity.
        /// </summary>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern int CheckProtect(StringBuilder reserve1, StringBuilder reserve2, StringBuilder reserve3, Int32 reserve4);

        /// <summary>
        /// 指定アプリケーション名で認証する
        /// </summary>
        /// <returns></returns>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern int HASPUseAppName(int kind, StringBuilder appName);

        /// <summary>
        /// システム単位のパスを設定
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern int SetSystemPath(StringBuilder path);

        /// <summary>
        /// 入力されたキーコードをチェック
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="appName"></param>
        /// <returns></returns>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern bool InputtedKeycode(StringBuilder keyCode, StringBuilder appName);

        /// <summary>
        /// 認証するアプリケーション名をログインしたアプリケーション名に戻す
        /// </summary>
        /// <returns></returns>
        [DllImport(KsCvUtilsDLL, CharSet = CharSet.Ansi)]
        internal static extern bool RestoreHASPUseAppName();
    }
}
