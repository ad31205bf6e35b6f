/*
 * Loads the native DegDll.dll once per process and wraps its exports so managed code can pass
 * command structures to it. The static constructor first looks for a copy that is already loaded
 * and otherwise loads it from the common files bin folder, so the imports declared by bare name
 * find that module. Each Execute method copies a managed structure into an unmanaged buffer, calls
 * one export, copies the results back and frees the buffer. When a method is given a nonzero
 * instance handle, it makes that instance active for the call and restores the previously active
 * one in a finally block. ExecuteKikTitleCommand instead creates, loads and frees a private
 * instance of its own.
 */
using System;
using System.Runtime.InteropServices;
using Valsano.Win32;
using Valsano.DekiSpart;
using Valsano.DekiSpart.DEG;

namespace DegDllBridge
{
    /// <summary>
    /// Calling any member, including the extern imports, runs the static constructor first, so the
    /// load check happens before the DLL is ever called.
    /// </summary>
    internal static class DegDllNative
    {
        // DllのInstance Handle
        private static IntPtr hDegDllInst = IntPtr.Zero;

        // Dllの存在チェック
        static DegDllNative()
        {
            // Stays empty when the module is already loaded; the failure message can only be
            // reached after the fallback has set it to the bin folder.
            string commonFilesPath = "";

            // 最初にparthを指定せずにチェック。
            hDegDllInst = Valsano.Win32.Kernel32DLL.GetModuleHandle("DegDll.dll");
            // A nonzero handle means a module named DegDll.dll is already present, and LoadLibrary
            // is then skipped.
            if (hDegDllInst == IntPtr.Zero)
            {
                commonFilesPath = KsEnvironment.GetCommonFilesBinPath();
                // The file name is appended without a separator, so the bin path must already end
                // with one.
                hDegDllInst = Kernel32DLL.LoadLibrary(commonFilesPath + "DegDll.dll");
            }

            if (hDegDllInst == IntPtr.Zero)
            {
                // The user sees the message before the exception is thrown. Because it is thrown
                // from a static constructor, every later use of this class in the process fails
                // with a TypeInitializationException.
                Valsano.Utils.MessageBoxEx.Show(commonFilesPath + "DegDll.dllのロードに失敗しました"
                    , System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                throw new Exception(commonFilesPath + "DegDll.dllのロードに失敗しました");
            }
        }

        // Dll内 関数群

        [DllImport ("DegDll.dll", CharSet=CharSet.Ansi)]
        internal static extern int GetDegDllVersion(int nType);

        [DllImport("DegDll.dll", CharSet = CharSet.Ansi)]
        private static extern int GetDegDllData(IntPtr lpst);

        [DllImport("DegDll.dll", CharSet = CharSet.Ansi)]
        private static extern int GetDegDllKshData(IntPtr lpKshData);

        [DllImport("DegDll.dll", CharSet = CharSet.Ansi)]
        private static extern int GetDegDllKmkTextData(IntPtr lpKmkText);

        [DllImport("DegDll.dll", CharSet = CharSet.Ansi)]
        private static extern int GetDegDllKikTitleData(IntPtr lpKmkText);

        [DllImport ("DegDll.dll", CharSet=CharSet.Ansi)]
        internal static extern IntPtr CreateDegDllData();

        [DllImport ("DegDll.dll", CharSet=CharSet.Ansi)]
        internal static extern void FreeDegDllData(IntPtr hDegDll);


        /// <summary>
        /// Returns the handle that was active before the switch; the Execute methods keep it so
        /// they can put it back afterwards.
        /// </summary>
        [DllImport ("DegDll.dll", CharSet=CharSet.Ansi)]
        private static extern IntPtr SetActiveDegDllData (IntPtr hDegDll);

        /// <summary>
        /// 引数にDEGの管理情報を設定する
        /// <para>DEGへ登録されている管理情報をDEGで書き換える</para>
        /// </summary>
        /// <param name="Data">DegCommand構造体</param>
        /// <returns></returns>
        internal static int ExecuteDataCommand(IntPtr hDegInstance, ref DegCommand Data)
        {
            int res;
            // A zero handle leaves the active instance untouched, so the command runs against
            // whichever instance is already active.
            IntPtr oldInstance = hDegInstance == IntPtr.Zero ? IntPtr.Zero : SetActiveDegDllData(hDegInstance);

            try
            {
                // 引数用のIntPtrを作成
                IntPtr DataBuff = Marshal.AllocHGlobal(Marshal.SizeOf(Data));

                try
                {
                    // IntPtr型の領域へコピー
                    Marshal.StructureToPtr(Data, DataBuff, false);

                    // The DLL reads its inputs from the buffer and writes its outputs into the
                    // same buffer, which is why the copy back follows.
                    res = GetDegDllData(DataBuff);

                    // 結果をPtrからもとに戻す
                    System.Runtime.InteropServices.Marshal.PtrToStructure(DataBuff, Data);
                }
                finally
                {
                    // 引数用のIntPtrを開放
                    Marshal.FreeHGlobal(DataBuff);

                }
            }
            finally
            {
                // Restores only when a switch was made; otherwise oldInstance is zero, and
                // restoring it would make no instance active.
                if (hDegInstance != IntPtr.Zero)
                {
                    SetActiveDegDllData(oldInstance);
                }
            }

            return res;
        }


        /// <summary>
        /// Same flow as ExecuteDataCommand, but for KshCommand structures through GetDegDllKshData.
        /// </summary>
        internal static int ExecuteKshCommand(IntPtr hDegInstance, ref KshCommand Data)
        {
            int res;
            IntPtr oldInstance = hDegInstance == IntPtr.Zero ? IntPtr.Zero : SetActiveDegDllData(hDegInstance);

            try
            {
                // 引数用のIntPtrを作成
                IntPtr DataBuff = Marshal.AllocHGlobal(Marshal.SizeOf(Data));

                try
                {
                    // IntPtr型の領域へコピー
                    Marshal.StructureToPtr(Data, DataBuff, true);

                    res = GetDegDllKshData(DataBuff);

                    // 結果をPtrからもとに戻す
                    System.Runtime.InteropServices.Marshal.PtrToStructure(DataBuff, Data);
                }
                finally
                {
                    // 引数用のIntPtrを開放
                    Marshal.FreeHGlobal(DataBuff);

                }
            }
            finally
            {
                if (hDegInstance != IntPtr.Zero)
                {
                    SetActiveDegDllData(oldInstance);
                }
            }

            return res;
        }

        /// <summary>
        /// Native-side layout of DegDllKmkText, with the text held as a raw pointer. Structs
        /// marshal sequentially by default, so this field order is the layout the DLL sees and must
        /// not change.
        /// </summary>
        private struct DegDllKmkTextPrivate
        {
            public int ClsNo;		// 測定項目分類No
            public int CmdNo;	// 管理文字列取得Command
            public int CmdSubNo;	// 管理文字列取得Sub Command
            public int KmkNoF;	// (Fortran対応)測定項目No(1～
            /// <summary>
            /// Passed as zero; after the call it holds the address of an ANSI string written by the
            /// DLL.
            /// </summary>
            public IntPtr KIKText;
        }

        // 規格値等が管理されている規格値設定画面のテキストを出力します。
        internal static int ExecuteKmkTextCommand(IntPtr hDegInstance, ref DegDllKmkText Data)
        {
            int res;
            IntPtr oldInstance = hDegInstance == IntPtr.Zero ? IntPtr.Zero : SetActiveDegDllData(hDegInstance);

            try
            {
                DegDllKmkTextPrivate paramData = new DegDllKmkTextPrivate();
                paramData.ClsNo = Data.ClsNo;
                paramData.CmdNo = Data.CmdNo;
                paramData.CmdSubNo = Data.CmdSubNo;
                paramData.KmkNoF = Data.KmkNoF;
                paramData.KIKText = IntPtr.Zero;

                // 引数用のIntPtrを作成
                IntPtr paramBuff = Marshal.AllocHGlobal(Marshal.SizeOf(paramData));

                try
                {
                    // IntPtr型の領域へコピー
                    Marshal.StructureToPtr(paramData, paramBuff, true);

                    res = GetDegDllKmkTextData(paramBuff);

                    // 結果をPtrからもとに戻す
                    paramData = (DegDllKmkTextPrivate)System.Runtime.InteropServices.Marshal.PtrToStructure(paramBuff, typeof(DegDllKmkTextPrivate));

                    // PtrToStringAnsi returns null for a zero pointer, so Data.KIKText is null
                    // when the DLL set no text.
                    string KIKText = Marshal.PtrToStringAnsi(paramData.KIKText);

                    // Every field is copied back, so any input the DLL changed also reaches the
                    // caller.
                    Data.ClsNo = paramData.ClsNo;
                    Data.CmdNo = paramData.CmdNo;
                    Data.CmdSubNo = paramData.CmdSubNo;
                    Data.KmkNoF = paramData.KmkNoF;
                    Data.KIKText = KIKText;
                }
                finally
                {
                    // 引数用のIntPtrを開放
                    Marshal.FreeHGlobal(paramBuff);
                }
            }
            finally
            {
                if (hDegInstance != IntPtr.Zero)
                {
                    SetActiveDegDllData(oldInstance);
                }
            }

            return res;
        }

        /// <summary>
        /// Same idea for DegDllKikTitle; the enum fields marshal as their underlying integer
        /// values.
        /// </summary>
        private struct DegDllKikTitlePrivate
        {
            public KikTitleCommandType CmdNo;	// 管理文字列取得Command
            public KikTitleTypeFlag KikakuType; // 規格値区分
            public IntPtr Title;				// 規格値名称
        }

        // 規格名称が管理されている規格値名称出力/入力/設定テキストファイルにData構造体の
        // CmdNoで指定した処理を行います。
        internal static int ExecuteKikTitleCommand(ref DegDllKikTitle Data)
        {
            // No handle is taken from the caller; a fresh instance is created here and freed in
            // the finally block, so each call works on its own data.
            IntPtr hDegInstance = DegDllNative.CreateDegDllData();
            int res = 0;
            // The title export takes no handle, so this instance must be active for the export to
            // act on the right data.
            IntPtr oldInstance = DegDllNative.SetActiveDegDllData(hDegInstance);
            try
            {
                // DEGのデータ情報を取得する
                DegCommand data = new DegCommand();
                data.CmdNo = CommandType.cDDCKshRead;
                data.lpData1 = "";
                // Reads the data into the new instance before the title is accessed; the return
                // code is not checked.
                ExecuteDataCommand(hDegInstance, ref data);

                DegDllKikTitlePrivate paramData = new DegDllKikTitlePrivate();
                paramData.CmdNo = Data.CmdNo;
                paramData.KikakuType = Data.KikakuType;

                // 引数用のIntPtrを作成
                IntPtr paramBuff = Marshal.AllocHGlobal(Marshal.SizeOf(paramData));

                try
                {
                    // 書き込みの場合
                    if (paramData.CmdNo == KikTitleCommandType.Write)
                    {
                        // Allocates an unmanaged ANSI copy of the title for the DLL to read; it is
                        // freed right after the call.
                        IntPtr ptrCmdString = Marshal.StringToHGlobalAnsi(Data.Title);
                        paramData.Title = ptrCmdString;

                        Marshal.StructureToPtr(paramData, paramBuff, true);
                        res = GetDegDllKikTitleData(paramBuff);
                        Marshal.FreeHGlobal(ptrCmdString);

                        DegCommand endWind = new DegCommand();
                        endWind.CmdNo = CommandType.cKikTitleWrite;
                        // Follows the write with the cKikTitleWrite data command on the same
                        // instance. Because that instance is already active, ExecuteDataCommand
                        // swaps it in and then back to itself.
                        ExecuteDataCommand(hDegInstance, ref endWind);
                    }
                    else
                    {
                        // 読み込みの場合
                        // IntPtr型の領域へコピー
                        Marshal.StructureToPtr(paramData, paramBuff, true);

                        res = GetDegDllKikTitleData(paramBuff);

                        // 文字列形式で結果を返すとIntPtrのままになってしまうので
                        // 結果をPtrからもとに戻す
                        paramData = (DegDllKikTitlePrivate)System.Runtime.InteropServices.Marshal.PtrToStructure(paramBuff, typeof(DegDllKikTitlePrivate));

                        string tmpTitle = Marshal.PtrToStringAnsi(paramData.Title);

                        Data.CmdNo = paramData.CmdNo;
                        Data.KikakuType = paramData.KikakuType;
                        Data.Title = tmpTitle;
                    }
                }
                finally
                {
                   // 引数用のIntPtrを開放
                   Marshal.FreeHGlobal(paramBuff);
                }
            }
            finally
            {
                // The previous instance is made active again before this one is freed, so the
                // freed handle is never left active.
                DegDllNative.SetActiveDegDllData(oldInstance);
                DegDllNative.FreeDegDllData(hDegInstance);
            }

            return res;
        }

    }
}
