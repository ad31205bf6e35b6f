/*
 * Runs an unattended install from the command line and writes every message to standard output. It
 * reads an install settings file and lets command-line switches override its paths. It then drives
 * InstallManager and InstallProcess through startup checks, protector authentication, product
 * selection, area and folder setup, download, installation, restart registration and key code
 * download. The steps share state through InstallManager's static properties, so the paths and
 * flags set first are the ones later steps read. The return value is the exit code; when a reboot
 * is needed, the unfinished products go into a restart settings file and a RunOnce entry that
 * relaunches this program to continue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Valsano.Install.Core;
using Valsano.Install.Dss.DLLImport;
using Valsano.Install.Forms.DssUtils;
using Valsano.Install.Model;
using Valsano.Install.Utils;
using Valsano.Install.Utils.Common;
using KsInstallEnvironment = LorbeTra.Common.Library.DllStatic;

namespace Valsano.Install
{
    /// <summary>
    /// インストーラの起動。各画面の選択を無人インストール設定（AutoInstallConfigs）から取り、既存のクラスで
    /// 起動確認・プロテクター認証・設定取得・製品一覧・選択・地域・フォルダー・ダウンロード・インストール・
    /// 再起動・キーコードの順に実行する。画面のメッセージは標準出力に出す
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 起動パラメータ: [無人インストール設定 XML（既定: exe の隣の AutoInstall.xml）] /download /installerdir= /package= /main= /restartApp= /freeinstall
        /// </summary>
        /// <returns>0:完了 1:中断・失敗 2:認証できない 3:再起動が必要</returns>
        [STAThread]
        public static int Main(string[] args)
        {
            // Stored first so RegisterRestart can later copy the original switches into the
            // relaunch command.
            InstallManager.Arguments = args;
            // The first argument that is not a recognised switch is the settings path; "a.xml
            // /download" uses a.xml, and when only switches are given the default file beside the
            // exe is used.
            var confPath = args.FirstOrDefault(a => !IsSwitch(a)) ?? Path.Combine(Application.StartupPath, "AutoInstall.xml");
            var conf = AutoInstallConfigs.Read(confPath);
            // A null result from reading the settings ends with 1 before any install state is
            // touched.
            if (conf == null)
            {
                Log("無人インストール設定を読み込めません: " + confPath);
                return 1;
            }
            try
            {
                // Any exception escaping Run is logged in full and mapped to 1, so the caller only
                // ever sees the documented exit codes.
                return Run(args, conf, confPath);
            }
            catch (Exception e)
            {
                Log(MessageConsts.INSTALL_ERROR + Environment.NewLine + e);
                return 1;
            }
        }

        private static int Run(string[] args, AutoInstallConfigs conf, string confPath)
        {
            #region 0 起動パラメータ・起動確認

            InstallManager.IsFreeInstall = args.Contains(CommandLineConsts.RESTART_FREEINSTALL);
            // Command-line values take priority over the settings file, and a switch given twice
            // uses its last value.
            var installerDir = Option(args, CommandLineConsts.INSTALLERDIR_OPETION) ?? conf.InstallerPath;
            var menuApplication = Option(args, CommandLineConsts.MENUAPPLICATION) ?? conf.MenuApplication;
            InstallManager.PackagePath = Option(args, CommandLineConsts.INSTALLPACKAGEDIR) ?? conf.PackagePath;
            // An empty value leaves InstallManager.InstallerPath at whatever value it already
            // holds.
            if (!string.IsNullOrEmpty(installerDir))
            {
                InstallManager.InstallerPath = installerDir;
            }
            // Download-only mode takes priority over offline install and replaces InstallerPath
            // even when an installer directory was given.
            if (args.Contains(CommandLineConsts.DOWNLOAD_OPETION))
            {
                // ダウンロードのみ: <InstallPath>\Lormedor_DownLoad\インストーラー へ
                InstallManager.IsOffline_EditionDownload = true;
                InstallManager.DownLoadPath = Path.Combine(conf.InstallPath, CommandLineConsts.DOWNLOAD_INITDIR);
                InstallManager.InstallerPath = Path.Combine(InstallManager.DownLoadPath, CommandLineConsts.INSTALLPACKAGEDIR_INSTALLERDIR);
            }
            else if (!string.IsNullOrEmpty(InstallManager.PackagePath) && File.Exists(Path.Combine(InstallManager.PackagePath, CommandLineConsts.OFFLINE_APPINS)))
            {
                // パッケージフォルダーからのオフラインインストール
                InstallManager.IsOffline_Install = true;
                // The package folder becomes the installer folder; CanOffline_Install is read only
                // after IsOffline_Install and InstallerPath are set.
                InstallManager.InstallerPath = InstallManager.PackagePath;
                if (!InstallManager.CanOffline_Install)
                {
                    Log(MessageConsts.MESSAGE_OFFLINE_FILE_MISSING);
                    return 1;
                }
            }
            Log("作業フォルダー: " + InstallManager.InstallerPath + (InstallManager.IsOffline_Install ? "（オフライン）" : ""));

            // Windows Server is refused before any server access is attempted.
            if (WindowsServerUtils.IsWindowsServer())
            {
                Log(MessageConsts.MESSAGE_WINSERVER);
                return 1;
            }

            if (!InstallManager.CanAccessServer(false))
            {
                Log(MessageConsts.MESSAGE_CLOSE_BACKFIRST);
                return 1;
            }

            #endregion

            #region 1 プロテクター・保守サポート ID

            // Free install skips protector authentication entirely, so no support ID is logged and
            // exit code 2 cannot occur.
            if (InstallManager.IsFreeInstall)
            {
                Log(MessageConsts.DIALOG_PROTECTOR_ID_FREE);
            }
            else
            {
                Log(MessageConsts.MESSAGE_PROTECTER_CHECKING);
                var protector = InstallManager.ProtectorManager;
                protector.SetProtectorConnectedStatus();
                // The offline flag is passed on to recognition. On failure the code returns 2, and
                // the maintenance message is logged only when AuthState is Maintenance.
                if (!protector.GetIdRecognition(InstallManager.IsOffline_Install))
                {
                    Log(protector.AuthState == Utils.DssUtils.AuthAndGetBuyApps.AuthState.Maintenance
                        ? string.Format(MessageConsts.MAINTE_MSG, ApplicationConsts.ApplicationName) : MessageConsts.INSTALL_NO_PROTECTOR);
                    return 2;
                }
                Log(MessageConsts.DIALOG_PROTECTOR_ID_AUTHENTICATION + " " + InstallManager.SupportIdText);
            }

            #endregion

            #region 2-3 設定・製品一覧・選択

            // Both configuration objects are required; if either is null the run ends with 1 as a
            // download failure.
            var configs = InstallManager.AppAreaInsConfigs;
            if (configs == null || InstallManager.InstallUtilsConfigs == null)
            {
                Log(MessageConsts.DOWNLOAD_FAILED_MESSAGE);
                return 1;
            }

            if (!InstallManager.LoadApplicationList())
            {
                Log(MessageConsts.DOWNLOAD_FAILED_MESSAGE);
                return 1;
            }
            // The settings-listed file items are added before selection so the loop below can
            // check them and mark them checked by default.
            InstallManager.AddDssWebInsItem();
            // 設定に載ったファイル（DssWebIns）は既定で選択する
            foreach (var item in InstallManager.AppList.Items.OfType<DssWebInsItem>())
            {
                item.Check = item.DefaultCheck = true;
            }

            if (!InstallManager.IsFreeInstall)
            {
                // Runs with the stored user and support IDs and is skipped for free install, where
                // no IDs were authenticated.
                InstallManager.UpdateCheck(LorbeTra.Common.Library.UserSetting.UserID, LorbeTra.Common.Library.UserSetting.SupportID);
            }
            // Products named in SoftCodes are checked on top of those already checked. Codes must
            // match exactly after trimming; " A1 , B2,," gives A1 and B2.
            var softCodes = Split(conf.SoftCodes);
            foreach (var item in InstallManager.AppList.Items.Where(c => softCodes.Contains(c.SoftCode)))
            {
                item.Check = true;
            }
            InstallManager.InitializationViewerItemCheck();
            InstallManager.SetSubInstallerCheck(true);

            #endregion

            #region 4-5 地域・フォルダー

            var area = new SelectAreaController();
            // CheckUpdateInfo runs only when the area info download succeeds, and a failure there
            // does not stop the install.
            if (area.DownloadAreaInfo())
            {
                area.CheckUpdateInfo();
            }
            // The value of the restart switch is the installer file to resume; RegisterRestart
            // puts it into the relaunch command.
            var restartFile = Option(args, CommandLineConsts.RESTART_APP);
            foreach (var item in InstallManager.AppList.Items)
            {
                // On a resume the whole selection is replaced by the codes from the restart
                // settings file, undoing the checks made above.
                if (!string.IsNullOrEmpty(restartFile))
                {
                    // 再起動後の再開: 無人インストール設定に残した製品だけ
                    item.Check = softCodes.Contains(item.SoftCode);
                }
                // 無償インストールでは無償オプション（設定の FreeInstallList）だけ（再開でも）
                if (InstallManager.IsFreeInstall && item.Check && !(item is DssWebInsItem) && !InstallManager.IsFreeInstallItem(item))
                {
                    // Settings-listed file items are exempt, so they stay selected in free
                    // install.
                    item.Check = false;
                    Log("無償オプションではないため選択しません: " + item.SoftCode + " " + item.DisplayName);
                }
            }
            InstallManager.CheckConstPlanTemplate(conf.InstallPath);
            InstallManager.CheckConstPlanWSpec(conf.InstallPath);

            InstallProcess.Instance.SetInstallFolder(conf.InstallPath);
            // Sharing is only checked here; the share itself is made after installation, near the
            // end of step 6.
            if (conf.SharedDekispartFolder)
            {
                Log("フォルダー共有の確認: " + InstallProcess.Instance.SetFolderShared(conf.InstallPath));
            }

            #endregion

            #region 6 ダウンロード・インストール

            // A snapshot of the final selection, used for logging and for the key code message
            // after the Check flags have been cleared.
            var checkedItems = InstallManager.AppList.Items.Where(c => c.Check).ToList();
            Log("選択: " + string.Join(", ", checkedItems.Select(c => c.SoftCode + " " + c.DisplayName)));

            if (!string.IsNullOrEmpty(restartFile))
            {
                // The resume runs before any download or install of the remaining products.
                Log("再開: " + restartFile + " → " + InstallProcess.Instance.RestartInstall(restartFile));
            }

            // マニュアル（PdfManualDownloader がインストール先へダウンロードする）は、オフラインではパッケージからコピーする
            var manuals = checkedItems.OfType<PdfManualItem>().ToList();
            // Offline, manuals are unchecked so they are not downloaded with the checked apps;
            // they are copied from the package after installation instead.
            if (InstallManager.IsOffline_Install)
            {
                manuals.ForEach(c => c.Check = false);
            }

            // A failed download ends with 1 before anything is installed.
            if (!InstallProcess.Instance.DownloadCheckedApps())
            {
                Log(InstallProcess.Instance.GetDownloadErrorMessage());
                return 1;
            }
            // DownLoadPath is set above only in download-only mode, which stops here with 0 once
            // the download is done.
            if (!string.IsNullOrEmpty(InstallManager.DownLoadPath))
            {
                Log(MessageConsts.DIALOG_DOWNLOAD_SUCCESS.Trim());
                return 0;
            }

            // 環境構築プログラムを先に
            foreach (var envItem in Split(conf.EnvSoftCodes).Select(c => ((InstallList)InstallManager.AppList).GetItem(c)).Where(c => c != null))
            {
                // Unchecking keeps the installer loop below from running the item again. Each
                // environment item is downloaded and installed on its own, any failure ends with
                // 1, and codes for which GetItem returns null are skipped by the Where.
                envItem.Check = false;
                if (!InstallProcess.Instance.DownloadEnv(envItem) || InstallProcess.Instance.InstallEnv(envItem) == InstallProcess.InstallState.Error)
                {
                    Log(MessageConsts.INSTALL_ERROR + " " + envItem.Name);
                    return 1;
                }
            }

            // インストーラを 1 件ずつ順に実行し、再起動を求めたインストーラで止める（残りは再起動後に）。マニュアルと設定に載ったファイルはインストーラではない
            var queue = InstallManager.AppList.Items.Where(c => c.Check && !(c is PdfManualItem) && !(c is DssWebInsItem)).ToList();
            // All checks are cleared so each InstallCheckedApps call below starts with only the
            // item checked for it.
            InstallManager.AppList.Items.ToList().ForEach(c => c.Check = false);
            var state = InstallProcess.InstallState.Default;
            var failed = new List<string>();
            var done = 0;
            // The loop stops at the first state other than Default. With queue A, B, C and B
            // requesting a reboot, A runs, B runs, done is 2, and only C is left for after the
            // restart.
            while (done < queue.Count && state == InstallProcess.InstallState.Default)
            {
                queue[done++].Check = true;
                state = InstallProcess.Instance.InstallCheckedApps();
                // Failures are collected across all calls; a failed item stops the loop only if it
                // also changes the state.
                failed.AddRange(InstallProcess.Instance.InstallFailedList);
            }
            if (failed.Any())
            {
                Log(MessageConsts.INSTALL_FAILURE + " " + string.Join(", ", failed));
            }
            // Any other state continues to the manual and key code steps.
            switch (state)
            {
                case InstallProcess.InstallState.Error:
                    Log(MessageConsts.INSTALL_ERROR);
                    return 1;
                case InstallProcess.InstallState.Cancel:
                    Log(MessageConsts.INSTALL_CANCEL);
                    return 1;
                case InstallProcess.InstallState.RebootIsRequired:
                    InstallManager.IsRestart = true;
                    // Manuals are appended to the remaining codes because this branch returns
                    // before the manuals are handled.
                    RegisterRestart(confPath, conf, InstallProcess.Instance.LastInstallFile, queue.Skip(done).Concat(manuals).Select(c => c.SoftCode));
                    Log(MessageConsts.DIALOG_RESTART.Trim());
                    // Exit code 3 tells the caller a restart is pending; the RunOnce entry resumes
                    // the install afterwards.
                    return 3;
            }

            foreach (var manual in manuals)
            {
                string error;
                var folder = InstallManager.GetInstallFolder();
                // Online, each manual was downloaded with the checked apps, so only a shortcut is
                // made. Offline, each is first copied from the installer folder, and a failed copy
                // skips just that manual.
                if (InstallManager.IsOffline_Install && !manual.CopyTo(folder, Path.Combine(InstallManager.InstallerPath, manual.Name), out error))
                {
                    Log(MessageConsts.INSTALL_FAILURE_MAMUAL + " " + manual.Name + ": " + error);
                    continue;
                }
                Log("マニュアル: " + manual.DisplayName + "（ショートカット: " + manual.CreateShortCut(folder) + "）");
            }
            if (conf.SharedDekispartFolder)
            {
                // The share is made only after the installers have finished, when the run has got
                // this far.
                Log("フォルダー共有の実行: " + InstallProcess.Instance.ExecuteFolderShared(conf.InstallPath));
            }

            #endregion

            #region 7-8 キーコード・完了

            // Skipped offline and whenever the protector was not recognised; a failed key code
            // download is logged but does not change the exit code.
            if (InstallManager.ProtectorManager.IsRecognition && !InstallManager.IsOffline_Install)
            {
                var result = KeyDlr.ProductKeyDownload(KsInstallEnvironment.Path_AD_Lormedor, configs.AuthAndGetBuyApps_Uri);
                if (result != KeyDlr.KeyDownloadResult.KCD_SUCCESS)
                {
                    Log(MessageConsts.KCDERR_FAILED_MSG + " (" + result + ") " + MessageConsts.KCDERR_AFTERDL);
                }
            }

            // All is true for an empty list, so with nothing selected the ..._NOTDEKISPART message
            // is chosen.
            var notDekispart = checkedItems.All(c => configs.Regex_NotDekispart.IsMatch(c.SoftCode));
            Log(MessageConsts.INSTALL_SUCCESS + (notDekispart ? MessageConsts.DIALOG_AREASELECT_STD_KEYDOWNLOAD_NOTDEKISPART : MessageConsts.DIALOG_AREASELECT_STD_KEYDOWNLOAD));
            if (!string.IsNullOrEmpty(menuApplication))
            {
                try
                {
                    // A failure to launch the menu application is only logged, and the run still
                    // returns 0.
                    Process.Start(menuApplication);
                }
                catch (Exception e)
                {
                    Log(MessageConsts.MESSAGE_APPLICATIONEXECUTE_ERROR + " " + e.Message);
                }
            }
            return 0;

            #endregion
        }

        /// <summary>
        /// 再起動後に続きから始めるよう、残りの製品を無人インストール設定（元の設定の隣）に書いて、再起動を求めたインストーラの
        /// 再開とともに RunOnce に登録し、設定の再起動コマンドを実行する
        /// </summary>
        private static void RegisterRestart(string confPath, AutoInstallConfigs conf, string restartFile, IEnumerable<string> remaining)
        {
            // dir\Auto.xml gives dir\Auto.restart.xml; a relative confPath is first resolved
            // against the current directory.
            var restartConf = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(confPath)), Path.GetFileNameWithoutExtension(confPath) + ".restart.xml");
            // The remaining codes, joined with commas, go into the new settings file together with
            // the original install path, reboot command, installer path, package path, menu
            // application and sharing flag.
            AutoInstallConfigs.Write(restartConf, conf.InstallPath, string.Join(",", remaining), "", conf.ReboootCommand, InstallManager.InstallerPath, conf.PackagePath, conf.MenuApplication, conf.SharedDekispartFolder);
            // Builds the relaunch command from the exe, the restart settings file, every original
            // switch except an earlier restart switch, each quoted, and a new restart switch
            // naming the file to resume, so exactly one restart switch is present.
            var command = "\"" + Application.ExecutablePath + "\" \"" + restartConf + "\" " + string.Join(" ", InstallManager.Arguments.Where(a => IsSwitch(a) && !a.StartsWith(CommandLineConsts.RESTART_APP)).Select(a => "\"" + a + "\""))
                + " \"" + CommandLineConsts.RESTART_APP + restartFile + "\"";
            // A RunOnce value under the current user runs once at the next logon and is then
            // removed; the fixed value name means a second registration replaces the first.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\RunOnce"))
            {
                key.SetValue(CommandLineConsts.REGVAL_DWI_REBOOT, command);
            }
            Log("RunOnce " + CommandLineConsts.REGVAL_DWI_REBOOT + ": " + command);
            if (!string.IsNullOrEmpty(conf.ReboootCommand))
            {
                // The configured reboot command runs last, after the registry entry is in place.
                ProcessUtil.Execute(conf.ReboootCommand);
            }
        }

        /// <summary>
        /// 起動パラメータのスイッチか（それ以外は無人インストール設定のパス）
        /// </summary>
        private static bool IsSwitch(string arg)
        {
            // Flag switches must match the whole argument, ignoring case, while valued options
            // need only a matching prefix.
            return new[] { CommandLineConsts.DOWNLOAD_OPETION, CommandLineConsts.RESTART_FREEINSTALL }.Contains(arg, StringComparer.OrdinalIgnoreCase)
                || new[] { CommandLineConsts.INSTALLERDIR_OPETION, CommandLineConsts.INSTALLPACKAGEDIR, CommandLineConsts.MENUAPPLICATION, CommandLineConsts.RESTART_APP }.Any(o => arg.StartsWith(o, StringComparison.OrdinalIgnoreCase));
        }

        private static string Option(string[] args, string name)
        {
            // The value is the text after the switch name and may be empty; the result is null
            // when the switch is absent, and the last occurrence wins when it is repeated.
            return args.Where(a => a.StartsWith(name, StringComparison.OrdinalIgnoreCase)).Select(a => a.Substring(name.Length)).LastOrDefault();
        }

        private static string[] Split(string codes)
        {
            // Null or empty input gives an empty array; empty items between commas are dropped,
            // but items made only of spaces remain as empty strings after Trim.
            return (codes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
        }

        private static void Log(string message)
        {
            // Everything goes to standard output, so an unattended caller has to capture it to see
            // why a given exit code was returned.
            Console.WriteLine(message);
        }
    }
}
