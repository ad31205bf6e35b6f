/*
 * Downloads and runs installers for items in InstallManager.AppList, reporting progress through an
 * IInstallProgress. The singleton holds shared state: the current progress target _ip, which each
 * public download or install entry point replaces (a UI-less SimpleProgress when none is given),
 * per-soft-code install folders, the failed list and the current installer log path. Downloads
 * first refresh update info through UpdateInfoManager.Download, then fetch each checked sub-item
 * into WorkDirectory unless it is already there. Installs run each checked sub-item's file with
 * parameters built from CustomInstallInfo templates, and map the exit code and reboot markers to
 * an InstallState. GetInstallFolder returns an empty string until SetInstallFolder has stored a
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Valsano.Install.Core;
using Valsano.Install.Utils.Properties;
using Valsano.Install.Dss.DLLImport;
using Valsano.Install.Model;
using Valsano.Install.Utils;
using Valsano.Install.Utils.Common;
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Common.Library;
using LorbeTra.Command;
using KsInstallEnvironment = LorbeTra.Common.Library.DllStatic;
using IniFileUtil = LorbeTra.Common.IniFIle;

namespace Valsano.Install.Utils
{
    //アプリケーションのインストール処理を担当
    public class InstallProcess
    {
        /// <summary>
        /// {0} is the software name, {1} a connector added only when a name is given, and {2} the
        /// numeric DownloadState; with no name and ERR_DOWNLOAD_FAILED the message ends in "(3)".
        /// </summary>
        private static readonly string FAILED_MSG = "{0}{1}ダウンロードに失敗しました。 ({2})";

        //ログ保存先のパスを書いているキー（ログ保存先のパス部分）
        private static readonly string KEY_LOG_PATH = "%LogFileName%";

        //インストーラに渡す[保存先]を書いているキー（保存先のパス部分）
        private static readonly string KEY_INSTALL_FOLDER_PATH = "%InstallFolder%";

        /// <summary>
        /// Each item in an install batch gets 100 progress units, so 3 items set the bar maximum to
        /// 300 and the second item spans 100 to 200.
        /// </summary>
        private static readonly int INSTALL_PROCESS_STEP_SIZE = 100;

        /// <summary>
        /// Milliseconds between ticks for both the wait-dialog timer and the install count-up
        /// timer; the count-up timer multiplies it by the item's sub-item count.
        /// </summary>
        private static readonly int TIMER_INTERVAL = 200;

        /// <summary>
        /// Progress target of the running operation, read by Progress, ClearProgressInfo,
        /// downloadCallback and CountUp; starting a new operation replaces it.
        /// </summary>
        private IInstallProgress _ip;

        /// <summary>
        /// Upper bound for CountUp within the current item, equal to the item's 1-based position
        /// times 100.
        /// </summary>
        private int _progressMaxForAStep;

        //アプリケーションを保存するフォルダパス
        private Dictionary<string, string> _appSaveFoloders = new Dictionary<string, string>();

        //インストール失敗リストファイル
        private List<string> _installFailedList = new List<string>();

        //ログ保存先のパス
        private string _strKeyLogFilePath;

        /// <summary>
        /// The constructor is private, so this instance is the only one and all callers share its
        /// state.
        /// </summary>
        public static InstallProcess Instance { get; } = new InstallProcess();

        /// <summary>
        /// True only while Install(string, string) is running an installer process.
        /// </summary>
        public bool IsInstalling { get; private set; } = false;

        public string LastInstallFile { get; private set; }

        public bool IsKsFolderShared
        {
            get { return _folderShared.IsFolderShared; }
            set { _folderShared.IsFolderShared = value; }
        }

        public IEnumerable<string> InstallFailedList
        {
            get { return _installFailedList; }
        }

        private FolderShared _folderShared;

        //コンストラクタ
        private InstallProcess()
        {
            _folderShared = new FolderShared(Application.StartupPath);
        }

        public DownloadState DownloadResult { get; private set; } = DownloadState.ERR_SUCCESS;

        /// <summary>
        /// Formats FAILED_MSG with the current DownloadResult, so it reflects the most recent
        /// download attempt.
        /// </summary>
        public string GetDownloadErrorMessage(string softName = "")
        {
            return string.Format(FAILED_MSG, softName, string.IsNullOrEmpty(softName) ? "" : "の", (int)DownloadResult);
        }

        /// <summary>
        /// 指定されたアプリケーションのインストーラをダウンロードします。
        /// </summary>
        /// <returns>処理成功：true</returns>
        public bool DownloadFile(string softCode, IInstallProgress installProgress = null)
        {//softCode　AA1101
            // The caller's visibility is saved and restored at the end, so a hidden progress form
            // is shown only for the duration of this call.
            _ip = (installProgress != null) ? installProgress : new SimpleProgress();
            var visible = _ip.Visible;
            if (!visible)
            {
                _ip.Process = Resources.TXT_PROCESS_CONNECTING;
            }
            _ip.Cancel = false;
            _ip.Visible = true;
            Application.DoEvents();

            var ret = false;
            // Refreshes update info first; the item is looked up only on SUCCESS, and any unlisted
            // result leaves ret false and DownloadResult unchanged.
            switch (UpdateInfoManager.Download(true))
            {
                case UpdateInfoManager.DownloadState.SUCCESS:
                    // Only sub-item 0 of the item is downloaded here; an unknown softCode yields
                    // null and ends as ERR_ITEM_NULL.
                    ret = DownloadFile(((InstallList)InstallManager.AppList).GetItem(softCode), 0, installProgress);
                    break;
                case UpdateInfoManager.DownloadState.ERR_NO_INFO:
                    ret = false;
                    DownloadResult = DownloadState.ERR_NO_INFO;
                    break;
                case UpdateInfoManager.DownloadState.ERR_DOWNLOAD_FAILED:
                    ret = false;
                    DownloadResult = DownloadState.ERR_DOWNLOAD_INFO_FAILED;
                    break;
            }

            ClearProgressInfo();
            _ip.Visible = visible;
            return ret;
        }
        /// <summary>
        /// アプリケーション単体のインストーラをダウンロードします。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <returns>ダウンロード成功：true</returns>
        private bool DownloadFile(IInstallItem item, int index, IInstallProgress installProgress = null)
        {
            // Reset to success at the start; each failure path below overwrites it with its own
            // code.
            DownloadResult = DownloadState.ERR_SUCCESS;
            try
            {
                if (item == null)
                {
                    DownloadResult = DownloadState.ERR_ITEM_NULL;
                    return false;
                }

                var subItem = item[index];
                if (subItem == null)
                {
                    DownloadResult = DownloadState.ERR_SUBITEM_NULL;
                    return false;
                }

                // A file already present in WorkDirectory counts as success with no progress
                // change.
                if (subItem.DownloadedAzure(UpdateInfoManager.WorkDirectory)) return true;

                _ip.Process = Resources.TXT_PROCESS_DOWNLOADING;
                _ip.Content = item.Name;
                // The sub-item name is shown in brackets only for a non-zero index that has a
                // name.
                _ip.Comment = !(index == 0 || string.IsNullOrEmpty(subItem.Name)) ? "（" + subItem.Name + "）" : "";
                Application.DoEvents();

                // The end point of this sub-item's share of the bar; ProgressMax is set only when
                // still 0, so a batch total set earlier by Download is kept.
                var max = _ip.ProgressValue + subItem.Size;
                if (_ip.ProgressMax == 0)
                    _ip.ProgressMax = max;

                String userid = UserSetting.UserID;
                String supportID = UserSetting.SupportID;
                // In free-install, top-menu or GENE mode, the credentials from GetGENE replace the
                // user's own.
                if (InstallManager.IsFreeInstall || InstallManager.IsTopMenyItem || InstallManager.IsUsedGENE)
                {
                    AuthAndGetBuyApps.GetGENE(out userid, out supportID);
                }
                // downloadCallback receives byte increments and returns false to stop the transfer
                // when the user cancels.
                if (!subItem.DownloadAzure(
                     new LorbeTra.Common.Utils.DownloadCallbackDelegate(downloadCallback),
                     userid, supportID,
                    UpdateInfoManager.WorkDirectory))
                {
                    DownloadResult = DownloadState.ERR_DOWNLOAD_FAILED;
                    return false;
                }

                // A cancel after a successful transfer returns false while DownloadResult stays
                // ERR_SUCCESS.
                if (_ip.Cancel) return false;

                // Moves the bar to this sub-item's end point, whatever increments the callback
                // reported.
                Progress(max, 0);

            }
            finally
            {
                // Runs on every exit path, including early returns, to clear the taskbar progress
                // of the owner window.
                if (_ip.Owner != null) TaskbarProgress.SetState(_ip.Owner.Handle, TaskbarProgress.TaskbarStates.NoProgress);
            }

            return true;
        }

        /// <summary>
        /// インストール処理を行います。
        /// </summary>
        /// <param name="softCode"></param>
        /// <returns></returns>
        public InstallState Install(string softCode)
        {
            return Install(((InstallList)InstallManager.AppList).GetItem(softCode), 0);
        }

        /// <summary>
        /// インストール処理を行います。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <returns>インストール成功：true</returns>
        private InstallState Install(IInstallItem item, int index)
        {
            if (item == null) return InstallState.Error;
            var installParams = GetInstallParams(item, index);
            // The installer path is WorkDirectory plus the sub-item's file name; if that file is
            // missing, the string overload returns Error.
            return Install(UpdateInfoManager.WorkDirectory + item[index].FileName, installParams);
        }

        /// <summary>
        /// インストール処理を行います。
        /// </summary>
        /// <param name="item"></param>
        /// <returns>インストール成功：true</returns>
        public InstallState Install(IInstallItem item)
        {
            return Install(item, 0);
        }

        /// <summary>
        /// インストール処理を行います。
        /// </summary>
        /// <param name="installFile"></param>
        /// <returns>インストール成功：true</returns>
        public InstallState RestartInstall(string installFile)
        {
            // Null args means a .msi gets a plain /i install and any other file runs with no
            // arguments.
            return Install(installFile, null);
        }

        /// <summary>
        /// 選択されている全アプリケーションをダウンロードします。
        /// </summary>
        /// <param name="installProgress"></param>
        /// <returns>ダウンロード成功：true</returns>
        public bool DownloadCheckedApps(IInstallProgress installProgress = null)
        {
            return Download(((InstallList)InstallManager.AppList).Items.Where(a => a.Check), installProgress);
        }

        /// <summary>
        /// アプリケーションの単体をダウンロードします。
        /// </summary>
        /// <param name="installItems"></param>
        /// <param name="installProgress"></param>
        /// <returns>ダウンロード成功：true</returns>
        public bool DownloadEnv(IInstallItem installItems, IInstallProgress installProgress = null)
        {
            return Download(new[] { installItems }, installProgress);
        }

        /// <summary>
        /// 選択されている全アプリケーションをダウンロードします。
        /// </summary>
        /// <returns>ダウンロード成功：true</returns>
        private bool Download(IEnumerable<IInstallItem> items, IInstallProgress installProgress = null)
        {
            // Unlike the single-item DownloadFile, this always shows the progress form and hides
            // it once the downloads run.
            _ip = (installProgress != null) ? installProgress : new SimpleProgress();
            _ip.Process = Resources.TXT_PROCESS_CONNECTING;
            _ip.Visible = true;
            Application.DoEvents();

            // On any refresh failure the method returns false before any file is checked.
            if (UpdateInfoManager.Download(InstallManager.IsFreeInstall) != UpdateInfoManager.DownloadState.SUCCESS)
            {
                return false;
            }

            //--------------------------------------------------------------------------
            //▼これまでのダウンロード情報の再確認と総ダウンロードサイズの算出
            //※同じファイルであるなら複数ダウンロードを防ぐ

            long maxProgress = 0;
            // File names are compared in lower case, so two sub-items sharing one file are counted
            // once in maxProgress; listItems keeps only items that have at least one checked
            // sub-item still missing.
            var files = new List<string>();

            _ip.Content = "ダウンロード済のファイルを確認しています。";

            // The first pass measures items: the maximum is the item count and the value rises by
            // one per item.
            Progress(0, items.Count());
            Application.DoEvents();
            var listItems = new List<IInstallItem>();
            foreach (var item in items)
            {
                foreach (var subItem in item.Where(a => !a.DownloadedAzure(UpdateInfoManager.WorkDirectory)))
                {
                    if (subItem.Checked)
                    {
                        if (!files.Contains(subItem.FileName.ToLower()))
                        {
                            files.Add(subItem.FileName.ToLower());
                            maxProgress += subItem.Size;
                        }
                        if (!listItems.Contains(item))
                        {
                            listItems.Add(item);
                        }
                    }
                }
                _ip.ProgressValue++;
            }
            ClearProgressInfo();
            //all in local
            if (maxProgress == 0)
            {
                return true;
            }

            if (_ip.Cancel) return false;

            //▲
            //--------------------------------------------------------------------------

            Progress(0, maxProgress);
            _ip.Process = Resources.TXT_PROCESS_DOWNLOADING;
            Application.DoEvents();

            var result = true;
            foreach (var item in listItems)
            {
                if (!result)
                    break;//if one prog download failed, no need to download another
                // DownloadFile checks DownloadedAzure again, so a sub-item already in
                // WorkDirectory returns true without a transfer.
                foreach (var subItem in item.Where(a => !a.Downloaded))
                {
                    if (subItem.Checked)
                        if (!(result = DownloadFile(item, subItem.Index, _ip))) break;
                }
            }

            if (result) ClearProgressInfo();
            _ip.Visible = false;

            // A cancel makes the result false even when every transfer succeeded.
            return result && !_ip.Cancel;
        }

        /// <summary>
        /// 選択されているアプリケーションを順にインストールします。
        /// </summary>
        /// <returns>インストール成功：true</returns>
        public InstallState InstallCheckedApps(IInstallProgress installProgress = null)
        {
            // Enabled is set before the batch; the per-item loop overrides it for each sub-item
            // and restores it afterwards.
            CDMenuUtils.Enabled = true;
            return Install(((InstallList)InstallManager.AppList).Items.Where(a => a.Check), installProgress);
        }

        /// <summary>
        /// Installs one item with the progress form hidden while a timer calls OpenCloseDss every
        /// 200 ms to show or close wait dialogs; the finally block stops the timer and closes the
        /// dialogs even if the install throws.
        /// </summary>
        public InstallState InstallEnv(IInstallItem installItems, IInstallProgress installProgress = null)
        {
            Timer keyTimer = null;
            keyTimer = new Timer() { Interval = TIMER_INTERVAL };
            try
            {
                // Cleared so that the first dialog shows the preparing message, not the closing
                // one.
                closeDiaLogFlag = false;
                keyTimer.Tick += OpenCloseDss;
                keyTimer.Start();
                CDMenuUtils.Enabled = false;
                return Install(new[] { installItems }, installProgress, false);
            }
            finally
            {
                keyTimer.Stop();
                ProcessUtils.CloseWaitDialogs();
            }
        }

        /// <summary>
        /// 選択されているアプリケーションを順にインストールします。
        /// </summary>
        /// <returns>インストール成功：true</returns>
        private InstallState Install(IEnumerable<IInstallItem> items, IInstallProgress installProgress = null, bool bShowInProgress = true)
        {
            // The bar maximum is the item count times 100; for example, 4 items give 400.
            var progressMax = items.Count();
            _ip = (installProgress != null) ? installProgress : new SimpleProgress();
            _ip.Visible = bShowInProgress;
            Application.DoEvents();
            Progress(0, progressMax * INSTALL_PROCESS_STEP_SIZE);
            _ip.Process = Resources.TXT_PROCESS_INSTALLING;
            _ip.State = "";

            Timer timer = null; //timer for install
            // The count-up timer runs only when the progress form is visible.
            if (_ip.Visible)
            {
                timer = new Timer { Interval = TIMER_INTERVAL };
                timer.Tick += CountUp;
                timer.Start();
            }

            // The failed list covers only this batch.
            _installFailedList.Clear();
            CDMenuUtils.InitInstallInfo();
            // Exact, case-sensitive file names shared across all items, so an installer used by
            // several items runs once.
            var files = new List<string>();
            var result = InstallState.Default;
            var counter = 0;
            InstallSubItem subitem = null;

            foreach (var item in items)
            {
                // counter is post-incremented: the first item starts at 0 and the second at 100,
                // while State shows the 1-based position, such as "2 / 4".
                Progress(counter++ * INSTALL_PROCESS_STEP_SIZE, 0L);

                _ip.Content = item.Name;
                _ip.State = $"{counter} / {progressMax}";
                _progressMaxForAStep = counter * INSTALL_PROCESS_STEP_SIZE;
                // A slower tick for items with more sub-items: 3 sub-items give a tick every 600
                // ms.
                if (timer != null) timer.Interval = TIMER_INTERVAL * item.Count;


                CDMenuUtils.InitInstallSetting();
                // Saved so that the per-sub-item changes below do not leak into the next item.
                var currentCdmuEnabled = CDMenuUtils.Enabled;
                var installFolder = GetInstallFolder(item.SoftCode);
                foreach (var subItem in item)
                {
                    if (subItem.Checked == false) continue;

                    CDMenuUtils.Enabled = IsEnabledCdmu(item, subItem.Index);
                    subitem = subItem;
                    // subitem is updated before the duplicate check, so it records the last
                    // checked sub-item even when its file was already installed.
                    if (!files.Contains(subItem.FileName))
                    {
                        files.Add(subItem.FileName);

                        _ip.Comment = !(subItem.Index == 0 || string.IsNullOrEmpty(subItem.Name)) ? "（" + subItem.Name + "）" : "";
                        // Settings are rebuilt for each installer: old ones are deleted, the
                        // DssWin setting is written only for the sub-item with this fixed name,
                        // and the general setting always uses the item's folder.
                        CDMenuUtils.DeleteInstallSetting();
                        CDMenuUtils.DeleteDssWinInstallSetting();

                        if (subItem.Name == "デキスパート基本部")
                        {
                            CDMenuUtils.MakeDssWinInstallSetting(installFolder);
                        }
                        CDMenuUtils.MakeInstallSetting(installFolder);

                        // This call builds the parameters and sets _strKeyLogFilePath, which
                        // CheckLastInstallResult reads a few lines below.
                        var ret = Install(item, subItem.Index);

                        // result keeps the latest non-Default state: Default never overwrites an
                        // earlier Cancel or RebootIsRequired, but a later Cancel replaces an
                        // earlier RebootIsRequired.
                        if (ret != InstallState.Default)
                            result = ret;
                        if (ret == InstallState.Cancel && !_installFailedList.Contains(item.SoftCode))
                        {
                            _installFailedList.Add(item.SoftCode);
                        }
                        // A failed log result adds the soft code only when CDMU is enabled and the
                        // server requests install checks; each code is added once.
                        if (CDMenuUtils.Enabled && UpdateServerInfo.GetIsInstallCheck()
                            && !CheckLastInstallResult()
                            && !_installFailedList.Contains(item.SoftCode))
                        {
                            _installFailedList.Add(item.SoftCode);
                        }
                        if (result == InstallState.Error)
                            break; //exit the loop for the serious situation

                        // Runs before the cancel check, so the current installer is waited on even
                        // when the user has cancelled.
                        CDMenuUtils.WaitInstallerFinished(); //check is need to wait , some installer will only start the browser and no setup process

                        if (_ip.Cancel) break;
                    }
                }

                // Check is cleared only when the last checked sub-item is the item's final
                // sub-item; if the final one was unchecked or the loop stopped early, the item
                // stays checked.
                if (subitem == item.Last())
                {
                    item.Check = false;
                }
                CDMenuUtils.Enabled = currentCdmuEnabled;
                CDMenuUtils.DeleteInstallSetting();

                if (result == InstallState.Error) break;

                if (_ip.Cancel)
                {
                    if (items.Count() != 0) break;
                    _ip.Cancel = false;
                }
            }
            //--------------------------------------------------

            CDMenuUtils.DeleteTempRegistry();

            CDMenuUtils.InitInstallInfo();

            //--------------------------------------------------------------------------
            //▼インストール処理中断時と完了時の処理

            if (!_ip.Cancel && result != InstallState.Error)
            {
                ClearProgressInfo();
            }

            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            _ip.Visible = false;

            return result;
        }

        /// <summary>
        /// インストールプロセス待機中、プログレスバーの進度(%)表示用
        /// </summary>
        private void CountUp(object obj, EventArgs e)
        {
            // Adds one unit per tick while an installer runs, stopping one short of the step end;
            // during item 2 the bar stops at 199.
            if (this._ip != null && this._ip.ProgressValue < (this._progressMaxForAStep - 1))
            {
                Progress(_ip.ProgressValue + 1, 0);
            }
        }

        /// <summary>
        /// Set once the settings program's process has been seen, so the dialog then shows the
        /// closing message instead of the preparing one.
        /// </summary>
        private bool closeDiaLogFlag = false;
        /// <summary>
        /// 環境設定プログラムの起動中は待機ダイアログを閉じ、それ以外は待機ダイアログを表示します。
        /// </summary>
        private void OpenCloseDss(object obj, EventArgs e)
        {
            // While any matching process exists, the wait dialogs are closed so they do not cover
            // that program.
            if(ProcessUtils.ExistsProcessTtile("環境設定プログラム", "デキスパート", "installShield"))
            {
                closeDiaLogFlag = true;
                ProcessUtils.CloseWaitDialogs();
                return;
            }

            ProcessUtils.ShowWaitDialogs(closeDiaLogFlag ? "環境設定を終了しています。" : "インストールの準備中です。");
        }

        /// <summary>
        /// アプリケーションの保存場所を指定します。
        /// </summary>
        /// <param name="installFolder"></param>
        /// <param name="softCode"></param>
        public void SetInstallFolder(string installFolder, string softCode = "")
        {
            // Adds the folder or overwrites an existing entry; an empty softCode sets the fallback
            // that GetInstallFolder uses.
            if (!_appSaveFoloders.ContainsKey(softCode))
            {
                _appSaveFoloders.Add(softCode, installFolder);
                return;
            }
            _appSaveFoloders[softCode] = installFolder;
        }

        /// <summary>
        /// アプリケーションの保存場所を返します。
        /// </summary>
        /// <param name="softCode">パラメーターなし or 一致するものが無い場合は空文字を返却</param>
        /// <returns></returns>
        public string GetInstallFolder(string softCode = "")
        {
            // Tries the exact code first, then the "" fallback; both get a trailing backslash, so
            // "C:\Apps" is returned as "C:\Apps\".
            if (_appSaveFoloders.ContainsKey(softCode))
            {
                var appFolder = _appSaveFoloders[softCode];
                if(!appFolder.EndsWith("\\")) {
                    appFolder = appFolder + @"\";
                }
                return appFolder;
            }

            if (_appSaveFoloders.ContainsKey(""))
            {
                var appFolder = _appSaveFoloders[""];
                if (!appFolder.EndsWith("\\")) {
                    appFolder = appFolder + @"\";
                }                 
                return appFolder;
            }

            return string.Empty;
        }

        /// <summary>
        /// CDMU環境設定を行うかどうか￥
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsEnabledCdmu(IInstallItem item, int index)
        {
            // Only AppItem entries can enable CDMU; a missing or unparsable config value means
            // true, and "False" (any case) means false.
            if (!(item is AppItem))
            {
                return false;
            }
            var cdmu = InstallManager.InstallUtilsConfigs.CustomInstallInfo.GetCdmu(item.SoftCode, index);
            if (!bool.TryParse(cdmu, out var result))
            {
                return true;
            }
            return result;
        }

        /// <summary>
        /// アプリケーションのインストーラに渡すパラメータを、秘伝のタレ移植版から取得する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetInstallParams(IInstallItem item, int index)
        {
            // A null result makes a .msi run with a plain /i install.
            var strInstallParams = InstallManager.InstallUtilsConfigs.CustomInstallInfo.GetInstallParams(item.SoftCode, index);
            if (string.IsNullOrEmpty(strInstallParams))
            {
                return null;
            }

            //フォルダパラメータの置換処理
            if (strInstallParams.Contains(KEY_INSTALL_FOLDER_PATH))
            {
                // The folder includes its trailing backslash, or is empty when no folder was set.
                strInstallParams = strInstallParams.Replace(KEY_INSTALL_FOLDER_PATH, GetInstallFolder(item.SoftCode));
            }

            //ログパラメータの置換処理（パスをログ保存用にしてる、ログ保存先のパスを書いているキー）
            _strKeyLogFilePath = strInstallParams.Contains(KEY_LOG_PATH) ? CreateInstallerLogPath(((InstallSubItems)item)[index].FileName) : null;
            if (!string.IsNullOrEmpty(_strKeyLogFilePath))
            {
                strInstallParams = strInstallParams.Replace(KEY_LOG_PATH, _strKeyLogFilePath);
            }
            return strInstallParams;
        }

        /// <summary>
        /// インストーラのログファイルのパスを作成します。
        /// </summary>
        /// <param name="installPackageLogName">元のインストーラのファイル名</param>
        /// <returns></returns>
        private static string CreateInstallerLogPath(string installPackageLogName)
        {
            // The log folder under Path_AD_Lormedor is created on first use.
            var strInstallerLogPath = KsInstallEnvironment.Path_AD_Lormedor + @"DssWebIns\Installer\Log\";

            if (!Directory.Exists(strInstallerLogPath))
            {
                Directory.CreateDirectory(strInstallerLogPath);
            }

            // A timestamp prefix plus the installer's name with a .log extension, so setup.exe
            // becomes "<timestamp>_setup.log".
            return strInstallerLogPath + DateTime.Now.ToString("yyyyMMdd_HHmmss_") + System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(installPackageLogName), ".log");

        }


        /// <summary>
        /// 前回のインストールプロセスの成否を返却
        /// </summary>
        /// <returns>true:成功または判別できない false:失敗</returns>
        private bool CheckLastInstallResult()
        {
            // No log path or file means the result is unknown and counts as success.
            if (string.IsNullOrEmpty(_strKeyLogFilePath) || !File.Exists(_strKeyLogFilePath)) return true;

            // The log is read as an INI file; a missing ResultCode returns int.MinValue, which is
            // non-zero and counts as failure. A failed log is kept, and a successful one is
            // deleted.
            if (IniFileUtil.GetInt(_strKeyLogFilePath, "ResponseResult", "ResultCode", int.MinValue) != 0)
            {
                return false;
            }

            File.Delete(_strKeyLogFilePath);
            return true;
        }
        /// <summary>
        /// インストール処理を行います。
        /// </summary>
        /// <param name="installFile"></param>
        /// <param name="args"></param>
        /// <returns>インストール成功：true</returns>
        private InstallState Install(string installFile, string args = null)
        {
            // A missing file returns Error without setting IsInstalling or LastInstallFile.
            if (!File.Exists(installFile))
            {
                return InstallState.Error;
            }

            LastInstallFile = installFile;
            IsInstalling = true;
            try
            {
                switch (Path.GetExtension(installFile).ToLower())
                {
                    case ".msi":
                        // For a .msi, args must be a format string that places the package path at
                        // {0}, and msiexec.exe is what runs. If args is null, as it is from
                        // RestartInstall or when no params are configured, a plain /i install is used.
                        args = string.Format(args ?? "/i \"{0}\"", installFile);
                        installFile = "msiexec.exe";
                        break;
                }

                // The default is Shown; when there is no progress target or it asks to wait, Shown
                // or Hidden follows its visibility, and a target with ProcessWait false keeps
                // Shown.
                var wait = ProcessUtil.ProcessWait.Shown;
                if (_ip == null || _ip.ProcessWait)
                {
                    wait = (_ip != null && _ip.Visible) ? ProcessUtil.ProcessWait.Shown : ProcessUtil.ProcessWait.Hidden;
                }

                var exitCode = ProcessUtil.Execute(installFile, wait, args);
                // 1641 and 3010 are the Windows Installer exit codes for a restart that was
                // started or is required.
                if (exitCode == 1641 || exitCode == 3010)
                {
                    return InstallState.RebootIsRequired;
                }

                if (CheckBDERebootIsRequired())
                {
                    return InstallState.RebootIsRequired;
                }

                // Matched case-insensitively against the executed file name, which is msiexec.exe
                // for packages.
                var runOnceKeys = RunOnceUtil.GetISValue();
                if (!string.IsNullOrEmpty(runOnceKeys) && !string.IsNullOrEmpty(installFile) && runOnceKeys.IndexOf(installFile, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return InstallState.RebootIsRequired;
                }

                if (exitCode == Convert.ToInt32("0x80042000", 16) || exitCode ==
                    1223) // 0x80042000 = cancel install and restore is done , 1223= user cancel uac(Error_Cancelled)
                {
                    return InstallState.Cancel;
                }
                // Every other exit code, zero or not, maps to Default; install failures are
                // detected only by the log check in the batch loop.
                return InstallState.Default;
            }
            finally
            {
                IsInstalling = false;
            }

        }

        /// <summary>
        /// ダウンロードの進捗状況をコールバック関数として設定するためのシグネチャ
        /// </summary>
        /// <param name="incrementValue"></param>
        /// <returns>キャンセル時：false</returns>
        private bool downloadCallback(int incrementValue)
        {
            // Calls from a non-UI thread are re-run on the form's thread through Invoke; an
            // increment that would pass ProgressMax is dropped. With 5 MB of 20 MB done, State
            // reads "25.0 %  (5 / 20 MB)".
            try
            {
                // A disposed form continues the transfer without updating anything.
                if (_ip is Form && (_ip as Form).IsDisposed)
                    return true;

                if (_ip is Form && (_ip as Form).InvokeRequired)
                {
                    try
                    {
                        (_ip as Form).Invoke(new Func<int, bool>(downloadCallback), new object[] { incrementValue });
                    }
                    catch
                    {
                    }
                }
                else if (_ip.ProgressValue + incrementValue <= _ip.ProgressMax)
                {
                    Progress((_ip.ProgressValue + incrementValue), 0);
                    _ip.State = $"{100d * _ip.ProgressValue / _ip.ProgressMax:N1} %  ({_ip.ProgressValue / 1024 / 1024} / {_ip.ProgressMax / 1024 / 1024} MB)";
                }

                Application.DoEvents();
            }
            catch (Exception e)
            {
                if (e.Message != null)
                {
                    MessageBox.Show(e.Message);
                }
            }
            return _ip.Cancel ? false : true;
        }


        /// <summary>
        /// プログレスバーの情報を更新
        /// ※利用上の注意
        ///  プログレスの最大値の指定がない場合(progressMax=0)は、プログレスバーの最大値  は現在のまま。
        /// </summary>
        /// <param name="value">プログレスの現在値</param>
        /// <param name="max">プログレスの最大値(0:不変)</param>
        private void Progress(long value, long max = 0)
        {
            // A max of 0 keeps the current maximum; the taskbar target is the progress form if it
            // appears in the taskbar, otherwise its Owner, and progress at or past the maximum
            // clears the taskbar state.
            if (_ip == null) return;

            if (_ip is Form && (_ip as Form).IsDisposed)
                return;

            _ip.ProgressValue = value;
            _ip.ProgressMax = max > 0 ? max : _ip.ProgressMax;
            var form = (_ip is Form && (_ip as Form).ShowInTaskbar) ? (_ip as Form) : _ip.Owner;
            if (form != null)
            {
                if (form.IsDisposed) return;

                if (_ip.ProgressValue < _ip.ProgressMax)
                    TaskbarProgress.SetValue(form.Handle, _ip.ProgressValue, _ip.ProgressMax);
                else
                    TaskbarProgress.SetState(form.Handle, TaskbarProgress.TaskbarStates.NoProgress);
            }
        }

        /// <summary>
        /// インストール完了時にプログレスバーを振り切る
        /// </summary>
        private void ClearProgressInfo()
        {
            // Fills the bar, then pumps messages 81 times with 10 ms sleeps, about 0.8 s, so the
            // full bar is seen; nothing happens when the form is hidden.
            if (_ip == null || !_ip.Visible)
                return;

            Progress(_ip.ProgressMax, 0);
            for (var i = 0; i <= 80; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Reads the multi-string PendingFileRenameOperations value under HKLM Session Manager and
        /// returns true if any entry contains the fixed substring; a missing value or any exception
        /// gives false.
        /// </summary>
        public static bool CheckBDERebootIsRequired()
        {
            try
            {
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\", false);
                object[] runOnceKeys = key?.GetValue("PendingFileRenameOperations") as object[];
                key.Close();
                if (runOnceKeys == null)
                    return false;

                if (runOnceKeys is string[])
                {
                    foreach (string keyname in (string[])runOnceKeys)
                    {
                        if (keyname.ToString().Contains("Borland Shared"))
                            return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }


        /// <summary>
        /// Adds without checking for duplicates, unlike the batch loop.
        /// </summary>
        public bool AddFailedList(string softName)
        {
            try
            {
                _installFailedList.Add(softName);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Check if target folder is shared folder
        /// </summary>
        /// <param name="targetFolderPath"></param>
        /// <returns>true:shared  false:not shared</returns>
        public bool SetFolderShared(string targetFolderPath)
        {
            return _folderShared.SetFolder(targetFolderPath);
        }

        public bool ExecuteFolderShared(string targetFolderPath)
        {
            return _folderShared.ExecuteFolderShared(targetFolderPath);
        }

        //表示を持たない進捗情報
        private class SimpleProgress : IInstallProgress
        {
            public SimpleProgress()
            {
                ProcessWait = true;
            }

            public Form Owner { get; set; }

            public string Process { get; set; }

            public string Content { get; set; }

            public string State { get; set; }

            public string Comment { get; set; }

            public long ProgressValue { get; set; }

            public long ProgressMax { get; set; }

            public bool Visible { get; set; }

            public bool Cancel { get; set; }

            public bool ProcessWait { get; set; }
        }

        /// <summary>
        /// The numeric values appear in the download error message through FAILED_MSG.
        /// </summary>
        public enum DownloadState
        {
            ERR_SUCCESS = 0,
            ERR_ITEM_NULL = 1,
            ERR_SUBITEM_NULL = 2,
            ERR_DOWNLOAD_FAILED = 3,
            ERR_MISMATCH_HASH = 4,
            ERR_NO_INFO = 5,
            ERR_DOWNLOAD_INFO_FAILED = 6,
        }

        /// <summary>
        /// The results of an installer run; in a batch, Error stops the loop, and Default never
        /// overwrites an earlier state.
        /// </summary>
        public enum InstallState
        {
            Error = 0,
            Default = 1,
            RebootIsRequired = 2,
            Cancel = 3,
        }
    }

}
