/*
 * Loads PctLoad.dll on first use and exposes OpenPctLoad, which takes destination paths and a
 * source file name. The static constructor shows an error box and throws if the DLL cannot be
 * loaded, and only after a successful load calls NetFileDirManager.SetNetFileDirMgr, so that setup
 * has run before OpenPctLoad is first used.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Valsano.Win32;
using Valsano.DekiSpart;

using Valsano.Utils;


namespace Native
{
    /// <summary>
    /// PctLoadのラッパー
    /// </summary>
    internal class PctLoadNative
    {
        /// <summary>
        /// OpenPctLoad's DllImport repeats this name as a literal, so both must change together.
        /// </summary>
        private const string PctLoadDLL = "PctLoad.dll";

        /// <summary>
        /// PctLoadを制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModulePctLoad = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static PctLoadNative()
        {
            String strDllDir = "";
            hModulePctLoad = Kernel32DLL.GetModuleHandle(PctLoadDLL);
            //初めての場合、DLLをロード
            if (hModulePctLoad == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModulePctLoad = Kernel32DLL.LoadLibrary( strDllDir + PctLoadDLL);
            }
            if (hModulePctLoad == IntPtr.Zero)
            {

                MessageBoxEx.Show(strDllDir + PctLoadDLL + "のロードに失敗しました", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                throw new Exception(strDllDir + PctLoadDLL + "のロードに失敗しました");
            }

			// Runs on every first use of this class, also when the DLL was already loaded and the
			// load branch was skipped.
			Valsano.DekiSpart.BDE.NetFileDirManager.SetNetFileDirMgr();
        }

        /// <summary>
        /// 指定のファイル名をもとにロードを試みる
        /// </summary>
        /// <param name="dstPath">コピー先のファイル相対パス</param>
        /// <param name="param">ロードに必要なパラメータ（コピー先のファイル絶対パス）</param>
        /// <param name="fileName">指定のファイル名（コピー元のファイルパス）</param>
        /// <returns>true:ロード成功, false:ロード失敗</returns>
        [DllImport("PctLoad.dll", CharSet = CharSet.Ansi)]
        public static extern byte OpenPctLoad(StringBuilder dstPath, [MarshalAs(UnmanagedType.LPStr)]StringBuilder param, StringBuilder fileName);
    }
}
