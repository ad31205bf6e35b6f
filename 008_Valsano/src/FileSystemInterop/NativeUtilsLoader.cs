/*
 * Makes sure the native library is loaded into the process before its exported GetMachineCode is
 * called through P/Invoke. The static constructor runs before the class is first used. It first
 * looks for a module already loaded under the library name, and otherwise loads the library from
 * the common files bin folder. If neither step yields a handle, it shows an error box and throws,
 * so the type fails to initialize and later calls fail as well.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Valsano.Utils;
using Valsano.Win32;

namespace FileSystemInterop
{
    class NativeUtilsLoader
    {
        /// <summary>
        /// ライブラリ名
        /// </summary>
        private const string LibraryName = "LormedorUtils.dll";

        /// <summary>
        /// The handle is kept for the life of the process; nothing here frees it.
        /// </summary>
        static IntPtr moduleHandle = IntPtr.Zero;

        // マシンコード取得
        /// <summary>
        /// 機械コードを取得します
        /// </summary>
        /// <param name="outbuffer">取得した値を格納するバッファ。NULLの場合、戻り値で必要なバッファのサイズを返します。</param>
        /// <returns>戻り値は、作成された文字列のサイズで、終端の '\0' 文字は含まれません。</returns>
        [DllImport("LormedorUtils.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetMachineCode(StringBuilder outbuffer);


        /// <summary>
        /// クラスコンストラクタ
        /// </summary>
        static NativeUtilsLoader()
        {
            //プロセス全体で１個のインスタンスが使用されるように、staticで取得
            {
                string libraryDirectory = "";

                // GetModuleHandle finds the library only if it is already mapped into this
                // process, for example beside the executable.
                moduleHandle = Kernel32DLL.GetModuleHandle(LibraryName);

                if (moduleHandle == IntPtr.Zero)
                {
                    // 万が一現在のプロセスのモジュールでKentemUtils.dllがなかった場合、
                    // 共通フォルダからロードしてみる

                    //ライブラリがあるディレクトリの取得
                    libraryDirectory = LormedorEnvironmentWrapper.GetCommonFilesBinPath();
                    //DLLのロードを行います。
                    moduleHandle = Kernel32DLL.LoadLibrary(libraryDirectory + LibraryName);
                }
                // Reached with a zero handle only when both lookups failed; libraryDirectory is
                // empty when the first lookup succeeded, so the message shows the path that was
                // tried last.
                if (moduleHandle == IntPtr.Zero)
                {
                    MessageBoxEx.Show(libraryDirectory + LibraryName + "のロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw new Exception(libraryDirectory + LibraryName + "のロードに失敗しました");
                }
            }
        }
    }
}
