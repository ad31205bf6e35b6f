/*
 * Manages the connect add-in that runs alongside Excel. It chooses the ProgID for the installed
 * Excel version, turns the add-in's LoadBehavior on or off through ExcelAddInManager, and records
 * the add-in's running state as a string value in the user's registry.
 * ExecuteNewApplicationWaitFor wraps ExcelUtils.ExecuteNewApplicationWaitFor. For a waited,
 * editable launch it enables the add-in, hooks static handlers into the launch events, and
 * restores the setting afterwards unless AlwaysUsedAddIn is on. Before Excel is shown, the state
 * marker is polled; on failure, Excel's disabled-items and security settings are checked to
 * classify the cause, and the result goes to the OnLoadAddIn callback. All fields are static, so
 * every launch in the process shares the callbacks and the wait animation.
 */
using System;
using Valsano.Utils;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// ケンテム用アドインマネージャー
    /// </summary>
    public class LormedorExcelAddInManager
    {
        public delegate void OnExcelExecuteDelegate();
        public delegate void OnLoadAddInDelegate(AddInLoadState state, IWaitAnimation waitani);

        #region private定数
        private const string KENTEMADON_PROGID_2003 = "LormedorExcelAddIn2003.Connect";
        private const string KENTEMADON_PROGID_2007 = "LormedorExcelAddIn2007";
        private const string KENTEMADON_CLSID_2003 = "{5894580E-61C3-4F78-A77C-666943D08B8C}";
        private const string KENTEMADON_CLSID_2007 = "{BE0A2B8D-69B8-4EF8-91DC-82A6ECF72C07}";
        #endregion

        #region 公開定数
        /// <summary>
        /// Result passed to OnLoadAddIn: Loaded when the marker was seen, CannotUseItem when the
        /// add-in is in Excel's disabled list, BlockSecuritySetting when add-in security blocks it,
        /// and LoadingError otherwise.
        /// </summary>
        public enum AddInLoadState
        {
            Loaded,
            CannotUseItem,
            BlockSecuritySetting,
            LoadingError
        }
        #endregion
        #region 常に起動フラグ

        /// <summary>
        /// Stored under HKCU\SoftWare\Lormedor\ExcelAddIns together with the load state marker.
        /// </summary>
        private static string ALWAYS_USED_ADDIN = "AlwaysUsedAddIn";

        private static string REG_ROOT_PATH = "ExcelAddIns";

        /// <summary>
        /// レジストリエントリ
        /// </summary>
        private static ExtRegistry RootReg()
        {
            return new ExtRegistry(Registry.CurrentUser, @"SoftWare\Lormedor", REG_ROOT_PATH, false);
        }

        /// <summary>
        /// 常に起動
        /// </summary>
        public static bool AlwaysUsedAddIn
        {
            get
            {
                ExtRegistry reg = RootReg();
                // Defaults to false when the value has never been written.
                return reg.ReadBoolean(ALWAYS_USED_ADDIN, false);
            }
            set
            {
                ExtRegistry reg = RootReg();
                // The choice is saved first and then applied at once by switching the add-in's
                // LoadBehavior to Always or Disconnect.
                reg.WriteBoolean(ALWAYS_USED_ADDIN, value);
                if (value == true) {
                    BootConnectAddIn();
                }
                else {
                    DisConnectAddIn();
                }
            }
        }
        /// <summary>
        /// 常に起動メッセージ
        /// </summary>
        public static string AlwaysShowAddInMessage
        {
            get
            {
                return "「マスター登録」コマンドがExcelで常に使用できます。\n\n※この場合、Excelの起動が常に遅くなります。\n\nよろしいですか？";
            }
        }
        #endregion

        #region コネクト

        private static string GetConnectProgId()
        {
            //Officeバージョン取得
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            // Excel 2000 through 2003 use the 2003 ProgID and 2007 through 2016 the other one; any
            // other version throws FileNotFoundException, which also propagates out of
            // BootConnectAddIn and DisConnectAddIn.
            switch (ver) {
                case OfficeVersion.VER.VER_2000:
                case OfficeVersion.VER.VER_XP:
                case OfficeVersion.VER.VER_2003:
                    return KENTEMADON_PROGID_2003;

                case OfficeVersion.VER.VER_2007:
                case OfficeVersion.VER.VER_2010_x86:
                case OfficeVersion.VER.VER_2010_x64:
                case OfficeVersion.VER.VER_2013_x86:
                case OfficeVersion.VER.VER_2013_x64:
                case OfficeVersion.VER.VER_2016_x86:
                case OfficeVersion.VER.VER_2016_x64:
                    return KENTEMADON_PROGID_2007;
                default:
                    throw new FileNotFoundException("対応しているExcelのバージョンが見つかりません。");
            }
        }
        /// <summary>
        /// コネクト起動
        /// </summary>
        public static void BootConnectAddIn()
        {
            ExcelAddInManager.SetLoadBehavior(GetConnectProgId(), LoadBehaviors.Always);
        }
        /// <summary>
        /// コネクト解除
        /// </summary>
        public static void DisConnectAddIn()
        {
            ExcelAddInManager.SetLoadBehavior(GetConnectProgId(), LoadBehaviors.Disconnect);
        }
        #endregion
        #region Excel実行

        /// <summary>
        /// Excelを新規に起動する
        /// </summary>
        public static void ExecuteNewApplicationWaitFor(string fileName, bool waitFor, IWaitAnimation waitani, bool readOnly, bool showUpdateLinks, string mutexKey)
        {
            // Overload without custom events; the other overload then creates a fresh
            // ExcelExecuteEvents.
            ExecuteNewApplicationWaitFor(fileName, waitFor, waitani, readOnly, showUpdateLinks, mutexKey, null);
        }
        /// <summary>
        /// Excelを新規に起動する
        /// </summary>
        public static void ExecuteNewApplicationWaitFor(string fileName, bool waitFor, IWaitAnimation waitani, bool readOnly, bool showUpdateLinks, string mutexKey, ExcelUtils.ExcelExecuteEvents excelEvents)
        {
            ExcelUtils.ExcelExecuteEvents events = excelEvents;
            if (events == null) {
                events = new ExcelUtils.ExcelExecuteEvents();
            }
            // Clears the loaded marker before launch so that a marker left from an earlier run is
            // not taken as this run's load.
            EndLormedorAddIn();
            // Only a waited, editable launch enables the add-in and attaches the handlers;
            // read-only or non-waiting launches run Excel with the add-in's current setting and no
            // callbacks.
            if (waitFor == true && readOnly == false) {
                BootConnectAddIn();
                // These static handlers forward to the delegates assigned through the public
                // properties below, each only when that delegate is non-null.
                events.BeforeExcelExecuteCallBack += OnExcelExecuteBefore;
                events.BeforExcelShowCallBack += OnLormedorConnectAddInBegin;
                events.AfterExcelShowCallBack += OnExcelShowAfter;
                events.ExcelExecutedCallBack += OnLormedorConnectAddInEnd;
                // Kept in a static field so the before-show handler can pass it to OnLoadAddIn.
                _waitani = waitani;
            }
            try {
                ExcelUtils.ExecuteNewApplicationWaitFor(fileName, waitFor, waitani, readOnly, showUpdateLinks, mutexKey, events);
            }
            finally {
                // Runs even when the launch throws; it undoes BootConnectAddIn unless the user
                // chose to always load the add-in, and clears the marker again for the next run.
                if (waitFor == true && readOnly == false && AlwaysUsedAddIn == false) {
                    DisConnectAddIn();
                }
                _waitani = null;
                EndLormedorAddIn();
            }
        }
        #endregion
        #region 外部イベント

        /// <summary>
        /// Each property stores a single delegate in its backing field; assigning a new one
        /// replaces the previous one.
        /// </summary>
        public static OnExcelExecuteDelegate OnBeforeExcelExecute
        {
            get
            {
                return _OnBeforeExcelExecute;
            }
            set
            {
                _OnBeforeExcelExecute = value;
            }
        }

        /// <summary>
        /// Backed by _OnAfterAddInLoaded and called once per waited, editable launch with the
        /// classified load state.
        /// </summary>
        public static OnLoadAddInDelegate OnLoadAddIn
        {
            get
            {
                return _OnAfterAddInLoaded;
            }
            set
            {
                _OnAfterAddInLoaded = value;
            }
        }

        public static OnExcelExecuteDelegate OnExcelExecuted
        {
            get
            {
                return _OnExcelExecuted;
            }
            set
            {
                _OnExcelExecuted = value;
            }
        }

        public static OnExcelExecuteDelegate OnAfterExcelShow
        {
            get
            {
                return _OnAfterExcelShow;
            }
            set
            {
                _OnAfterExcelShow = value;
            }
        }

        #region プライベート

        /// <summary>
        /// These fields are shared process-wide by every call of ExecuteNewApplicationWaitFor.
        /// </summary>
        private static OnExcelExecuteDelegate _OnBeforeExcelExecute = null;
        private static OnLoadAddInDelegate _OnAfterAddInLoaded = null;
        private static OnExcelExecuteDelegate _OnExcelExecuted = null;
        private static OnExcelExecuteDelegate _OnAfterExcelShow = null;
        private static IWaitAnimation _waitani = null;

        #endregion

        #endregion
        #region コネクトアドインから呼ばれる処理

        /// <summary>
        /// Kentemのコネクトが実行される前
        /// </summary>
        private static void OnLormedorConnectAddInBegin(object lParam)
        {
            // Nothing is polled or logged unless a load callback is assigned.
            if (_OnAfterAddInLoaded != null) {

                // addin issue パターンがあるので調べる
                LormedorExcelAddInManager.AddInLoadState retstate = LormedorExcelAddInManager.AddInLoadState.LoadingError;
                int iRetry = 0;
                string strTime = "";
                // Polls the marker up to seven times (iRetry 0 to 6), pausing 500 ms after each
                // miss, so seven misses take about 3.5 seconds before the loop gives up.
                for (iRetry = 0; iRetry <= 6; iRetry++) {
                    if (IsAddInLoaded() == true) {
                        // loaded
                        strTime += "addinLoaded_LoadOK_" + iRetry + "   " + System.DateTime.Now.ToString("HH:mm:ss.fff") + "\r\n";
                        retstate = LormedorExcelAddInManager.AddInLoadState.Loaded;
                        break;
                    }
                    else {
                        // notloaded...wait 
                        strTime += "addinLoaded_LoadNG_" + iRetry + "   " + System.DateTime.Now.ToString("HH:mm:ss.fff") + "\r\n";
                        System.Threading.Thread.Sleep(500);
                    }
                }
                // If the marker never appeared, Excel's own settings are checked to find the cause
                // before one final poll.
                if (retstate != AddInLoadState.Loaded) {
                    //あらためてノンブロックかをチェック
                    string appName = "";
                    OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
                    // Versions outside these cases, including Excel 2000, leave appName empty and
                    // skip the disabled-items check.
                    switch (ver) {
                        case OfficeVersion.VER.VER_XP:
                        case OfficeVersion.VER.VER_2003:
                            appName = "Lormedor　Excel2003　アドイン";
                            break;
                        case OfficeVersion.VER.VER_2007:
                        case OfficeVersion.VER.VER_2010_x86:
                        case OfficeVersion.VER.VER_2010_x64:
                        case OfficeVersion.VER.VER_2013_x86:
                        case OfficeVersion.VER.VER_2013_x64:
                        case OfficeVersion.VER.VER_2016_x86:
                        case OfficeVersion.VER.VER_2016_x64:
                            appName = "LormedorExcelAddIn2007";
                            break;
                    }
                    // IsUnAvailableAddInChecked returns false when a disabled entry mentions
                    // appName; that is reported as CannotUseItem and takes precedence over the
                    // security check.
                    if (appName != "" && ExcelAddInManager.IsUnAvailableAddInChecked(appName) == false) {
                        retstate = LormedorExcelAddInManager.AddInLoadState.CannotUseItem;
                    }
                    else if (ExcelAddInManager.IsBlockSecurityAddInChecked() == true) {
                        retstate = LormedorExcelAddInManager.AddInLoadState.BlockSecuritySetting;
                    }
                    else {
                        // One last check after the registry inspection catches an add-in that
                        // finished loading in the meantime.
                        if (IsAddInLoaded()) {
                            retstate = LormedorExcelAddInManager.AddInLoadState.Loaded;
                            strTime += "addinLoaded_LoadOK_re   " + System.DateTime.Now.ToString("HH:mm:ss.fff") + "\r\n";
                        }
                        else {
                            retstate = LormedorExcelAddInManager.AddInLoadState.LoadingError;
                            strTime += "addinLoaded_LoadNG_re   " + System.DateTime.Now.ToString("HH:mm:ss.fff") + "\r\n";
                        }
                        strTime += "ExcelVersion : " + ver.ToString();
                    }
                }
                // The log file is overwritten on each launch that has a load callback.
                WriteAddInTest("addinLoaded.dat", strTime);
                _OnAfterAddInLoaded(retstate, _waitani);
            }
        }
        /// <summary>
        /// Excel実行前
        /// </summary>
        private static void OnExcelExecuteBefore(IExcelApplication application)
        {
            if (_OnBeforeExcelExecute != null) {
                _OnBeforeExcelExecute();
            }
        }
        /// <summary>
        /// Excel表示直前
        /// </summary>
        private static void OnExcelShowAfter(IExcelApplication application)
        {
            if (_OnAfterExcelShow != null) {
                _OnAfterExcelShow();
            }
        }
        /// <summary>
        /// Excel実行後
        /// </summary>
        private static void OnLormedorConnectAddInEnd(IExcelApplication application)
        {
            if (_OnExcelExecuted != null) {
                _OnExcelExecuted();
            }
        }
        #endregion

        /// <summary>
        /// アドインがロードされているか
        /// </summary>
        public static bool IsAddInLoaded()
        {
            ExtRegistry reg = RootReg();
            // Only the exact string written by StartLormedorAddIn counts as loaded.
            return reg.ReadString("AddInLoadState", "") == "loaded";
        }
        /// <summary>
        /// ケンテムアドイン起動記録
        /// </summary>
        public static void StartLormedorAddIn()
        {
            ExtRegistry reg = RootReg();
            // Writes the exact "loaded" marker that IsAddInLoaded and the polling loop wait for,
            // and rewrites startAddin.dat as a trace.
            reg.WriteString("AddInLoadState", "loaded");
            WriteAddInTest("startAddin.dat", "");
        }
        /// <summary>
        /// ケンテムアドイン終了記録
        /// </summary>
        public static void EndLormedorAddIn()
        {
            ExtRegistry reg = RootReg();
            // Resets the marker by writing an empty string rather than deleting the value; either
            // way IsAddInLoaded reports false.
            reg.WriteString("AddInLoadState", "");
        }
        /// <summary>
        /// アドインテストデータ書込み
        /// </summary>
        private static void WriteAddInTest(string fname, string vstr)
        {
            try {
                DateTime dt = DateTime.Now;
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                path = path.Replace(@"file:\", "") + @"\work\" + fname;
                // Creates the work folder if needed; any failure in this method is swallowed, so
                // logging never interrupts the caller.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                string strMsg = "<Time>" + dt.ToString("HH:mm:ss.fff") + "  <User>" + System.Environment.UserName + "\r\n" + vstr;
                // Overwrites the file with a time-and-user header followed by the given text.
                System.IO.File.WriteAllText(path, strMsg, System.Text.Encoding.UTF8);
            }
            catch {
            }
        }


        /// <summary>
        /// アドイン情報を作成する
        /// </summary>
        public static void CreateAddInEntry()
        {
            string clsId = "";
            string progId = "";
            #region アドイン情報設定
            OfficeVersion.VER ver = OfficeVersion.GetApplicationVersion(OfficeVersion.APP.APP_EXCEL);
            // Only the 2003-era branch sets a CLSID; for 2007 and later clsId stays empty, and
            // CreateRegistryEntry does not read it in either case.
            switch (ver) {
                case OfficeVersion.VER.VER_2000:
                case OfficeVersion.VER.VER_XP:
                case OfficeVersion.VER.VER_2003:
                    clsId = KENTEMADON_CLSID_2003;
                    progId = KENTEMADON_PROGID_2003;
                    break;
                case OfficeVersion.VER.VER_2007:
                case OfficeVersion.VER.VER_2010_x86:
                case OfficeVersion.VER.VER_2010_x64:
                case OfficeVersion.VER.VER_2013_x86:
                case OfficeVersion.VER.VER_2013_x64:
                case OfficeVersion.VER.VER_2016_x86:
                case OfficeVersion.VER.VER_2016_x64:
                    progId = KENTEMADON_PROGID_2007;
                    break;
                default:
                    throw new NotExistCompliantExcelException("Excelがインストールされていない\nまたは、お使いのExcelのバージョンではご使用になれません。");
            }

            #endregion

            // On Excel 2010 and later this copies the template entries and can throw
            // RegistryNotFoundException; earlier versions leave the registry unchanged.
            ExcelAddInManager.CreateRegistryEntry(progId, clsId);

            // Reapplies the stored AlwaysUsedAddIn choice to LoadBehavior, so the value reflects
            // that choice even if the copy just wrote one.
            if (AlwaysUsedAddIn == true) {
                BootConnectAddIn();
            }
            else {
                DisConnectAddIn();
            }
        }
    }
    /// <summary>
    /// Excelが見つからない場合のエラー
    /// </summary>
    public class NotExistCompliantExcelException : System.Exception
    {
        public NotExistCompliantExcelException(string message) : base(message)
        {
        }
    }
}
