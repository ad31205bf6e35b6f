/*
 * Managed entry points into native helpers: file encode and decode calls forwarded to the x86
 * wrapper, plus KshMaster.dll calls for its master selection dialog, CSV export and index-to-name
 * lookup. The KshMasterDLL static constructor makes sure KshMaster.dll is loaded before any of its
 * imports run, taking it from the common files bin folder if the process does not already have it,
 * and throws if that fails. The two dialog wrappers disable every enabled open form during the
 * native call and re-enable just those afterwards, so the native dialog blocks the whole
 * application.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using static Valsano.DekiSpart.x86.x86Wrapper;
using Valsano.Utils;
using Valsano.Win32;
using System.Windows.Forms;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// KsCommon.dll参照関連は全てKsFileUtils.Dllを経由している
    /// </summary>
    public static class KsFileUtils
    {
        public static bool EncodeFile(string orgFileName, string encFileName)
        {
            // The native wrapper's result is returned unchanged.
            return x86.x86Wrapper.KsFileUtils.EncodeFile(orgFileName, encFileName);
        }

        public static bool DecodeFile(string encFileName, string decFileName)
        {
            return x86.x86Wrapper.KsFileUtils.DecodeFile(encFileName, decFileName);
        }
    }

    /// <summary>
    /// KshMaster.dllを生で使ってる所
    /// </summary>
    public class KshMasterDLL
    {
        static IntPtr __IntPtr = IntPtr.Zero;

        static KshMasterDLL()
        {
            string commonpath = "";

            // Reuses the module if the process already loaded it; otherwise it is loaded by full
            // path, so the DllImport declarations below, which name only the file, bind to that
            // loaded copy.
            __IntPtr = Kernel32DLL.GetModuleHandle("KshMaster.dll");
            if (__IntPtr == IntPtr.Zero)
            {
                commonpath = KsEnvironment.GetCommonFilesBinPath();
                __IntPtr = Kernel32DLL.LoadLibrary(commonpath + "KshMaster.dll");
            }

            // An exception thrown here reaches callers as TypeInitializationException, and the
            // class stays unusable for the rest of the process.
            if (__IntPtr == IntPtr.Zero)
            {
                MessageBoxEx.Show(commonpath + "KshMaster.dllのロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                //ロード失敗
                throw new Exception(commonpath + "KshMaster.dllのロードに失敗しました");
            }

            // Runs only after the DLL is known to be loaded.
            BDE.NetFileDirManager.SetNetFileDirMgr();
        }

        /// <summary>
        /// KshMasterは実行ファイルと同じ場所から読んでます
        /// KshMaster.AllKshMast読み込み　Common.KshMasterInfo.txt読み込み
        /// </summary>
        ///
        /// <param name="SaveFilePath">
        /// KshMaterInfo.txt保存先
        /// </param>
        ///
        /// <param name="HelpFile">
        /// ヘルプファイル
        /// </param>
        ///
        /// <param name="HelpContext">
        /// ヘルプコンテキストID
        /// </param>
        [DllImport("KshMaster.dll", EntryPoint = "KshMasterOpen", CharSet = CharSet.Ansi)]
        private static extern bool KshMasterOpen(string p0, string p1, string p2, string p3, int p4);
        public static bool KshMasterDLLOpen(string SaveFilePath, string HelpFile, int HelpContext)
        {
            //バックグラウンドプロセスの停止(モーダル形式なので)
            System.Collections.Generic.List<Form> EnableFormList = new System.Collections.Generic.List<Form>();
            // Forms that were already disabled are not recorded, so they stay disabled after the
            // call.
            foreach (Form form in Application.OpenForms)
            {
                if (form.Enabled)
                {
                    EnableFormList.Add(form);
                    form.Enabled = false;
                }
            }

            string SaveFolder = KsEnvironment.GetLormedorPath();
            string ModuleName = "KshMaster";
            // The native call receives the Lormedor folder, the save path and the module name,
            // then the help file and help context.
            bool res = KshMasterOpen(SaveFolder, SaveFilePath, ModuleName, HelpFile, HelpContext);

            //バックグラウンドプロセスを未処理分除いてとりあえずスルー
            foreach (Form form in EnableFormList)
            {
                // Re-enables only the forms this method disabled.
                form.Enabled = true;
            }

            return res;
        }

        //KshMasterDLLOpen_FromMasterID(String用)
        [DllImport("KshMaster.dll", EntryPoint = "KshMasterOpen_FromMasterID", CharSet = CharSet.Ansi)]
        private static extern bool KshMasterOpen_FromMasterID(string p0, int p1, StringBuilder p2, OnMakeDBTreeInfo p3, BackgroundRunning p4);

        //新規実行と既存処理が自由に切り替え可能なInterface 
        //取得するのは機種コードだけにした
        /// <summary>
        /// KsHMasterを使用した機種選択の出力部分
        /// </summary>
        /// <param name="kshMaterInfos">KshMaterInfos.txtのパス </param>
        /// <param name="helpContext">ヘルプIndex</param>
        /// <param name="selectedMasterUniqueID">以前入っていた値 引数として機能 3503 型 = B1N等の特有の名称 </param>
        /// <param name="onMakeDBTreeInfo">初回のみDB化を行う= ユーザー定義関数として定義してある関数を処理できる関数ポインタ</param>
        /// <param name="backgroundRunning">DB化中のき機能実行可否</param>
        /// <returns>選択したらTRUE KshMasterのUniqueIDが帰ってOUTに保管される</returns>
        public static bool KshMasterDLLOpen_FromMasterID(string kshMaterInfos, int helpContext, ref string selectedMasterUniqueID, OnMakeDBTreeInfo onMakeDBTreeInfo, BackgroundRunning backgroundRunning)
        {
            //バックグラウンドプロセスの停止(モーダル形式なので)
            System.Collections.Generic.List<Form> EnableFormList = new System.Collections.Generic.List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (form.Enabled)
                {
                    EnableFormList.Add(form);
                    form.Enabled = false;
                }
            }

            // The previous ID seeds the buffer so the native dialog can start from it; the dialog
            // writes the chosen ID back into the same buffer.
            StringBuilder masterID = new StringBuilder(8);// 3503 型 = B1等
            masterID.Append(selectedMasterUniqueID);

            bool res = KshMasterOpen_FromMasterID(kshMaterInfos, helpContext, masterID, onMakeDBTreeInfo, backgroundRunning);

            // The buffer is copied back to the caller regardless of res.
            selectedMasterUniqueID = masterID.ToString();

            //バックグラウンドプロセスを未処理分除いてとりあえずスルー
            foreach (Form form in EnableFormList)
            {
                form.Enabled = true;
            }

            return res;
        }

        //KshMasterDLL_KshMasterDLLToCSV
        [DllImport("KshMaster.dll", EntryPoint = "KshMasterToCSV", CharSet = CharSet.Ansi)]
        private static extern bool KshMasterToCSV(string p0, string p1, string p2);
        public static bool KshMasterDLL_KshMasterToCSV(string saveFilePath, string masterUniqueID)
        {
            //SaveFileDialogは自分で作る事 D&Dで操作できるように
            string ModulePath = KsEnvironment.GetLormedorPath();
            // Passes the Lormedor folder as the module location; the caller supplies the save
            // path.
            bool res = KshMasterToCSV(ModulePath, saveFilePath, masterUniqueID);

            return res;
        }

        //KshMasterDLL_GetKshMasterIndexToName
        [DllImport("KshMaster.dll", EntryPoint = "GetKshMasterIndexToName", CharSet = CharSet.Ansi)]
        private static extern bool GetKshMasterIndexToName(string p0, string p1, StringBuilder p2, StringBuilder p3);
        public static bool KshMasterDLL_GetKshMasterIndexToName(string masterIndex, out string masterName)
        {
            string KshMasterPath = KsEnvironment.GetLormedorPath();
            string moduleName = "KshMaster";
            // Fixed-capacity buffers: 8 characters for the index going in, 255 for the name the
            // native code writes back.
            StringBuilder paramIndex = new StringBuilder(8);
            StringBuilder paramName = new StringBuilder(255);
            paramIndex.Append(masterIndex);
            bool bol = GetKshMasterIndexToName(KshMasterPath, moduleName, paramIndex, paramName);

            // Set regardless of the returned result.
            masterName = paramName.ToString();

            return bol;
        }

        //ユーザー定義関数へのポインタ
        public delegate bool OnMakeDBTreeInfo(IntPtr handle);

        //ユーザー定義関数へのポインタ ※これをTrueで返すとメッセージループに入る
        public delegate bool BackgroundRunning();
    }
}
