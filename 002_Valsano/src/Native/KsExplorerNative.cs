using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.Utils;

namespace Native
{
    /// <summary>
    /// KsExplorer用ラッパークラス
    /// </summary>
    internal class KsExplorerNative
    {
        /// <summary>
        /// The static constructor loads the DLL once so that the imports below bind to the copy
        /// from the common bin path.
        /// </summary>
        private const string KsExplorerDLL = "KsExplorer.dll";
        /// <summary>
        /// KsExplorerを制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKsExplorer = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static KsExplorerNative()
        {
            // Stays empty when the DLL is already loaded, which also shortens the error message.
            String strDllDir = "";
            hModuleKsExplorer = Kernel32DLL.GetModuleHandle(KsExplorerDLL);
            //初めての場合、DLLをロード
            if (hModuleKsExplorer == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModuleKsExplorer = Kernel32DLL.LoadLibrary(strDllDir + KsExplorerDLL);
            }
            if (hModuleKsExplorer == IntPtr.Zero)
            {
                // A failed load leaves the class unusable for the rest of the AppDomain.
                throw new Exception(strDllDir + KsExplorerDLL + "のロードに失敗しました");
            }
        }

        /// <summary>
        /// KsExplorer起動のラッパー
        /// </summary>
        /// <param name="appViewMode">82h = Lormedor, d2h = Deki</param>
        /// <param name="extensionViewMode">0 = すべて表示, 1 = 物件ファイルのみ表示, 2 = 物件ファイル以外を表示, 3 = 物件ファイルを除くフォルダを表示, 
        ///                      4 = 物件ファイルのフォルダのみを表示, 5 = 物件ファイルを除くフォルダのみを表示, 6 親フォルダのみを表示</param>
        /// <param name="pTitle">表示されるタイトル名入力</param>
        /// <param name="pOutFileName">選択したファイルのパスが入る</param>
        /// <returns>処理結果を返す 0 = 選択キャンセル 1 = 選択中</returns>
        [DllImport("KsExplorer.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, StringBuilder pOutFileName);

        /// <summary>
        /// KsExplorer起動のラッパー。複数ファイルを引数とすることができる
        /// </summary>
        /// <param name="appViewMode">82h = Lormedor, d2h = Deki</param>
        /// <param name="extensionViewMode">0 = すべて表示, 1 = 物件ファイルのみ表示, 2 = 物件ファイル以外を表示, 3 = 物件ファイルを除くフォルダを表示, 
        ///                      4 = 物件ファイルのフォルダのみを表示, 5 = 物件ファイルを除くフォルダのみを表示, 6 親フォルダのみを表示</param>
        /// <param name="pTitle">表示されるタイトル名入力</param>
        /// <param name="pOutFileName">選択したファイルのパスが入る</param>
        /// <returns>処理結果を返す 0 = 選択キャンセル 1 = 選択中</returns>
        [DllImport("KsExplorer.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, StringBuilder pOutFileName);
    }
}
