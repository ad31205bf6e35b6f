/*
 * Loads DegUtils.dll into the process the first time the class is used, and exposes its command
 * entry point to managed code.
 */
using System;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.DekiSpart.DEG;

namespace DegDllBridge
{
    /// <summary>
    /// DegUtils.dll のラッパー。共通ファイルの Bin フォルダから読み込む（DegUtils.IsInstalled と同じ場所）
    /// </summary>
    internal static class UtilsDll
    {
        // DllのInstance Handle
        private static IntPtr hDegUtilsInst = IntPtr.Zero;

        // Dllの存在チェック
        static UtilsDll()
        {
            // A module already loaded under that name is reused; otherwise the file is loaded from
            // the common-files Bin path, so the later DllImport by bare name finds it in the
            // process.
            hDegUtilsInst = Kernel32DLL.GetModuleHandle("DegUtils.dll");
            if (hDegUtilsInst == IntPtr.Zero)
            {
                hDegUtilsInst = Kernel32DLL.LoadLibrary(KsEnvironment.GetCommonFilesBinPath() + "DegUtils.dll");
            }
            if (hDegUtilsInst == IntPtr.Zero)
            {
                // Thrown from the static constructor, this makes the first use of UtilsDll fail
                // with a TypeInitializationException.
                throw new Exception(KsEnvironment.GetCommonFilesBinPath() + "DegUtils.dllのロードに失敗しました");
            }
        }

        /// <summary>
        /// DegUtils.dll へコマンドを渡し、結果を Data に受け取る
        /// </summary>
        [DllImport("DegUtils.dll", CharSet = CharSet.Ansi)]
        internal static extern int ExecuteUtilsCommand(ref UtilsCommand Data);
    }
}
