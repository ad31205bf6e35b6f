/*
 * Runs the installer libraries and the AppAreaIns executable against the LorbeTra server fixture
 * after InstallTestData.Prepare has seeded it. Much of the installer state is static, such as
 * AppList, WorkDirectory, the saved IDs, offline mode and some registry values. Tests therefore
 * restore whatever they change in finally and clear AppList, and the constructor switches offline
 * mode off before every test. The end-to-end tests start AppAreaIns.exe under mono with an
 * unattended file built by PrepareStart. They read its output and exit code, and learn which
 * setups ran from the install.log that the setup scripts append to.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using LorbeTra.Common.Library;
using Microsoft.Win32;
using Valsano.Install.Common.Utils;
using Valsano.Install.Core;
using Valsano.Install.Forms.DssUtils;
using Valsano.Install.Model;
using Valsano.Install.Utils;
using Valsano.Install.Utils.DssUtils;
using Valsano.Tests.LorbeTra;
using Xunit;

namespace Valsano.Tests.Install
{
    /// <summary>
    /// インストーラ（003-007 と AppAreaIns の起動）の各処理をスタンドインの Web API サーバーに対して実行する
    /// </summary>
    [Collection("LorbeTra")]
    public class InstallTests
    {
        /// <summary>
        /// U and S are the fixture's valid user and support IDs.
        /// </summary>
        private const string U = LorbeTraServerFixture.UserId, S = LorbeTraServerFixture.SupportId;
        private readonly LorbeTraServerFixture fx;

        public InstallTests(LorbeTraServerFixture fx)
        {
            this.fx = fx;
            // Prepare returns at once after its first run, so calling it from every test's
            // constructor costs nothing.
            InstallTestData.Prepare(fx);
            InstallManager.IsOffline_Install = false;
        }

        private static string Md5(byte[] data) => InstallTestData.Md5(data);

        /// <summary>保存された利用者ID・保守サポートIDを一時的に置き換えて実行する</summary>
        private static void WithIds(string userId, string supportId, Action action)
        {
            // The tuple keeps both earlier IDs, so finally can restore them even when the action
            // throws.
            var before = (UserSetting.UserID, UserSetting.SupportID);
            UserSetting.UserID = userId;
            UserSetting.SupportID = supportId;
            try { action(); }
            finally { UserSetting.UserID = before.Item1; UserSetting.SupportID = before.Item2; }
        }

        private static IInstallItem Item(string code, bool check = false)
        {
            // A manual item with an empty URL and no file elements is enough to act as a checkable
            // list entry that carries a soft code.
            return new PdfManualItem(new PdfManualItem.UsingProps("", code, new XElement[0], s => ""), code) { Check = check };
        }

        [Fact]
        public void Codec_RoundTrip_And_TempFile()
        {
            var enc = TextUtility.GetEncText("地域設定 https://127.0.0.1/x");
            // The encoded text contains only lowercase hex, and ToStr restores the original,
            // including Japanese characters and a URL.
            Assert.Matches("^[0-9a-f]+$", enc);
            Assert.Equal("地域設定 https://127.0.0.1/x", enc.ToStr());
            Assert.Equal(1234, TextUtility.GetEncText("1234").ToInt());
            // CreateTempFile makes a real file whose name starts with "ksm" and ends in ".ksm"; it
            // is deleted after the checks.
            var tmp = TempFileUtil.CreateTempFile("ksm", ".ksm", false);
            Assert.True(File.Exists(tmp));
            Assert.Matches(@"^ksm.*\.ksm$", Path.GetFileName(tmp));
            File.Delete(tmp);
        }

        [Fact]
        public void InstallerConfig_FromServer_IsParsed()
        {
            // Both configs are parsed from the INSTALLER_CONFIG.XML that Prepare wrote on the
            // server.
            var c = InstallManager.AppAreaInsConfigs;
            var u = InstallManager.InstallUtilsConfigs;
            Assert.True(c.Regex_AppList.IsMatch("0462"));
            Assert.False(c.Regex_AppList.IsMatch("A462"));
            // Area id A01 maps to soft code 0601; an unknown id gives null.
            Assert.Equal("0601", c.ToSoftCode("A01"));
            Assert.Null(c.ToSoftCode("Z99"));
            Assert.Equal(new[] { "0601", "0602" }, c.GetAreaSoftCodes());
            Assert.Equal("AreaSetting.xml", c.DssWebIns_Info[0]["value"]);
            Assert.Equal(fx.Server.BaseUrl + "/ksdatabank/html/ins/ksdatabank_get_dlurl.php", c.KsDataBankDownload_Uri);
            Assert.Equal("/S /D=%InstallFolder%\\", u.CustomInstallInfo.GetInstallParams("0462", 0));
            // Install parameters exist only at index 0 for 0462; index 1 gives null.
            Assert.Null(u.CustomInstallInfo.GetInstallParams("0462", 1));
            Assert.Equal("false", u.CustomInstallInfo.GetCdmu("0462", 0));
            Assert.Equal(new[] { "0462" }, u.SubInstallerCheckInfo.GetMains("0463"));
            Assert.Equal("x64", u.EnvDesignatedInfo.GetArchitecture("0100", 0));
            Assert.Equal(new[] { "0463" }, u.CheckGroup["0462"]);
            // ChildElement returns null when an element partway along the path is missing, here c
            // under b.
            Assert.Null(XElmUtils.ChildElement(XElement.Parse("<a><b/></a>"), "b/c/d"));
        }

        [Fact]
        public void ServerCheck_And_Maintenance()
        {
            Assert.True(InstallManager.ForceCanAccessServer(false));
            Assert.False(InstallManager.IsAuthMaintenance(U, S, null));
            // A maintenance.txt in the data folder puts the server into maintenance; it is deleted
            // in finally so that later tests see a normal server.
            var maintenance = Path.Combine(fx.DataDir, "maintenance.txt");
            File.WriteAllText(maintenance, "メンテナンス中");
            try
            {
                Assert.False(InstallManager.ForceCanAccessServer(false));
                Assert.True(InstallManager.IsAuthMaintenance(U, S, null));
                Assert.Equal(AuthAndGetBuyApps.AuthState.Maintenance, AuthAndGetBuyApps.ValidateAndSetUserSupportID("test", U, S, false));
            }
            finally
            {
                File.Delete(maintenance);
            }
            fx.WithServerDown(() => Assert.False(InstallUtilsManager.CanAccessServer()));
            // In offline mode, CanAccessServer(true) succeeds without the server. The flag stays
            // true until the next test's constructor resets it.
            InstallManager.IsOffline_Install = true;
            Assert.True(InstallManager.CanAccessServer(true));
        }

        [Fact]
        public void ValidateUserSupportId_RefusesExpired_AndStoresNothing()
        {
            WithIds("", "", () =>
            {
                // The old ID pair is refused with Fail.
                Assert.Equal(AuthAndGetBuyApps.AuthState.Fail, AuthAndGetBuyApps.ValidateAndSetUserSupportID("test", LorbeTraServerFixture.OldUserId, LorbeTraServerFixture.OldSupportId, false));
                // A refused ID is not stored, so UserID stays empty.
                Assert.Equal("", UserSetting.UserID);
            });
        }

        [Fact]
        public void UpdateCheck_TicksLicensedProducts_CheckGroup_AndSubInstallers()
        {
            var list = InstallManager.AppList;
            list.Clear();
            foreach (var code in new[] { "0462", "0463", "0470" }) list.Add(Item(code));
            InstallManager.UpdateCheck(U, S);
            // Of 0462, 0463 and 0470, the first two end up ticked and 0470 does not; DefaultCheck
            // then equals Check for every item.
            Assert.Equal(new[] { true, true, false }, list.Items.Select(i => i.Check));
            Assert.All(list.Items, i => Assert.Equal(i.Check, i.DefaultCheck));
            // 0463 is the sub installer whose main installer in the config is 0462; false unticks
            // it and true ticks it again.
            InstallManager.SetSubInstallerCheck(false);
            Assert.False(list.GetItem("0463").Check);
            InstallManager.SetSubInstallerCheck(true);
            Assert.True(list.GetItem("0463").Check);
            Assert.Empty(list.GetCheckedPreconditionID());
            list.Clear();
        }

        [Fact]
        public void LoadApplicationList_ReadsProductsFromUpdateList()
        {
            var list = InstallManager.AppList;
            try
            {
                Assert.True(InstallManager.LoadApplicationList(true));
                var apps = list.Items.OfType<AppItem>().ToList();
                // Products appear in the product list's order, 0470 included, and the 0700 entry
                // becomes one KsDataBankItem instead of an AppItem.
                Assert.Equal(new[] { "0462", "0463", "0470", "0601", "0602", "0801" }, apps.Select(a => a.SoftCode));
                // The setup script is only a few dozen bytes, which shows as "0 MB".
                Assert.Equal(("施工計画", "1.2.0", "0 MB", ""), (apps[0].DisplayName, apps[0].Version, apps[0].SizeMB, apps[0].PreconditionID));
                Assert.Equal((InstallTestData.Setup, InstallTestData.SetupBytes.Length), (apps[0][0].FileName, apps[0][0].Size));
                Assert.Single(list.Items.OfType<KsDataBankItem>());
            }
            finally
            {
                list.Clear();
            }
        }

        [Fact]
        public void DownloadCheckedApps_FetchesAgainOnHashMismatch_AndFailsOnServerHashMismatch()
        {
            var oldWork = UpdateInfoManager.WorkDirectory;
            var list = (InstallList)InstallManager.AppList;
            // Downloads go to a new work folder, so the file can be checked and damaged; the old
            // folder is restored in finally.
            UpdateInfoManager.WorkDirectory = InstallTestData.TempDir();
            var file = Path.Combine(UpdateInfoManager.WorkDirectory, InstallTestData.Setup);
            try
            {
                WithIds(U, S, () =>
                {
                    Assert.True(InstallManager.LoadApplicationList(true));
                    list.GetItem("0462").Check = true;
                    Assert.True(InstallProcess.Instance.DownloadCheckedApps());
                    Assert.Equal(InstallTestData.SetupBytes, File.ReadAllBytes(file));
                    // 一覧のハッシュと合わないファイルは取り直す
                    File.WriteAllText(file, "broken");
                    Assert.True(InstallProcess.Instance.DownloadCheckedApps());
                    Assert.Equal(InstallTestData.SetupBytes, File.ReadAllBytes(file));
                    // サーバーのハッシュと合わないファイル
                    list.GetItem("0470").Check = true;
                    // 0470's listed hash "00" matches nothing on the server, so the run fails with
                    // ERR_DOWNLOAD_FAILED and a message that ends in "(3)".
                    Assert.False(InstallProcess.Instance.DownloadCheckedApps());
                    Assert.Equal(InstallProcess.DownloadState.ERR_DOWNLOAD_FAILED, InstallProcess.Instance.DownloadResult);
                    Assert.EndsWith("(3)", InstallProcess.Instance.GetDownloadErrorMessage());
                });
            }
            finally
            {
                UpdateInfoManager.WorkDirectory = oldWork;
                list.Clear();
            }
        }

        [Fact]
        public void InstallCheckedApps_RunsInstaller_AndRunOnceMeansReboot()
        {
            var oldWork = UpdateInfoManager.WorkDirectory;
            var work = Path.Combine(InstallTestData.TempDir(), "Installer");
            Directory.CreateDirectory(work);
            UpdateInfoManager.WorkDirectory = work;
            var script = Path.Combine(work, "setup.exe");
            // Each run of setup.exe appends one "run" line to its log; chmod is needed because a
            // written file has no execute bit.
            File.WriteAllText(script, "#!/bin/sh\necho run >> '" + script + ".log'\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            var list = InstallManager.AppList;
            list.Clear();
            // A ticked item with empty Hash and Size that points at setup.exe in the Installer
            // folder.
            list.Add(new DssWebInsItem(new[] { new DssWebInsItem.UsingProps { Name = "地域設定", Url = "setup.exe", FileName = "setup.exe", Path = "Installer", Hash = "", Size = "" } }) { Check = true });
            const string runOnce = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
            try
            {
                Assert.Equal(InstallProcess.InstallState.Default, InstallProcess.Instance.InstallCheckedApps());
                Assert.Single(File.ReadAllLines(script + ".log"));
                // A successful install unticks the item.
                Assert.False(list.Items.Single().Check);
                Assert.Equal(UpdateInfoManager.WorkDirectory + "setup.exe", InstallProcess.Instance.LastInstallFile);
                // 再起動後の再開（/restartApp=）は引数なしで同じインストーラを実行する
                Assert.Equal(InstallProcess.InstallState.Default, InstallProcess.Instance.RestartInstall(script));
                Assert.Equal(2, File.ReadAllLines(script + ".log").Length);
                // 再起動後の続行を RunOnce に登録したインストーラは再起動が必要
                using (var key = Registry.CurrentUser.CreateSubKey(runOnce)) key.SetValue("InstallTest", "\"" + UpdateInfoManager.WorkDirectory + "setup.exe\" /resume");
                list.Items.Single().Check = true;
                Assert.Equal(InstallProcess.InstallState.RebootIsRequired, InstallProcess.Instance.InstallCheckedApps());
            }
            finally
            {
                // false: no error if the value is already gone.
                using (var key = Registry.CurrentUser.CreateSubKey(runOnce)) key.DeleteValue("InstallTest", false);
                UpdateInfoManager.WorkDirectory = oldWork;
                list.Clear();
            }
        }

        [Fact]
        public void InstallFolder_And_FolderSharingWithoutFShare()
        {
            // A folder set without a code is the default; the one set for 0462 applies only to
            // that code. Both read back with "\\" appended.
            InstallProcess.Instance.SetInstallFolder("/opt/a");
            InstallProcess.Instance.SetInstallFolder("/opt/b", "0462");
            Assert.Equal("/opt/b\\", InstallManager.GetInstallFolder("0462"));
            Assert.Equal("/opt/a\\", InstallManager.GetInstallFolder("0999"));
            InstallManager.DownLoadPath = "/opt/dl";
            // While DownLoadPath is set, GetInstallFolder returns the work folder, even for 0462.
            Assert.Equal(UpdateInfoManager.WorkDirectory, InstallManager.GetInstallFolder("0462"));
            InstallManager.DownLoadPath = null;
            // Without FShare, both sharing calls return false.
            Assert.False(InstallProcess.Instance.SetFolderShared(InstallTestData.TempDir()));
            Assert.False(InstallProcess.Instance.ExecuteFolderShared(InstallTestData.TempDir()));
        }

        [Fact]
        public void SelectArea_Offline_AppliesDefaultSetting_AndTicksRegionSoftware()
        {
            // Builds an offline package: the area tree and default setting under
            // Setting/Area/setting, and the installer config copied as
            // Setting/Info/install_info.dat.
            var pkg = InstallTestData.TempDir() + "/";
            Directory.CreateDirectory(pkg + "Setting/Area/setting");
            Directory.CreateDirectory(pkg + "Setting/Info");
            File.WriteAllText(pkg + "Setting/Area/setting/TreeIndex.xml", "<Tree><orderer name='北海道' id='A01'/><orderer name='東北' id='A02'/></Tree>");
            File.WriteAllText(pkg + "Setting/Area/setting/DefaultSetting.xml", "<ArrayOfString><string>東北</string></ArrayOfString>");
            File.Copy(Path.Combine(fx.DataDir, "blob", "setting", "INSTALLER_CONFIG.XML"), pkg + "Setting/Info/install_info.dat");
            var save = InstallManager.AreaPath_SaveSetting + "SaveSetting.xml";
            // The saved area file and the SelectOrderer registry value are captured here and put
            // back in finally.
            var savedBefore = File.Exists(save) ? File.ReadAllBytes(save) : null;
            var regBefore = RegUtil.GetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", false), "SelectOrderer");
            var oldWork = UpdateInfoManager.WorkDirectory;
            var list = InstallManager.AppList;
            try
            {
                File.Delete(save);
                // Deleting the saved file and blanking SelectOrderer leave no earlier choice, so
                // DefaultSetting.xml decides the area.
                RegUtil.SetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", true), "SelectOrderer", "", true);
                InstallManager.IsOffline_Install = true;
                UpdateInfoManager.WorkDirectory = pkg;
                list.Clear();
                list.Add(Item("0601", true));
                list.Add(Item("0602"));
                list.Add(Item("0462", true));
                var area = new SelectAreaController();
                Assert.True(area.DownloadAreaInfo());
                Assert.Equal(Path.Combine(pkg, CommandLineConsts.OFFLINE_AREAPATH_XML), area.AreaInfoFilePath);
                // The default selects 東北, which is also written to SelectOrderer.
                Assert.Equal(new[] { "東北" }, area.SelectedAreaList);
                Assert.Equal("東北", area.ViewAreaName);
                Assert.Equal("東北", RegUtil.GetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", false), "SelectOrderer"));
                area.CheckUpdateInfo();
                // Only the chosen area's software stays ticked: 0601 (北海道) is unticked, 0602 (東北)
                // is ticked, and 0462 keeps its tick.
                Assert.Equal(new[] { false, true, true }, list.Items.Select(i => i.Check));
            }
            finally
            {
                if (savedBefore != null) File.WriteAllBytes(save, savedBefore); else File.Delete(save);
                RegUtil.SetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", true), "SelectOrderer", regBefore, true);
                UpdateInfoManager.WorkDirectory = oldWork;
                list.Clear();
            }
        }

        [Fact]
        public void AutoInstallConfigs_WriteRead()
        {
            var file = Path.Combine(InstallTestData.TempDir(), "auto.xml");
            // Arguments in order: install path, soft codes, environment codes, reboot command,
            // installer path, package path, menu application and the shared-folder flag.
            Assert.True(AutoInstallConfigs.Write(file, "/opt/i", "0462,0463", "0100", "", "/w", "/p", "menu", true));
            var c = AutoInstallConfigs.Read(file);
            Assert.Equal(("/opt/i", "0462,0463", "0100", "", "/w", "/p", "menu", true),
                (c.InstallPath, c.SoftCodes, c.EnvSoftCodes, c.ReboootCommand, c.InstallerPath, c.PackagePath, c.MenuApplication, c.SharedDekispartFolder));
            File.WriteAllText(file, "<InstallInfo><InstallPath>/opt/i</InstallPath></InstallInfo>");
            // A file that lacks the other elements reads as null, as does a file that does not
            // exist.
            Assert.Null(AutoInstallConfigs.Read(file));
            Assert.Null(AutoInstallConfigs.Read(file + ".none"));
        }

        [Fact]
        public void DssWebInsDownloader_DownloadsByName_ChecksHash_AndRewrites()
        {
            var content = Encoding.UTF8.GetBytes("<Area v='1'/>");
            File.WriteAllBytes(Path.Combine(fx.DataDir, "blob", "setting", "AreaSetting.xml"), content);
            var files = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "files.json")));
            files.Add(Newtonsoft.Json.Linq.JObject.Parse("{'Kind':'Setting','FileName':'AreaSetting.xml','SoftCode':'0000','Version':'1.0.0','Release':2,'BlobContainsPath':'setting'}"));
            // The AreaSetting.xml entry is appended to files.json again after the blob's content
            // is replaced.
            File.WriteAllText(Path.Combine(fx.DataDir, "files.json"), files.ToString());
            var oldWork = UpdateInfoManager.WorkDirectory;
            UpdateInfoManager.WorkDirectory = Path.Combine(InstallTestData.TempDir(), "Installer");
            try
            {
                // With a matching hash, Downloaded is false until Download runs and true
                // afterwards.
                var ok = new DssWebInsDownloader("AreaSetting.xml", Md5(content), "", "Setting", "AreaSetting.xml", null);
                Assert.False(ok.Downloaded);
                Assert.True(ok.Download());
                Assert.True(ok.Downloaded);
                // A downloader given a hash that differs from the file's is not counted as
                // downloaded.
                var mismatch = new DssWebInsDownloader("AreaSetting.xml", "00112233445566778899aabbccddeeff", "", "Setting", "AreaSetting.xml", null);
                Assert.False(mismatch.Downloaded);
                // 書き戻しは BOM 付き UTF-8
                var rewritten = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("<Area v='2'/>")).ToArray();
                // Options are name|value pairs separated by "|": replace v='1' with v='2', and
                // give the expected hash of the rewritten file, BOM included.
                var options = DssWebInsItem.GetOptionDictionary("Regex_Pattern|v='1'|Regex_Replace|v='2'|Regex_Replace_Hash|" + Md5(rewritten) + "|");
                var rewrite = new DssWebInsDownloader("AreaSetting.xml", Md5(content), "", "Setting", "AreaSetting.xml", options);
                Assert.True(rewrite.Download());
                Assert.True(rewrite.Downloaded);
                // The work folder is the temp folder's Installer, so the file lands in the temp
                // folder's Setting; ReadAllText drops the BOM.
                Assert.Equal("<Area v='2'/>", File.ReadAllText(Path.Combine(Directory.GetParent(UpdateInfoManager.WorkDirectory).FullName, "Setting", "AreaSetting.xml")));
            }
            finally
            {
                UpdateInfoManager.WorkDirectory = oldWork;
            }
        }

        [Fact]
        public void PdfManual_Download_HashMismatch_CopyTo_AndShortcut()
        {
            var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 test");
            Directory.CreateDirectory(Path.Combine(fx.DataDir, "blob", "pdf"));
            File.WriteAllBytes(Path.Combine(fx.DataDir, "blob", "pdf", "a.pdf"), pdf);
            var install = InstallTestData.TempDir();
            // Two entries: 操作 inside App 施工 with the right hash, and a top-level 概要 with hash
            // "00". Their names become "施工：操作" and "概要".
            var elms = XElement.Parse("<M><App name='施工'><File value='a.pdf' name='操作' hash='" + Md5(pdf) + "'/></App><File value='a.pdf' name='概要' hash='00'/></M>").Elements().ToArray();
            var item = new PdfManualItem(new PdfManualItem.UsingProps(fx.Server.BaseUrl + "/blob/pdf/", "マニュアル", elms, s => install), "0470");
            Assert.Equal(new[] { "施工：操作", "概要" }, item.Select(s => s.Name));
            Assert.True(item[0].Download(n => true));
            Assert.True(item[0].Downloaded);
            // The hash "00" does not match the served file, so this download fails.
            Assert.False(item[1].Download(n => true));
            var to = InstallTestData.TempDir();
            // Only the downloaded file is copied, to マニュアル/施工 under the target folder.
            Assert.True(item.CopyTo(to, Path.Combine(install, "マニュアル"), out var error));
            Assert.Equal(pdf, File.ReadAllBytes(Path.Combine(to, "マニュアル", "施工", "a.pdf")));
            // WScript.Shell は COM（Mono では作れない）
            Assert.False(item.CreateShortCut(install));
        }

        [Fact]
        public void CDMenu_HandOff_WritesRegistryAndTempFile()
        {
            CDMenuUtils.Enabled = true;
            // The folder is stored with a trailing backslash, both in the Continuation key and as
            // the temp file's first line; the temp file's name goes into the Temp key.
            CDMenuUtils.MakeInstallSetting("/opt/ks");
            Assert.Equal("/opt/ks\\", RegUtil.GetSZ(RegUtil.OpenCUSwSubKey("Lormedor Continuation", false), "Install Folder"));
            Assert.Equal(Path.GetFileName(CDMenuUtils.TempFile), RegUtil.GetSZ(RegUtil.OpenCUSwSubKey("Lormedor Continuation Temp", false), "FileName"));
            Assert.Equal("/opt/ks\\", File.ReadAllLines(CDMenuUtils.TempFile)[0]);
            CDMenuUtils.DeleteInstallSetting();
            CDMenuUtils.DeleteTempRegistry();
            // After both deletes, neither key can be opened any more.
            Assert.Null(RegUtil.OpenCUSwSubKey("Lormedor Continuation", false));
            Assert.Null(RegUtil.OpenCUSwSubKey("Lormedor Continuation Temp", false));
            CDMenuUtils.Enabled = false;
            // While Enabled is false, MakeInstallSetting writes nothing, so the key is still
            // absent.
            CDMenuUtils.MakeInstallSetting("/opt/ks");
            CDMenuUtils.Enabled = true;
            Assert.Null(RegUtil.OpenCUSwSubKey("Lormedor Continuation", false));
        }

        /// <summary>
        /// 起動（AppAreaIns）: 無償インストール（無償の製品・KS データバンク・マニュアルだけ）・プロテクター無しで ID 無し（拒否）・
        /// ID 認証後のキーコード（拒否）・オフラインのファイル不足。完了まで進むときは、ニュースの索引から地域（東北）を選び、
        /// 選んだ製品を順にインストールし、マニュアルをインストール先へダウンロードする
        /// </summary>
        [Theory]
        [InlineData("/freeinstall", "", "無償オプションではないため選択しません: 0462", 0, "InsFree.exe,InsKsDataBank.exe")]
        [InlineData("", "", "「キャンセル」ボタンをクリックしてください。", 2, "")]
        [InlineData("", U, "キーコード ダウンロードに失敗しました。 (KCD_AUTHENTICATION)", 0, "InsSetup.exe,InsSetupW.exe,InsArea2.exe,InsFree.exe,InsKsDataBank.exe")]
        [InlineData("/package=", "", "オフラインでインストールを行うためのファイルが不足しています。", 1, "")]
        public void Start_RunsFlowFromUnattendedFile(string option, string userId, string expected, int exitCode, string installed)
        {
            // Row values: command-line option, user ID, expected output text, exit code, and the
            // setups expected in install.log.
            var dir = PrepareStart();
            var output = "";
            WithIds(userId, userId == "" ? "" : S, () =>
            {
                // "/package=" gets the temporary folder appended; a support ID is only passed
                // along with a user ID.
                Assert.Equal(exitCode, Start("\"" + Path.Combine(dir, "AutoInstall.xml") + "\" " + (option == "/package=" ? option + dir : option), out output));
            });
            Assert.Contains(expected, output);
            // The line for area 0602 appears only in runs that installed something.
            Assert.Equal(installed != "", output.Contains("0602 地域（東北）"));
            Assert.Equal(installed, Installed(dir));
            // The manual is downloaded to the install folder only when the run exits with 0.
            Assert.Equal(exitCode == 0, File.Exists(Path.Combine(dir, "install", "マニュアル", "manual.pdf")));
        }

        /// <summary>
        /// 再起動を求めたインストーラ（再起動後の続行を RunOnce に登録した）で止め、それを再開し残り（選んだマニュアルも）だけをインストールするよう
        /// RunOnce と無人インストール設定に書く。再起動後（RunOnce の値は Windows が消してから実行する）の再開は、そのインストーラと残りだけを実行する
        /// （無償インストールでは残りのうち無償のものだけ）
        /// </summary>
        [Fact]
        public void Start_RebootRequest_ResumesThatInstaller_ThenTheRest()
        {
            // A new temporary folder holds the unattended file, the offline marker and executable
            // copies of every setup script.
            var dir = PrepareStart();
            var work = Path.Combine(dir, "work");
            const string runOnce = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
            try
            {
                // Mono の登録は遅れてファイルに書かれる: 子プロセスが読めるよう書き出す
                using (var key = Registry.CurrentUser.CreateSubKey(runOnce))
                {
                    // With this value present, running InsFree.exe looks like a request to reboot;
                    // Flush makes the value readable by the child process.
                    key.SetValue("InstallTest", "\"" + work + "\\InsFree.exe\" /resume");
                    key.Flush();
                }
                // Exit code 3, and only InsFree.exe has run.
                Assert.Equal(3, Start("\"" + Path.Combine(dir, "AutoInstall.xml") + "\" /freeinstall", out var output));
                Assert.Equal("InsFree.exe", Installed(dir));
                string command;
                using (var key = Registry.CurrentUser.CreateSubKey(runOnce))
                {
                    // AppAreaIns registered its own restart command under REGVAL_DWI_REBOOT. Both
                    // values are removed here, as Windows does before it runs RunOnce entries.
                    command = (string)key.GetValue(CommandLineConsts.REGVAL_DWI_REBOOT);
                    key.DeleteValue(CommandLineConsts.REGVAL_DWI_REBOOT);
                    key.DeleteValue("InstallTest");
                }
                Assert.EndsWith("\"/restartApp=" + work + "\\InsFree.exe\"", command);
                var restart = Path.Combine(dir, "AutoInstall.restart.xml");
                // The restart file lists only what remains: 0700 and 0850.
                Assert.Equal("0700,0850", AutoInstallConfigs.Read(restart).SoftCodes);
                // 無償インストールの再開でも無償でない製品（0462）は選ばない
                File.WriteAllText(restart, File.ReadAllText(restart).Replace(">0700,", ">0462,0700,"));
                // The arguments start at the opening quote after the quoted executable path.
                Assert.Equal(0, Start(command.Substring(command.IndexOf("\" \"") + 2), out output));
                Assert.Contains("無償オプションではないため選択しません: 0462", output);
                // The resume runs InsFree.exe again and then the KS data bank setup, and it
                // reports the manual.
                Assert.Equal("InsFree.exe,InsFree.exe,InsKsDataBank.exe", Installed(dir));
                Assert.Contains("マニュアル:", output);
            }
            finally
            {
                using (var key = Registry.CurrentUser.CreateSubKey(runOnce))
                {
                    key.DeleteValue(CommandLineConsts.REGVAL_DWI_REBOOT, false);
                    key.DeleteValue("InstallTest", false);
                }
            }
        }

        /// <summary>起動（AppAreaIns）: サーバーに接続できないときはメッセージボックスを出さず、メッセージを出してすぐ終わる</summary>
        [Fact]
        public void Start_ServerDown_EndsAtOnceWithMessage()
        {
            var dir = PrepareStart();
            var output = "";
            // With the server down, the process exits with 1 and prints MESSAGE_CLOSE_BACKFIRST.
            fx.WithServerDown(() => Assert.Equal(1, Start("\"" + Path.Combine(dir, "AutoInstall.xml") + "\" /freeinstall", out output)));
            Assert.Contains(MessageConsts.MESSAGE_CLOSE_BACKFIRST, output);
        }

        /// <summary>
        /// 起動のための一時フォルダー: 無人インストール設定（0462・無償 0801・マニュアル 0850・KS データバンク 0700）、
        /// 一覧のハッシュと合うダウンロード済みのインストーラ（そのまま実行する。ダウンロードしたファイルには実行属性が無い）、オフラインの印
        /// </summary>
        private static string PrepareStart()
        {
            var dir = InstallTestData.TempDir();
            var work = Path.Combine(dir, "work");
            // Installs into dir/install the codes 0462, 0801, 0850 and 0700, with the work folder
            // as the package path.
            AutoInstallConfigs.Write(Path.Combine(dir, "AutoInstall.xml"), Path.Combine(dir, "install"), "0462,0801,0850,0700", "", "", work, "", "", false);
            // An empty file with this name marks the folder as an offline install.
            File.WriteAllText(Path.Combine(dir, CommandLineConsts.OFFLINE_APPINS), "");
            Directory.CreateDirectory(work);
            foreach (var setup in InstallTestData.Setups)
            {
                File.WriteAllBytes(Path.Combine(work, setup), InstallTestData.SetupBytes);
            }
            // WriteAllBytes leaves no execute bit, so the scripts need chmod before they can run.
            Process.Start("chmod", "+x " + string.Join(" ", InstallTestData.Setups.Select(f => "\"" + Path.Combine(work, f) + "\""))).WaitForExit();
            return dir;
        }

        private int Start(string arguments, out string output)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(fx.ExeDir, "AppAreaIns.exe") + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // MONO_IOMAP=all lets the child resolve backslash paths and differently cased names on
            // Mono.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // All output is read before WaitForExit so that a full pipe cannot stall the
                // child; the wait gives up after 60 seconds.
                output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return p.ExitCode;
            }
        }

        private static string Installed(string dir)
        {
            var log = Path.Combine(dir, "work", "install.log");
            // The first word of each log line is the setup's file name, e.g. "InsFree.exe /S"
            // becomes "InsFree.exe"; no log gives "".
            return File.Exists(log) ? string.Join(",", File.ReadAllLines(log).Select(l => l.Split(' ')[0])) : "";
        }
    }
}
