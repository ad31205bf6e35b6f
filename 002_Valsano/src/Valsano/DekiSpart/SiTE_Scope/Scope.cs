/*
 * Gathers thin bridges from the host application to code outside its own process or runtime:
 * P/Invoke declarations for a native Deg manager DLL, an MEF-composed facade over a specification
 * API assembly, static helpers that find, launch, wait for and lock a separate executable, a class
 * that loads a native DLL once at type initialization and checks a key code through it, and a set
 * of WCF clients over local named pipes. Every pipe wrapper's constructor has the same shape: up
 * to 50 attempts to open a client on a fixed net.pipe address, 100 ms apart, then a
 * TimeoutException. After that, each method forwards its call unchanged to the proxy. No wrapper
 * caches results; state lives in the native libraries, in the other process or in static fields
 * set once per type. Several paths are built by appending a relative name directly to
 * KsEnvironment.GetLormedorPath() or to an assembly folder, so those bases are expected to end in
 * a separator.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace Valsano.DekiSpart.SiTE_Scope //写図プラグインからSiTEスコープ用に呼び出す機能のラッパークラス
{
    /// <summary>
    /// Tunnel Deg 出力系 外部クラスライブラリ クラスPInvokeラッパー
    /// </summary>
    public class KsPclDegManagerDLL
    {
        /// <summary>
        /// Every entry point below is bound by this bare file name through the normal Windows DLL
        /// search, and each one is bound at its first call rather than when the class loads.
        /// </summary>
        const string KsPclDegManagerDLLName = "KsPclDegManager.dll";

        //KsPclDegManager.dll
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern void InitializeDegManager(); //初期化

        /// <summary>
        /// CharSet only affects string and StringBuilder parameters, so on this and the other
        /// string-free signatures it changes nothing; the int result comes back as the native side
        /// returns it.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDegFileVersion(); //Deg形式の取得(１：点群形式、２：補間形式)

        /// <summary>
        /// With CharSet.Auto the path is marshalled as a UTF-16 string on current Windows; the int
        /// is the native status and is not turned into an exception here.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int LoadDeg(string lpFilePath);//Degデータ読み込み

        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int LoadDegXML(string lpFilePath);//Degデータ読み込み XMLのままで。

        /// <summary>
        /// The StringBuilder is passed as a writable buffer whose size is its Capacity, so the
        /// caller must allocate enough room before the call; the native code fills it in place and
        /// nothing is returned.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetDegWorkDir(StringBuilder stbuilder);//Degデータ作業フォルダ取得

        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetXMLPath(StringBuilder stbuilder);//Xmlファイルのフルパス取得

        /// <summary>
        /// Unlike GetXMLPath, this one also returns an int while filling the caller-sized buffer.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetCSVPath(StringBuilder stbuilder);//CSVファイルのフルパス取得

        /// <summary>
        /// The count returned here bounds the index passed to GetKousyu, which reads one element
        /// per call.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetKousyuGroupCount();//工種のNoが入っている配列数を返す

        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetKousyu(int index);//工種のNoが入っている配列を取得する

        /// <summary>
        /// Writes the name for the given Kousyu into the caller's buffer, which, as with the other
        /// StringBuilder calls, must be sized beforehand.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetKousyuName(Kousyu kousyu,StringBuilder stbulder);//工種名を返す

        /// <summary>
        /// 種別の文字列を格納する
        /// </summary>
        /// <param name="kousyu"></param>
        /// <param name="stbulder"></param>
		[DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetSyubetuName(Kousyu kousyu, StringBuilder stbulder);

        [DllImport(KsPclDegManagerDLLName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetHeatMapFilePath(Kousyu kousyu,StringBuilder stbulder);//工種毎のヒートマップのパスを取得する


        /// <summary>
        /// Only a raw pointer crosses here and no size is passed, so the caller allocates the
        /// unmanaged block, makes it large enough for what the native side writes, and frees it
        /// afterwards.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetDegColors(IntPtr colors);//Deg得ｖファイル毎の色を取得する

        /// <summary>
        /// Group count for one Kousyu; the per-group calls below take a group index together with
        /// the same Kousyu.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetGroupCount(Kousyu kousyu); //工種毎のグループ数を返す

        /// <summary>
        /// Fills a caller-allocated unmanaged block whose allocation and release stay with the
        /// caller; count is passed alongside the pointer, and the block must have room for that
        /// many entries.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetDegGroupInfos(Kousyu kousyu, IntPtr infos, int count);//グループ名の配列を取得する


        /// <summary>
        /// The statistic getters take the same (Kousyu, index) pair and return a raw double with no
        /// status code, so the result type carries no signal for an index outside the group range.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern double GetDegAverage(Kousyu kousyu, int index);//平均値

        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern double GetDegMinDifference(Kousyu kousyu, int index);//最小差

        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern double GetDegMaxDifference(Kousyu kousyu, int index);//最大差


        /// <summary>
        /// Returns a count as int for the same (Kousyu, index) pair used by the statistics above.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDegInvalidPointCount(Kousyu kousyu, int index);//リダクションによる無効点の数を返す

        /// <summary>
        /// percentage is an int, so it is passed as a whole number; the result is also an int.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDegPointCount_Range(Kousyu kousyu, int index, int percentage);//指定幅内に収まっている点数＋率


        /// <summary>
        /// Writes the group's path into the caller-sized buffer and also returns an int;
        /// CharSet.Auto makes the buffer UTF-16 like the other path getters.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        public static extern int GetDegGroupHeatMapPath(Kousyu kousyu, int index, StringBuilder stbulder);//グループ毎のヒートマップのパスを取得する

        /// <summary>
        /// A bool return is marshalled by default as a 4-byte Win32 BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport(KsPclDegManagerDLLName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        public static extern bool GetContainsInvalidPoints();//無効点が含まれているかどうか
    }


}
namespace Valsano.DekiSpart.SpecificationManager.API
{
    /// <summary>
    /// 設計書管理APIラッパー
    /// </summary>
    public class SpecificationModelApiFacade
    {
        /// <summary>
        /// Composite format string; {0} receives the missing DLL's file name in the constructor.
        /// </summary>
        private const string errDLLNotFound = "{0}が見つかりません。";
        /// <summary>
        /// MEF fills this private property when ComposeParts runs in the constructor, matching the
        /// export by the contract name and type given here; nothing else in this class assigns it.
        /// </summary>
        [System.ComponentModel.Composition.Import("SpecificationModelApi", typeof(ISpecificationModelApi))]
        private ISpecificationModelApi Api { get; set; }
        /// <summary>
        /// Backing field for Instance(); stays null until a construction completes without
        /// throwing.
        /// </summary>
        private static SpecificationModelApiFacade inst = null;

        /// <summary>
        /// コンストラクタ Valsano.SpecificationManager.Api.dllを探してきてインターフェイスを作成
        /// </summary>
        public SpecificationModelApiFacade()
        {
            // On a freshly created object Api is always null at this point, so this block runs on
            // every construction.
            if (Api == null)
            {
                // This new PathString is overwritten on the next line before it is used.
                var filename = new Utils.PathString();

                filename = Valsano.Utils.SystemEnvironmentUtility.GetAssemblyPathName(System.Reflection.Assembly.GetExecutingAssembly());
                // The DLL is looked for only in the executing assembly's own folder; the name is
                // appended directly, so GetPath() must end in a separator for the file to land
                // inside that folder.
                filename = filename.GetPath() + "Valsano.SpecificationManager.Api.dll";

                if (System.IO.File.Exists(filename))
                {//Valsano.SpecificationManager.Api.Dllをインポートします。
                    // Composition is scoped to this one assembly: the catalog exposes only its
                    // exports, and ComposeParts satisfies this instance's imports from it,
                    // throwing if the required import cannot be met.
                    var catalog = new System.ComponentModel.Composition.Hosting.AssemblyCatalog(filename);
                    var container = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
                    System.ComponentModel.Composition.AttributedModelServices.ComposeParts(container, this);
                }
                else
                {
                    // Only the file name goes into the message, not the folder searched.
                    var msg = string.Format(errDLLNotFound, filename.GetFileName(true));
                    throw new System.IO.FileNotFoundException(msg);
                }
            }
        }
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <returns></returns>
        public static SpecificationModelApiFacade Instance()
        {
            // Lazily creates the shared instance; if the constructor throws, inst remains null and
            // the next call tries again from scratch.
            if (inst == null) { inst = new SpecificationModelApiFacade(); }

            return inst;
        }

    //API
        public void ReloadKoji()
        {//工事情報再読み込み
            // Each API method guards on Api and quietly does nothing or returns false when it is
            // missing, rather than throwing.
            if (Api == null) { return; }

            Api.ReloadKoji();
        }

        public void DeleteTempraryDirectory()
        {
            if (Api == null) { return; }

            Api.DeleteTempraryDirectory();
        }

        public bool Add出来形管理基準(string kojiPath, System.Guid targetId, int addCount, out System.Guid[] newIds)
        {
            // newIds is assigned before the guard so the out parameter is an empty array, never
            // null, on the early-return path; on the delegated path the API's own value replaces
            // it.
            newIds = new System.Guid[0];
            if (Api == null) { return false; }
            // The bool and newIds come straight from the composed API; this facade adds no checks
            // on kojiPath or addCount.
            return Api.Add出来形管理基準(kojiPath, targetId, addCount, out newIds);
        }

        public bool Remove出来形管理基準(string kojiPath, System.Guid[] removeIds)
        {
            if (Api == null) { return false;  }
            // Returns false without calling anything when Api is missing; otherwise the API's own
            // result.
            return Api.Remove出来形管理基準(kojiPath, removeIds);
        }

        public bool Execute出来形管理基準から工種作成(string kojiPath, System.Guid targetId, out System.Guid[] newIds)
        {
            // Same empty-array default as in Add出来形管理基準, set before the guard and before
            // delegating.
            newIds = new System.Guid[0];
            if (Api == null) { return false; }
            return Api.Execute出来形管理基準から工種作成(kojiPath,targetId,out newIds);
        }

    }
}
namespace Valsano.DekiSpart.SpecificationManager
{
    /// <summary>
    /// 設計書管理ユーティリティクラス 設計書管理exeを起動するためのクラス
    /// </summary>
    public static class SpecificationManagerUtils
    {
        /// <summary>
        /// Computed once at type initialization by appending the exe name to GetLormedorPath() with
        /// no separator in between, so that returned path is expected to end with one.
        /// </summary>
        public static readonly string EXENAME = KsEnvironment.GetLormedorPath() + @"SpecificationManager.exe";
        public const string APP_NAME = "設計書管理";
        /// <summary>
        /// Process name without the .exe extension, the form Process.GetProcessesByName expects.
        /// </summary>
        const string PRC_NAME = "SpecificationManager";

        //インストールされているか
        public static bool IsInstalled()
        {
            // Only checks that a file exists at EXENAME; it does not check whether that file can
            // be started.
            return System.IO.File.Exists(EXENAME);
        }

        public static void MessageBoxNoInstall()
        {
            var msg = APP_NAME + " がインストールされていないため、この機能は使用できません。";
            Valsano.Utils.MessageBoxEx.Show(msg);
        }

        public static void MessageBoxFileError()
        {
            var msg = "設計書データが見つかりません。\n設計書管理より、設計書データを作成してください。";
            Valsano.Utils.MessageBoxEx.Show(msg);
        }

        public static bool Execute()
        {
            // Success means ExecuteApplication returned a non-null value; the false argument is
            // passed through unchanged and its meaning lies with that helper.
            return (Utils.SystemEnvironmentUtility.ExecuteApplication(EXENAME, false) != null);
        }

        public static bool Execute(string arguments)
        {
            // Same success rule as the parameterless overload, with the argument string handed to
            // the helper as given.
            return (Utils.SystemEnvironmentUtility.ExecuteApplication(EXENAME, arguments, false) != null);
        }

        //実行中か
        public static bool IsRunning()
        {
            // True if any process named SpecificationManager is running, including ones not
            // started through this class.
            return (GetProcess() != null);
        }

        //実行終了を待つ
        public static bool ExecuteWaitForSingle(string arguments)
        {
            // Launching depends on the current process having a main window: if the handle is
            // zero, nothing is started and the method returns false.
            var mainHWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            System.Diagnostics.Process proc = null;
            if (mainHWnd != System.IntPtr.Zero)
            {
                // The host window is minimized while the other program runs and restored in the
                // finally block, so it comes back even if starting or waiting throws.
                Win32.User32DLL.ShowWindow(mainHWnd, Win32.User32DLL.WindowHideSHOW.SW_MINIMIZE);
                proc = System.Diagnostics.Process.Start(EXENAME, arguments);
                try
                {
                    // Waits in 300 ms slices and pumps the Windows Forms message queue between
                    // them, so the host UI keeps repainting while blocked here; handlers queued
                    // meanwhile also run inside this loop. A plain WaitForExit() would stop the
                    // pump until the child exits.
                    while (!proc.HasExited)
                    {
                        proc.WaitForExit(300);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                finally
                {
                    if (proc != null)
                    {
                        // Close releases the Process object's resources and Dispose follows; proc
                        // still holds a non-null reference afterwards, which the return value
                        // below depends on.
                        proc.Close();
                        proc.Dispose();
                    }
                    if (mainHWnd != System.IntPtr.Zero)
                    {
                        Win32.User32DLL.ShowWindow(mainHWnd, Win32.User32DLL.WindowHideSHOW.SW_RESTORE);
                        // After restoring the window, the helper is asked to bring this process to
                        // the foreground again.
                        Utils.SystemEnvironmentUtility.SetForegroundProsess();
                    }
                }
            }
            // True whenever a Process object was obtained, even though it has been disposed by
            // now; false when there was no main window.
            return (proc != null);
        }

        private static System.Diagnostics.Process GetProcess()
        {
            // With several matching instances, the first element of the returned array is chosen;
            // the array has no defined order.
            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(PRC_NAME);
            if (procs.Length > 0)
                return procs[0];
            else
                return null;
        }

        /// <summary>
        /// 設計書管理起動の排他。
        /// </summary>
        /// <returns></returns>
        public static bool LockOptionKojiData()
        {
            // Lock and unlock both key on the current koji file from KojiData plus the exe file
            // name, so both calls must run with the same KojiData file selected to address the
            // same entry.
            var kojifile = KojiData.GetKojiData().GetKojiFile();
            return OptionLock.LockOptionKojiData(kojifile, GetProcName(),"設計書管理起動");
        }

        /// <summary>
        /// 設計書管理起動の排他解除
        /// </summary>
        /// <returns></returns>
        public static bool UnLockOptionKojiData()
        {
            var kojifile = KojiData.GetKojiData().GetKojiFile();
            // Mirrors LockOptionKojiData with the same file and process name but without the label
            // argument.
            return OptionLock.UnLockOptionKojiData(kojifile, GetProcName());
        }

        private static string GetProcName()
        {
            // For EXENAME ending in \SpecificationManager.exe this yields
            // "SpecificationManager.exe", extension included, unlike PRC_NAME.
            return System.IO.Path.GetFileName(EXENAME);
        }
    }
}
namespace Valsano.DekiSpart.TSDeg
{
    /// <summary>
    /// Loads the native TSToolSystemInfo.dll at most once per process in the static constructor,
    /// exposes a key-code check through it, and separately reports whether a license DLL file
    /// exists.
    /// </summary>
    public class TSDegPlugIn
    {
        private const string TSDEG_TOOLSYSTEMINFO_DLL = "TSToolSystemInfo.dll";
        /// <summary>
        /// Relative folder appended to the base folder found in the static constructor; it ends
        /// with a separator so the DLL name can be appended directly.
        /// </summary>
        private const string TSDEG_DLL_PATH = @"TSDeg\bin\";

        /// ***** DllImport *****************************************************
        [DllImport(TSDEG_TOOLSYSTEMINFO_DLL, EntryPoint = "IsInputKeyCode", CharSet = CharSet.Ansi)]
        private static extern bool IsInputKeyCode(int p0, StringBuilder p1);

        //*********************************************************************
        private static string TSDEG_TOOL_PATH = @"TSDeg\bin\TSToolSystemInfo.dll";
        /// <summary>
        /// Module handle of the native DLL; nonzero means it is loaded in this process, and that is
        /// the only condition IsTSDegDllLocked tests.
        /// </summary>
        private static IntPtr hlib_ = System.IntPtr.Zero;
        /// <summary>
        /// Full path the static constructor tried to load; stays empty when the DLL was already
        /// loaded before this type initialized.
        /// </summary>
        private static string pathBinDll_ = "";

        // ***** 初回起動時に１度だけ行う処理 **********************************
        static TSDegPlugIn()
        {
            string install = "";
            // GetModuleHandle looks up an already-loaded module by name without loading it, so a
            // copy loaded earlier by other code is reused and the search below is skipped.
            hlib_ = Win32.Kernel32DLL.GetModuleHandle(TSDEG_TOOLSYSTEMINFO_DLL);
            if (hlib_ == System.IntPtr.Zero)
            {
                // DLLがロードされていなければ
                //現在dllがある場所 検索

                var folder = new Utils.PathString();
                folder = Utils.SystemEnvironmentUtility.GetAssemblyPathName(System.Reflection.Assembly.GetExecutingAssembly());
                //ファイル名を除外し、1階層前に移動し、フォルダまで入る
                folder.SetFileName("", true);
                folder.CutDir();
                folder.FolderString();

				// First tries a TSDeg\bin folder under the folder just computed; only if
				// TSToolSystemInfo.dll is not there does the search fall back to the registry.
				if (System.IO.File.Exists(folder + TSDEG_TOOL_PATH))
				{
					folder += TSDEG_DLL_PATH;
				}
				else
				{
					//インストールフォルダから検索
					var ext = new Utils.ExtRegistry();
					ext.UseAppName = false;
					// The folder path is replaced by the "Install Folder" value read through
					// ExtRegistry with UseAppName turned off, then put in folder form before
					// TSDeg\bin\ is appended.
					folder.Path = ext.ReadString("Install Folder", folder.Path);
					folder.FolderString();
					folder = folder + TSDEG_DLL_PATH;
				}
				// install is kept only for the failure message below; it stays empty when the
				// module was already loaded.
				install = folder;
                pathBinDll_ = folder + TSDEG_TOOLSYSTEMINFO_DLL;

                // A missing DLL ends initialization quietly: hlib_ stays zero and no message is
                // shown, so CheckProtect later just returns false.
                if (System.IO.File.Exists(pathBinDll_) == false)
                {   //DLLが無ければ使えない
                    return;
                }
                // The DLL's folder is added to the environment path before LoadLibrary so the
                // loader can find the DLL's dependencies there; once loaded, the bare-name
                // DllImport above resolves to this same module at its first call.
                Utils.SystemEnvironmentUtility.AddEnvironmentPath(folder);
                hlib_ = Win32.Kernel32DLL.LoadLibrary(pathBinDll_);
            }
            // An error is shown only when loading was attempted and failed, because the
            // file-missing case has already returned.
            if (hlib_ == System.IntPtr.Zero)
            {
                Utils.MessageBoxEx.Show(install + TSDEG_TOOLSYSTEMINFO_DLL + "のロードに失敗しました", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        //*********************************************************************

        /// <summary>
        /// Deg用プラグインがインストールされているか
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled()
        {
            // Checks only the license DLL path, independent of TSToolSystemInfo.dll; like any
            // static member here, the first call runs the static constructor, which may try the
            // load and show its error message.
            return System.IO.File.Exists(KsPLockDllPath);
        }

        //*********************************************************************
        private static bool IsTSDegDllLocked()
        {
            // Reports only whether the static constructor obtained a nonzero module handle.
            return (hlib_ != System.IntPtr.Zero);
        }

        //*********************************************************************
        public static bool CheckProtect()
        {
            // Without a loaded module the native function is never called.
            if (!IsTSDegDllLocked())
            {
                return false;
            }
            int flg = 2; // ランドクリエイタ
            // The Lormedor path is sent as the initial buffer contents. It is marshalled as ANSI,
            // per the DllImport CharSet.
            StringBuilder sbProductCode = new StringBuilder(KsEnvironment.GetLormedorPath());
            // The native bool result, marshalled as a 4-byte BOOL, becomes the method's result
            // directly.
            return IsInputKeyCode(flg, sbProductCode);
        }
        //*********************************************************************

        private const string LAND_CLIENTLICENSE = "LandXMLEditor.dll";
        /// <summary>
        /// Built once from the Lormedor path when the type is first used.
        /// </summary>
        private static readonly string kdllpath = KsEnvironment.GetLormedorPath() + @"Gt\Dll\";
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// kdllpath is already set here. If this line were moved above kdllpath, it would read null
        /// and become just "LandXMLEditor.dll", because null concatenates as an empty string.
        /// </summary>
        public static readonly string KsPLockDllPath = kdllpath + LAND_CLIENTLICENSE; //ランドクリエイタアプリ専用のライセンス
    }


}
namespace ServiceClients
{
    /// <summary>
    /// NetNamedPipeを使った通信で.Net2.0で作成されたDssUtils.dllを呼び出すためのラッパークラス
    /// </summary>
    class DssUtilsWrapper : Valsano.DekiSpart.x86.IDssUtilsWrapper
    {
        /// <summary>
        /// Created and opened by the constructor. Every method forwards to it with no reconnection,
        /// so once the channel faults, later calls throw WCF communication exceptions.
        /// </summary>
        Valsano.DekiSpart.DssUtilsServiceReference.DssUtilsServiceClient mClient;

        public DssUtilsWrapper()
        {
            // Every pipe wrapper in this file uses this connection loop: up to 50 attempts with a
            // 100 ms sleep after each failed one, about 5 seconds of sleeping in all, before
            // giving up.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    // Address and binding are rebuilt on each attempt; the endpoint path must
                    // match the address the server process listens on.
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/DssUtils");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    // MaxValue timeouts mean calls on this client never time out by themselves,
                    // and the size limits let messages of up to Int32.MaxValue bytes through.
                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new Valsano.DekiSpart.DssUtilsServiceReference.DssUtilsServiceClient(binding, address);
                    this.mClient.Open();
                    // Only the Opened state counts as success; any other state, or any exception
                    // from construction or Open, is swallowed and retried.
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            // After 50 failed attempts the constructor throws TimeoutException, so callers never
            // get a wrapper without an opened client.
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }
        }

        public int ExecuteTeamViewer()
        {
            // Forwards directly; the int is whatever the service returns, and transport errors
            // surface as WCF exceptions.
            return mClient.ExecuteTeamViewer();
        }

        public int ShowFAQTopPage(string productCode)
        {
            // The product code string is sent as given; no check is done on this side.
            return mClient.ShowFAQTopPage(productCode);
        }

        public int ShowFAQItemPage(string faqPage)
        {
            return mClient.ShowFAQItemPage(faqPage);
        }
    }
}
namespace Valsano.DekiSpart.x86
{
    /// <summary>
    /// Proxies KojiData operations to the KojiData pipe endpoint, converting between the caller's
    /// KojiData record types and the generated service-reference record types.
    /// </summary>
    public class KojiDataWrapper : IKojiDataWrapper
    {
        global::KojiDataServiceContracts.KojiServiceClient mClient;
        public KojiDataWrapper()
        {
            // Same 50-attempt, 100 ms connection loop as DssUtilsWrapper, against the KojiData
            // endpoint.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KojiData");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new global::KojiDataServiceContracts.KojiServiceClient(binding, address);
                    this.mClient.Open();
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }

        }
        /// <summary>
        /// 工事情報ファイルを設定する
        /// </summary>
        /// <param name="fileName">工事情報ファイル名</param>
        /// <returns>処理結果</returns>
        public byte SetKojiFile(string fileName)
        {
            // Returns the service's byte status unchanged; the file name is sent as a string, so
            // it must make sense to the service process.
            return mClient.SetKojiFile(fileName);
        }

        /// <summary>
        /// 工事情報バージョンを取得する
        /// </summary>
        /// <returns>工事情報バージョン</returns>
        public int GetKojiVersion()
        {
            return mClient.GetKojiVersion();
        }

        /// <summary>
        /// 工事番号を取得する
        /// </summary>
        /// <returns>工事番号</returns>
        public string GetKojiBangou()
        {
            // This and the following string getters each make one round trip over the pipe, so
            // reading several fields costs several calls.
            return mClient.GetKojiBangou();
        }

        /// <summary>
        /// 工事名1を取得する
        /// </summary>
        /// <returns>工事名1</returns>
        public string GetKojiName1()
        {
            return mClient.GetKojiName1();
        }

        /// <summary>
        /// 工事名2を取得する
        /// </summary>
        /// <returns>工事名2</returns>
        public string GetKojiName2()
        {
            return mClient.GetKojiName2();
        }

        /// <summary>
        /// 施工個所を取得する
        /// </summary>
        /// <returns>施工個所</returns>
        public string GetSekouPoint()
        {
            return mClient.GetSekouPoint();
        }

        /// <summary>
        /// 受発注者名を取得する
        /// </summary>
        /// <returns>受発注者名</returns>
        public string GetUkeoiName()
        {
            return mClient.GetUkeoiName();
        }

        /// <summary>
        /// 監督名を取得する
        /// </summary>
        /// <returns>監督名</returns>
        public string GetKantoku()
        {
            return mClient.GetKantoku();
        }

        /// <summary>
        /// 主任名を取得する
        /// </summary>
        /// <returns>主任名</returns>
        public string GetShutyou()
        {
            return mClient.GetShutyou();
        }

        /// <summary>
        /// 主任名を取得する
        /// </summary>
        /// <returns>主任名</returns>
        public string GetShunin()
        {
            return mClient.GetShunin();
        }

        /// <summary>
        /// 現場代理人を取得する
        /// </summary>
        /// <returns>現場代理人</returns>
        public string GetGenbadairi()
        {
            return mClient.GetGenbadairi();
        }

        /// <summary>
        /// 路線名を取得する
        /// </summary>
        /// <returns>路線名</returns>
        public string GetRosenName()
        {
            return mClient.GetRosenName();
        }

        /// <summary>
        /// 事務所名を取得する
        /// </summary>
        /// <returns>事務所名</returns>
        public string GetJimusyo()
        {
            return mClient.GetJimusyo();
        }

        /// <summary>
        /// 工期を取得する
        /// </summary>
        /// <returns>処理結果</returns>
        public byte GetKouki(ref KojiData.KOKI_RECORD kouki)
        {
            // The caller's record is copied field by field into the service-reference type,
            // because the proxy signature takes only its own generated types; Start and End are
            // built separately and then attached.
            Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD start = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD();
            start.Gengou = kouki.Start.Gengou;
            start.Year = kouki.Start.Year;
            start.Month = kouki.Start.Month;
            start.Day = kouki.Start.Day;

            Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD end = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD();
            end.Gengou = kouki.End.Gengou;
            end.Year = kouki.End.Year;
            end.Month = kouki.End.Month;
            end.Day = kouki.End.Day;

            Valsano.DekiSpart.KojiDataServiceReference.KojiDataKOKI_RECORD kOKI_RECORD = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataKOKI_RECORD();
            kOKI_RECORD.Start = start;
            kOKI_RECORD.End = end;

            // Passed by ref: the service receives the incoming dates and returns the record, whose
            // fields are copied back below into the caller's ref struct. Without that copy-back,
            // the caller would see only its own input.
            byte ret = mClient.GetKouki(ref kOKI_RECORD);

            kouki.Start.Gengou = kOKI_RECORD.Start.Gengou;
            kouki.Start.Year = kOKI_RECORD.Start.Year;
            kouki.Start.Month = kOKI_RECORD.Start.Month;
            kouki.Start.Day = kOKI_RECORD.Start.Day;

            kouki.End.Gengou = kOKI_RECORD.End.Gengou;
            kouki.End.Year = kOKI_RECORD.End.Year;
            kouki.End.Month = kOKI_RECORD.End.Month;
            kouki.End.Day = kOKI_RECORD.End.Day;

            // The byte status from the service is returned as is, after the copy-back has run
            // regardless of its value.
            return ret;
        }

        /// <summary>
        /// 和暦を西暦に変換する
        /// </summary>
        /// <param name="wareki">和暦構造体</param>
        /// <param name="seireki">西暦構造体</param>
        ///<returns>処理結果</returns>
        public byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki)

        {
            // wareki is passed by value, so it is only copied out; seireki is ref, so it is copied
            // both ways around the call.
            Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD setWareki = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD();
            setWareki.Gengou = wareki.Gengou;
            setWareki.Year = wareki.Year;
            setWareki.Month = wareki.Month;
            setWareki.Day = wareki.Day;

            Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD sEIREKI_RECORD = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD();
            sEIREKI_RECORD.Year = seireki.Year;
            sEIREKI_RECORD.Month = seireki.Month;
            sEIREKI_RECORD.Day = seireki.Day;


            byte ret = mClient.WarekiToSeireki(setWareki, ref sEIREKI_RECORD);

            // Only Year, Month and Day exist on the Seireki record, so these three fields are all
            // that returns to the caller.
            seireki.Year = sEIREKI_RECORD.Year;
            seireki.Month = sEIREKI_RECORD.Month;
            seireki.Day = sEIREKI_RECORD.Day;

            return ret;
        }
        /// <summary>
        /// 西暦を和暦に変換する
        /// </summary>
        /// <param name="seireki">西暦構造体</param>
        /// <param name="wareki">和暦構造体</param>
        ///<returns>処理結果</returns>
        public byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki)
        {
            // Mirror image of WarekiToSeireki: seireki goes one way only, while wareki makes a
            // round trip that includes Gengou.
            Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD setSeireki = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD();
            setSeireki.Year = seireki.Year;
            setSeireki.Month = seireki.Month;
            setSeireki.Day = seireki.Day;

            Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD wAREKI_RECORD = new Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD();
            wAREKI_RECORD.Gengou = wareki.Gengou;
            wAREKI_RECORD.Year = wareki.Year;
            wAREKI_RECORD.Month = wareki.Month;
            wAREKI_RECORD.Day = wareki.Day;


            byte ret = mClient.SeirekiToWareki(setSeireki, ref wAREKI_RECORD);

            wareki.Gengou = wAREKI_RECORD.Gengou;
            wareki.Year = wAREKI_RECORD.Year;
            wareki.Month = wAREKI_RECORD.Month;
            wareki.Day = wAREKI_RECORD.Day;

            return ret;
        }
    }
    /// <summary>
    /// Proxies a single operation to the Ks3DIllust pipe endpoint.
    /// </summary>
    public class Ks3DIllustWrapper : IKs3DIllustWrapper
    {
        global::Ks3DIllust.Ks3DIllustClient mClient;

        public Ks3DIllustWrapper()
        {
            // Same connection loop as the other wrappers, against the Ks3DIllust endpoint.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/Ks3DIllust");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new global::Ks3DIllust.Ks3DIllustClient(binding, address);
                    this.mClient.Open();
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }

        }

        public int Ks3DIllustExecute(int mode, System.Text.StringBuilder outputDirectory)
        {
            // The StringBuilder crosses the pipe as a serialized value, not as a buffer shared
            // between the processes.
            return mClient.Ks3DIllustExecute(mode, outputDirectory);
        }


    }
}
namespace ServiceClients
{
    /// <summary>
    /// NetNamedPipeを使った通信で.Net4.0で作成されたプラグインを呼び出すためのラッパークラス
    /// </summary>
    class KsCvUtilsWrapper : IHaspKeyCheck
    {
        private const int READ_MODE_EASY = 0x01;
        private const int READ_MODE_HARD = 0x02;

        /// <summary>
        /// Opened once by the constructor and used by every method below without reconnection.
        /// </summary>
        global::HaspProtect.HaspClient mClient;
        /// <summary>
        /// Zero as hWndInsertAfter is the Win32 HWND_TOP value, which places a window at the top of
        /// the Z order.
        /// </summary>
        private readonly IntPtr HWND_TOP = new IntPtr(0);

        public KsCvUtilsWrapper()
        {
            // Same connection loop as the other wrappers, against the KsCvUtils endpoint.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KsCvUtils");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new global::HaspProtect.HaspClient(binding, address);
                    this.mClient.Open();
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {//ここはしゃーない
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }

        }

        public void Load()
        {
            // Load and KeyCheck forward unchanged; any state they set lives in the service
            // process, not in this wrapper.
            mClient.Load();
        }

        public int KeyCheck()
        {
            return mClient.KeyCheck();
        }

        public int CheckProtect(string prgID, string caption1, string caption2, int codeHigh)
        {
            // Before the check, the service is asked for its current window handle. When it
            // reports one, SetWindowPos with NOSIZE and NOMOVE raises that window to the top of
            // the Z order without moving or resizing it, so the zero coordinates are ignored.
            IntPtr l_hWnd = IntPtr.Zero;
            l_hWnd = mClient.GetCurrentWindowHwnd();
            if (l_hWnd != IntPtr.Zero)
            {
                Valsano.Win32.User32DLL.SetWindowPos(l_hWnd, HWND_TOP, 0, 0, 0, 0,
                Valsano.Win32.User32DLL.SWP.NOSIZE | Valsano.Win32.User32DLL.SWP.NOMOVE);
            }
            // The check runs even when no handle came back; only the Z-order step is skipped.
            return mClient.CheckProtect(prgID, caption1, caption2, codeHigh);
        }

        public int HASPUseAppName(int useFlg, string appNeme)
        {
            // Both arguments are forwarded unchanged and the service's int is returned.
            return mClient.HASPUseAppName(useFlg, appNeme);
        }

        public int SetSystemPath(string systemPath)
        {
            return mClient.SetSystemPath(systemPath);
        }

        public bool InputtedKeycode(string section, string seed)
        {
            // Forwards both strings and returns the service's bool.
            return mClient.InputtedKeycode(section, seed);
        }

        public void RestoreHASPUseAppName()
        {
            this.mClient.RestoreHASPUseAppName();
        }
	}
	/// <summary>
	/// NetNamedPipeを使った通信で.Net4.0で作成されたプラグインを呼び出すためのラッパークラス
	/// </summary>
	class KsExplorerWrapper : IKsExplorerExecutor
	{
		/// <summary>
		/// Opened once by the constructor; both methods forward to it.
		/// </summary>
		global::KsExplorer.KsExplorerClient mClient;

		public KsExplorerWrapper()
		{
			// Same connection loop as the other wrappers, against the KsExplorer endpoint.
			int loop = 0;
			bool opened = false;
			while (loop < 50)
			{
				try
				{
					System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KsExplorer");
					System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

					binding.ReceiveTimeout = System.TimeSpan.MaxValue;
					binding.SendTimeout = System.TimeSpan.MaxValue;
					binding.MaxBufferSize = Int32.MaxValue;
					binding.MaxBufferPoolSize = Int32.MaxValue;
					binding.MaxReceivedMessageSize = Int32.MaxValue;

					this.mClient = new global::KsExplorer.KsExplorerClient(binding, address);
					this.mClient.Open();
					if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
					{
						opened = true;
						break;
					}
				}
				catch
				{
				}
				loop++;
				System.Threading.Thread.Sleep(100);
			}
			if (!opened)
			{
				//エラー処理
				throw new System.TimeoutException();
			}

		}

		/// <summary>
		/// pOutFileName is ref, so the proxy may hand back a different StringBuilder object;
		/// callers should read the result from their variable after the call, not from a reference
		/// taken earlier.
		/// </summary>
		public int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
		{
			return mClient.KsExplorerExecute(appViewMode, extensionViewMode, pTitle, ref pOutFileName);
		}
		public int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
		{
			// Same parameters and ref handling as KsExplorerExecute, routed to the service's Multi
			// operation.
			return mClient.KsExplorerExecuteMulti(appViewMode, extensionViewMode, pTitle, ref pOutFileName);
		}
	}

	/// <summary>
	/// NetNamedPipeを使った通信で.Net4.0で作成されたプラグインを呼び出すためのラッパークラス
	/// </summary>
	class KsFileUtilsWrapper : IFileCipher
    {
        /// <summary>
        /// Opened once by the constructor; both methods forward to it.
        /// </summary>
        global::FileCrypt.FileCryptClient mClient;

        public KsFileUtilsWrapper()
        {
            // Same connection loop as the other wrappers, against the KsFileUtils endpoint.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KsFileUtils");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new global::FileCrypt.FileCryptClient(binding, address);
                    this.mClient.Open();
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }

        }

        public bool EncodeFile(string orgFileName, string encFileName)
        {
            // Only the two paths travel over the pipe, not file contents, so both paths must be
            // valid for the service process that handles them; the bool comes back unchanged.
            return mClient.EncodeFile(orgFileName, encFileName);
        }

        public bool DecodeFile(string encFileName, string decFileName)
        {
            // Same path rule as EncodeFile, with the arguments in the order encoded source, then
            // decoded target.
            return mClient.DecodeFile(encFileName, decFileName);
        }
    }
}
namespace Valsano.DekiSpart.x86
{
    public class KsUtilsOfficeExcelWrapper : IKsUtilsOfficeExcelWrapper
    {
        /// <summary>
        /// Opened once by the constructor; all cache calls below go through it.
        /// </summary>
        Valsano.DekiSpart.KsUtilsOfficeExcelReference.KsUtilsOfficeExcelServiceClient mClient;

        public KsUtilsOfficeExcelWrapper()
        {
            // Same connection loop as the other wrappers, against the KsUtilsOfficeExcel endpoint.
            int loop = 0;
            bool opened = false;
            while (loop < 50)
            {
                try
                {
                    System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KsUtilsOfficeExcel");
                    System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();

                    binding.ReceiveTimeout = System.TimeSpan.MaxValue;
                    binding.SendTimeout = System.TimeSpan.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = Int32.MaxValue;
                    binding.MaxReceivedMessageSize = Int32.MaxValue;

                    this.mClient = new Valsano.DekiSpart.KsUtilsOfficeExcelReference.KsUtilsOfficeExcelServiceClient(binding, address);
                    this.mClient.Open();
                    if (this.mClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        opened = true;
                        break;
                    }
                }
                catch
                {
                }
                loop++;
                System.Threading.Thread.Sleep(100);
            }
            if (!opened)
            {
                //エラー処理
                throw new System.TimeoutException();
            }

        }

        public bool CreateCatcheManager(string directoryname)
        {
            // The wrapper keeps no cache state of its own; the cache manager created here lives on
            // the service side, and the bool result comes straight from there.
            return mClient.CreateCatcheManager(directoryname);
        }

        public void DisposeCatcheManager()
        {
            // Forwarded unchanged; nothing on this side is released.
            mClient.DisposeCatcheManager();
        }

        public void SaveCatche()
        {
            mClient.SaveCatche();
        }

        public void RemoveCache(string filename)
        {
            // The file name is sent as given and nothing is returned, so success or failure is not
            // visible here.
            mClient.RemoveCache(filename);
        }

        public string GetPreviewFileName(string filename)
        {
            // Returns the service's string unchanged; this wrapper does not check whether that
            // file exists.
            return mClient.GetPreviewFileName(filename);
        }

    }
}
