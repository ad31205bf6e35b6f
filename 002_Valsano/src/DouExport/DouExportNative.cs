/*
 * Wraps the native DouExport.DLL. The static constructor runs before the first call to any
 * imported function and makes sure the DLL is loaded. It first checks whether a module of that
 * name is already in the process, and otherwise loads it from Isk\DLL\Dou\ under the product path.
 * The DllImport declarations then bind by name to that loaded module.
 */
using System;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.Utils;
using System.Windows.Forms;

namespace DouExport
{
    /// <summary>
    /// Valsano.DekiSpart.DouroDeg.DouroDegDataで利用する、DouExport.DLLラッパー
    /// </summary>
    internal static class DouExportNative
    {
        private const string DLL_NAME = "DouExport.DLL";
        private const string DLL_PATH = @"Isk\DLL\Dou\";

        static private IntPtr m_handle = IntPtr.Zero;


        /// <summary>
        /// アプリケーション名
        /// </summary>
        /// <returns></returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetAppName();


        /// <summary>
        /// インストールされているかどうか
        /// </summary>
        /// <param name="path"></param>
        /// <returns>0:未インストール、1:インストール</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi)]
        internal static extern byte GetAppInstalled(string path);

        /// <summary>
        /// 工種リストの出力
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>0:出力失敗、1:出力成功</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi)]
        internal static extern byte GetAppData(string fileName, int type);


        #region static.コンストラクタ
        static DouExportNative()
        {
            m_handle = IntPtr.Zero;

            string path = "";
            // If a module of that name is already loaded, it is reused and no path is built.
            m_handle = Kernel32DLL.GetModuleHandle(DLL_NAME); // DLLのロード
            if (m_handle == System.IntPtr.Zero)
            {
                path = Valsano.DekiSpart.KsEnvironment.GetLormedorPath();
                m_handle = Kernel32DLL.LoadLibrary(path + DLL_PATH + DLL_NAME);
            }
            // On failure a message box is shown and an exception is thrown. Because the throw
            // happens in the static constructor, every later use of the class fails with
            // TypeInitializationException.
            if (m_handle == System.IntPtr.Zero)
            {
                MessageBoxEx.Show(path + DLL_PATH + DLL_NAME + @"のロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(path + DLL_PATH + DLL_NAME + @"のロードに失敗しました");
            }
        }
        #endregion
    }
}
