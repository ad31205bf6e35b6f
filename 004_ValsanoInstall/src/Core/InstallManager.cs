/*
 * Holds the installer's process-wide state in one static class: the parsed configuration, the
 * product list, mode flags and the file locations that differ between online and offline installs.
 * Configuration text is read lazily, either from the offline info file or from the server, and
 * each of the two config objects is cached on its first successful load. LoadApplicationList fills
 * AppList from the update-info data. UpdateCheck then sets each item's check state from the
 * products the user owns and snapshots it as DefaultCheck, which the SetSubInstallerCheck
 * overloads read later. Most path properties choose between a server URI and a file under the work
 * directory by IsOffline_Install, so that flag and InstallerPath must be set before they are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Valsano.Install.Common.Utils;
using Valsano.Install.Dss;
using Valsano.Install.Model;
using Valsano.Install.Utils;
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Common.Library;
using LorbeTra.Command;
using LorbeTra.Common.Utils;
using System.Windows.Forms;
using KsInstallEnvironment = LorbeTra.Common.Library.DllStatic;

namespace Valsano.Install.Core
{
    // ※全体で利用する各種設定データ等を担う
    public static class InstallManager
    {
        #region member

        /// <summary>
        /// Cache for the AppAreaInsConfigs property. It stays null until a load succeeds, so an
        /// aborted online fetch is tried again on the next read.
        /// </summary>
        private static AppAreaInsConfigs _appSetting = null;

        /// <summary>
        /// Cache for the InstallUtilsConfigs property. It is filled from the same source text as
        /// _appSetting but parsed into its own type.
        /// </summary>
        private static InstallUtilsConfigs _installUtilsConfigs = null;

        // ビューアー系のチェック状態を初期化済みか
        private static bool IsInitializeCheck = false;

        // 無償オプションチェック（無償オプションインストール）
        private static bool _isFreeInstall = false;

        #endregion

        #region ==== プロパティ ====

        // 各モジュールで個別に保持される設定データ(XML)

        /// <summary>
        /// 設定ファイル名
        /// </summary>
        public static AppAreaInsConfigs AppAreaInsConfigs
        {
            // Lazy load. Offline, the existing-info file at InfoPath is read as Shift_JIS; online,
            // the config text comes from InstallUtilsManager. The parsed object is cached only
            // when text was obtained, and changing IsOffline_Install later does not reload it.
            get
            {
                if (_appSetting != null)
                {
                    return _appSetting;
                }
                string sData = null;
                if (IsOffline_Install)
                {
                    // オフライン…既存情報テキスト
                    using (StreamReader reader = new StreamReader(InfoPath, Encoding.GetEncoding("Shift_JIS")))
                    {
                        sData = reader.ReadToEnd(); // ファイルの中身を取得
                        reader.Close();
                    }

                }
                else
                {
                    // サーバーより、INESTALLER_CONFIG.XMLを取得

                    sData = InstallUtilsManager.GetConfigData();

                    // 中断
                    if (sData == null)
                    {
                        // Nothing is cached on this path, so the next read of the property asks
                        // the server again.
                        return null;
                    }
                }

                sData = TextUtility.ToStr(sData);


                _appSetting = new AppAreaInsConfigs(sData, "");

                return _appSetting;

            }
        }

        /// <summary>
        /// 設定ファイル名
        /// </summary>
        public static InstallUtilsConfigs InstallUtilsConfigs
        {
            // Same load sequence as AppAreaInsConfigs. Each property fetches and reads the source
            // on its own, so the first access of each costs one file read or one server request.
            get
            {
                if (_installUtilsConfigs != null)
                {
                    return _installUtilsConfigs;
                }
                string sData = null;
                if (IsOffline_Install)
                {
                    // オフライン…既存情報テキスト
                    using (StreamReader reader = new StreamReader(InfoPath, Encoding.GetEncoding("Shift_JIS")))
                    {
                        sData = reader.ReadToEnd(); // ファイルの中身を取得
                        reader.Close();
                    }

                }
                else
                {
                    // サーバーより、INESTALLER_CONFIG.XMLを取得

                    sData = InstallUtilsManager.GetConfigData();

                    // 中断
                    if (sData == null)
                    {
                        return null;
                    }
                }

                sData = TextUtility.ToStr(sData);


                _installUtilsConfigs = new InstallUtilsConfigs(sData);

                return _installUtilsConfigs;

            }
        }

        // 製品群のリスト
        public static AppList AppList { get; private set; } = null;

        // プロテクタ管理
        public static ProtectorManager ProtectorManager { get; private set; } = null;

        // アプリ保有のライセンスリスト
        public static string[] SoftOrder { get; set; } = new string[] {};


        // 使用許諾契約書を同意したか
        public static bool IsLicenseAgreement
        {
            get;
            set;
        }

        // インストーラを再起動するか
        // 再起動の判断は現在の処理に伴って変わるから、値を設定する時は、十分変数の作用範囲に注意すること。
        public static bool IsRestart
        {
            get;
            set;
        }

        /// <summary>
        /// 起動時に受け取った起動パラメータ
        /// </summary>
        public static string[] Arguments
        {
            get;set;
        }

        #region ==== オフラインインストール関連 ====

        /// <summary>
        /// Switches nearly every path property below between server locations and files under
        /// UpdateInfoManager.WorkDirectory. The paths are evaluated on each access, but the two
        /// config caches are not.
        /// </summary>
        public static bool IsOffline_Install { get; set; }

        /// <summary>
        /// Read by IsAuthMaintenance: when this is true, the maintenance check runs even in offline
        /// mode.
        /// </summary>
        public static bool IsOffline_EditionDownload { get; set; }

        /// <summary>
        /// 無償オプションインストールかどうか
        /// true = 無償オプション では非: false (FreeInstall=true == GENE未保有)
        /// </summary>
        public static bool IsFreeInstall
        {
            get
            {
                return _isFreeInstall;
            }
            // Setting the flag also sets the GENE usage mode: true maps to UseGENE.Any and false
            // to UseGENE.Force. Because the static constructor assigns false through this setter,
            // the mode is Force at startup.
            set
            {
                _isFreeInstall = value;
                AuthAndGetBuyApps.SetGeneUsage(_isFreeInstall ? AuthAndGetBuyApps.UseGENE.Any : AuthAndGetBuyApps.UseGENE.Force);
            }
        }

        /// <summary>
        /// オンライン無償オプションインストールかどうか
        /// </summary>
        public static bool IsOnLineFreeInstall
        {
            get
            {
                // Offline mode always yields false, whatever IsFreeInstall holds.
                if (IsOffline_Install)
                {
                    return false;
                }

                return IsFreeInstall;
            }

        }

        /// <summary>
        /// GENEを使用した認証で、サポートIDの入力が必須かのフラグ→GENE未保有の場合に使用
        /// </summary>
        public static bool IsSupportIdEntered
        {
            get
            {
                // A free install reports false even when a masked support ID is stored. Otherwise
                // the result is true only for a non-empty masked ID.
                if (IsFreeInstall) { return false; }
                return !string.IsNullOrEmpty(UserSetting.UserSupportID_Masked);
            }
        }

        /// <summary>
        /// メイン(=配下にサブインストーラ)になっているソフト(アプリ)か
        /// </summary>
        public static bool IsTopMenyItem
        {
            get;
            set;
        }

        /// <summary>
        /// true-GENE使用ユーザー false-非GENE使用ユーザー
        /// </summary>
        public static bool IsUsedGENE
        {
            get;
            set;
        }

        /// <summary>
        /// サポートIDを明示する。
        /// 無償オプションインストールの場合は無償オプションインストールを表示する。
        /// </summary>
        public static string SupportIdText
        {
            get
            {
                // Starts with the free-install caption and replaces it with the masked ID only for
                // a non-free install that has a non-empty ID. A non-free install without an ID
                // therefore also shows the caption.
                var retResult = MessageConsts.DIALOG_FREEINSTALL_TEXT;
                if (!IsFreeInstall)
                {
                    if (!string.IsNullOrEmpty(UserSetting.UserSupportID_Masked))
                    {
                        retResult = UserSetting.UserSupportID_Masked;
                    }
                }

                return retResult;
            }
        }

        /// <summary>
        /// ライセンス規約ファイル 参照先
        /// </summary>
        public static string LicenseUri
        {
            get
            {
                // Online, the URI comes from the server config; offline, it is a fixed file name
                // under the work directory. The other terms properties below follow the same
                // pattern.
                return !IsOffline_Install ? AppAreaInsConfigs.DssLicense_Uri : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_LICENCEPATH);
            }
        }

        /// <summary>
        /// KsDataBankライセンス規約ファイル 参照先
        /// </summary>
        public static string KsDataBankTermsUri
        {
            get
            {
                return !IsOffline_Install ? AppAreaInsConfigs.KsDataBank_Terms_Uri : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_KSDATABANK_TERMSPATH);
            }
        }

        /// <summary>
        /// NetLicenseライセンス規約ファイル 参照先
        /// </summary>
        public static string NetLicenseLicenseUri
        {
            get
            {
                return !IsOffline_Install ? AppAreaInsConfigs.NetLicense_License_Uri : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_NETLICENSE_LICENSEPATH);
            }
        }

        /// <summary>
        /// インストールサイト利用規約 設定ファイル参照先
        /// </summary>
        public static string InstallTermsSetting
        {
            get
            {
                return !IsOffline_Install ? AppAreaInsConfigs.InstallTermsSettings_Uri : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_TERMSPATH_SETTING);
            }
        }

        /// <summary>
        /// インストールサイト利用規約 DLL 参照先
        /// </summary>
        public static string InstallTermsDLL
        {
            get
            {
                return !IsOffline_Install ? AppAreaInsConfigs.InstallTerms_Uri : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_TERMSPATH_DLL);
            }
        }



        /// <summary>
        /// エリア定義ファイル 参照先
        /// </summary>
        public static string AreaUri
        {
            get
            {
                // Online there is no local area definition file, so null is returned.
                // CanOffline_Install reads this only in offline mode.
                return !IsOffline_Install ? null : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_AREAPATH_XML);
            }
        }

        /// <summary>
        /// エリア定義ファイル 参照先
        /// </summary>
        public static string AreaPath
        {
            get
            {
                // Online, definitions are read from the News\Area folder under the common data
                // path; offline, they are read from the work directory.
                return !IsOffline_Install ? KsInstallEnvironment.Path_AD_Common + "News\\Area\\" : Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_AREAPATH);
            }
        }

        /// <summary>
        /// エリア定義ファイル 設定保存先
        /// </summary>
        public static string AreaPath_SaveSetting
        {
            get
            {
                // This is always the common-folder location in both modes, so settings are saved
                // to the same place even when the definitions were read from the offline work
                // directory.
                return KsInstallEnvironment.Path_AD_Common + "News\\Area\\";
            }
        }


        /// <summary>
        /// UPDATE_INFOファイル 参照先(Dll化されたマスタシート)
        /// </summary>
        public static string UpdateInfoXML
        {
            get
            {
                if (IsOffline_Install)
                {
                    return Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_UPDATEINFOPATH_DLL);
                }
                else
                {
                    // Every online read of this property downloads the update-info file again into
                    // the installer work folder and returns the local path. Callers should read it
                    // once and keep the result.
                    DownloadCommand dld = new DownloadCommand();

                    string urlPath = null;
                    string acp = null;
                    // GetGENE supplies urlPath and acp, which are passed straight to DownloadFile
                    // together with the fixed update-info file name.
                    AuthAndGetBuyApps.GetGENE(out urlPath, out acp);

                    // インストーラの作業用ディレクトリ(サーバからファイル取得)
                    string savePath = Path.Combine(KsInstallEnvironment.Path_AD_Lormedor, KsInstallEnvironment.Dir_DssWebIns, KsInstallEnvironment.Dir_Installer);

                    // サーバーから該当ファイルをローカルPCへDL
                    dld.DownloadFile(null, urlPath, acp, UpdateInfoCommand.UPDATE_INFO_FILE_NAME, savePath, false, HostSelector.IsDevMode());

                    return Path.Combine(savePath, UpdateInfoCommand.UPDATE_INFO_FILE_NAME);      // オンラインではローカルPCへのDL先を返す
                }
            }
        }

        /// <summary>
        /// 環境構築Part参照先
        /// </summary>
        public static string EnvDekispartPath
        {
            get
            {
                // Online, the environment package folder sits under the common data path; offline,
                // everything is expected directly in the work directory. The two properties below
                // follow the same pattern.
                return !IsOffline_Install ? Path.Combine(KsInstallEnvironment.Path_AD_Lormedor, "DssWebIns\\env_dekispart\\") : UpdateInfoManager.WorkDirectory;
            }
        }

        /// <summary>
        /// プロテクタツールインストーラ参照先
        /// </summary>
        public static string ProtectorToolPath
        {
            get
            {
                return !IsOffline_Install ? Path.Combine(KsInstallEnvironment.Path_AD_Lormedor, "DssWebIns\\ProtectorTool\\") : UpdateInfoManager.WorkDirectory;
            }
        }

        /// <summary>
        /// プロテクトサーバーインストーラ参照先
        /// </summary>
        public static string ProtectServerInstallerPath
        {
            get
            {
                return !IsOffline_Install ? Path.Combine(KsInstallEnvironment.Path_AD_Lormedor, "DssWebIns\\ProtectServer\\") : UpdateInfoManager.WorkDirectory;
            }
        }


        /// <summary>
        /// オフラインインストール 利用可能
        /// </summary>
        public static bool CanOffline_Install
        {
            get
            {
                // Online this is always true. Offline, six files must all exist: the license, both
                // install-terms files, the area XML, the update-info DLL and the file named by
                // OFFLINE_APPINS. Because the ternary evaluates UpdateInfoXML only in the offline
                // branch, this check never starts a download.
                return !IsOffline_Install ? true : (File.Exists(LicenseUri) && File.Exists(InstallTermsSetting) && File.Exists(InstallTermsDLL) && File.Exists(AreaUri) && File.Exists(UpdateInfoXML) && File.Exists(Path.Combine(UpdateInfoManager.WorkDirectory, CommandLineConsts.OFFLINE_APPINS)));
            }
        }

        /// <summary>
        /// 既存情報テキスト 参照先
        /// </summary>
        public static string InfoPath
        {
            get
            {
                // The path is joined by plain concatenation rather than Path.Combine, so any
                // separator between WorkDirectory and OFFLINE_INFOPATH_DAT must already be part of
                // one of them. Online the result is null.
                return !IsOffline_Install ? null : (UpdateInfoManager.WorkDirectory + CommandLineConsts.OFFLINE_INFOPATH_DAT);
            }
        }


        /// <summary>
        /// インストーラパスの決定(Argumentから設定)
        /// </summary>
        public static string InstallerPath
        {
            // Alias for UpdateInfoManager.WorkDirectory; setting it moves every offline path
            // above, including InfoPath.
            get { return UpdateInfoManager.WorkDirectory; }
            set { UpdateInfoManager.WorkDirectory = value; }
        }

        /// <summary>
        /// 各アプリパッケージのダウンロードパス
        /// </summary>
        public static string PackagePath { get; set; }

        /// <summary>
        /// 各アプリ個別でダウンロードするパス
        /// </summary>
        public static string DownLoadPath { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Runs once before the first use of the class and puts every flag into its online,
        /// non-free default. The config caches stay null and load on first access, while the
        /// product list and protector manager are created here.
        /// </summary>
        static InstallManager()
        {
            IsInitializeCheck = false;
            _isFreeInstall = false;
            Arguments = null;
            IsLicenseAgreement = false;
            IsFreeInstall = false;
            IsRestart = false;
            IsOffline_Install = false;
            _appSetting = null;
            _installUtilsConfigs = null;
            ProtectorManager = new ProtectorManager();
            AppList = new AppList();
            // Because this runs in the static constructor, it happens before any server request
            // made through this class.
            SecurityProtocolTypeExtensions.Add_TLS11_TLS12();
        }

        #region ==== public method ====

        /// <summary>
        /// DssUpdateInfoManagerからEXEの一覧情報を取得する。
        /// </summary>
        public static bool LoadApplicationList(bool reload = false)
        {
            // Loads only when the list is empty or a reload is requested. Repeated calls with
            // reload false change nothing and return true.
            if ((AppList.Items).Count() == 0 || reload == true)
            {

                // In online mode this property read downloads the file first.
                var file = UpdateInfoXML;
                if (file != null)
                {
                    string sData = null;
                    using (StreamReader reader = new StreamReader(file, Encoding.GetEncoding("Shift_JIS")))
                    {
                        sData = reader.ReadToEnd(); // ファイルの中身を取得
                        reader.Close();
                    }

                    sData = TextUtility.ToStr(sData);

                    // A file whose text is not valid XML throws here, before anything is added to
                    // AppList.
                    XElement xml = XElement.Parse(sData);

                    // オフライン用のクエリをDLLに持たせているため（UpdateInfoManager.IsDllFormat）ローカルにXMLファイルを作成する
                    file = TempFileUtil.CreateTempFile(null, "xml", false);
                    // The temp copy is what UpdateInfoManager.Download receives, and it is the
                    // file the finally block deletes. The downloaded or offline source file is
                    // left in place.
                    xml.Save(file);
                }

                try
                {
                    var _rc = UpdateInfoManager.Download(true, false, file);

                    // Any state other than SUCCESS returns false without calling AppList.Load; the
                    // temp file is still removed by the finally block.
                    if (_rc != UpdateInfoManager.DownloadState.SUCCESS)
                    {
                        return false;
                    }
                }
                finally
                {
                    // 一時ファイルを削除する
                    if (file != null)
                    {
                        File.Delete(file);
                    }
                }

                // Fills AppList from the data that Download prepared. The lookups and additions
                // below depend on these items being present.
                AppList.Load();

                // Adds a display suffix to the item whose SoftCode matches the configured code. If
                // no such item was loaded, nothing changes; the next lookup works the same way.
                IInstallItem item = AppList.Items.FirstOrDefault(c => c.SoftCode == AppAreaInsConfigs.SoftCode_Bbeditor);
                if (item != null)
                {
                    item.AddText = "：SiteBox無償オプション";
                }

                IInstallItem item2 = AppList.Items.FirstOrDefault(c => c.SoftCode == AppAreaInsConfigs.SoftCode_TeamViewer);
                if (item2 != null)
                {
                    item2.AddText = "：リモートサポート【外部サービス】";
                }

                // AppListにKSデータバンク情報を追加する
                AppList.Add(new KsDataBankItem(new KsDataBankItem.UsingProps()
                {
                    PhpUrl = AppAreaInsConfigs.KsDataBankDownload_Uri,
                    SoftCode = AppAreaInsConfigs.SoftCode_KsDataBank,
                    PreconditionID = AppAreaInsConfigs.PreconditionID_KsDataBank,
                }, IsOffline_Install));

                // AppListにPdfManualInfoList情報を追加する
                AppAreaInsConfigs.PdfManualInfoList.ForEach(c => AppList.Add(new PdfManualItem(new PdfManualItem.UsingProps(AppAreaInsConfigs.PdfManualParent_Url, c.Attribute("name")?.Value, c.Elements().ToArray(), GetInstallFolder), c.Attribute("code")?.Value)));
            }

            // Also reached when no load was needed.
            return true;
        }

        /// <summary>
        /// インストールパスの取得
        /// </summary>
        public static String GetInstallFolder(string softCode = "")
        {
            // With no per-app download path set, the folder comes from InstallProcess for the
            // given soft code. Otherwise every soft code resolves to the work directory.
            if (String.IsNullOrEmpty(InstallManager.DownLoadPath))
            {
                return InstallProcess.Instance.GetInstallFolder(softCode);
            }
            else
            {
                return UpdateInfoManager.WorkDirectory;
            }
        }

        /// <summary>
        /// InstallAppListにDssWebIns情報を追加する
        /// </summary>
        public static void AddDssWebInsItem()
        {
            // The array is sized from DssWebIns_Info. index is captured by the lambda and advanced
            // once per entry, so each entry fills the next slot in order.
            DssWebInsItem.UsingProps[] props = new DssWebInsItem.UsingProps[AppAreaInsConfigs.DssWebIns_Info.Count];
            int index = 0;
            // Missing keys become empty strings, and Options stays null when there is no options
            // key. FileName is the last path segment of value; for example, a value ending in
            // /setup.exe gives setup.exe.
            AppAreaInsConfigs.DssWebIns_Info.ForEach(dwi =>
                props[index++] = new DssWebInsItem.UsingProps
                {
                    Url = dwi.ContainsKey("value") ? dwi["value"] : "",
                    Name = dwi.ContainsKey("name") ? dwi["name"] : "",
                    Path = dwi.ContainsKey("path") ? dwi["path"] : "",
                    FileName = dwi.ContainsKey("value") ? Path.GetFileName(dwi["value"].Replace(@" / ", @"\")) : "",
                    Hash = dwi.ContainsKey("hash") ? dwi["hash"] : "",
                    Size = dwi.ContainsKey("size") ? dwi["size"] : "",
                    Options = dwi.ContainsKey("options") ? GetOptionDictionary(dwi["options"]) : null
                });

            // All entries go into a single DssWebInsItem that is added to AppList.
            AppList.Add(new DssWebInsItem(props));
        }

        /// <summary>
        /// DssWebIns.Options取得：辞書化
        /// 辞書より、プロパティを取得
        /// </summary>
        /// <param name="strOptions"></param>
        /// <returns></returns>
        private static Dictionary<string, string> GetOptionDictionary(string strOptions)
        {
            // Parses the option string with DssWebInsItem's parser, then resolves an optional
            // Ref_Prop entry by reflection.
            Dictionary<string, string> retDic = DssWebInsItem.GetOptionDictionary(strOptions);

            if (retDic.ContainsKey("Ref_Prop"))
            {
                // Ref_Prop names a public string property of AppAreaInsConfigs, and its value
                // replaces the name; for example, Ref_Prop=DssLicense_Uri becomes the license URI
                // from the config. An unknown name, or a property whose type is not string, yields
                // an empty string.
                var retProp = typeof(AppAreaInsConfigs).GetProperty(retDic["Ref_Prop"], typeof(String));
                retDic["Ref_Prop"] = retProp == null ? "" : retProp.GetValue(AppAreaInsConfigs, null) as string;
            }

            return retDic;
        }


        #region アップデート情報処理

        /// <summary>
        /// 指定されたホストから以下の情報を取得し、AppListの既定選択状態を設定
        /// ・製品ごとのメンテナンス情報
        /// ・製品ごとのバージョンチェック
        /// </summary>
        public static void UpdateCheck(string userID, string supportID)
        {
            var supportInfo = new UserSupportInfoCommand();

            // Offline, the update check is best effort: it returns silently when the server cannot
            // be reached or either ID is empty, leaving every check state and DefaultCheck
            // untouched. Online, the query always runs.
            if (IsOffline_Install)
            {
                // ネットワークが引ければの条件下でマスタ側との差分を校正する
                if (!InstallUtilsManager.IsAccessible())
                {
                    return;
                }

                if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(supportID))
                {
                    return;
                }
            }

            // The server returns the owned product codes as one comma-separated string; for
            // example, "X,Y" yields two codes, each compared exactly with SoftCode.
            var apps = supportInfo.ProductCodes(userID, supportID, true, HostSelector.IsDevMode()).Split(',');

            foreach (var item in AppList.Items)
            {
                // Only items matched by the app or viewer pattern are touched; all other items
                // keep their current check.
                if (IsAppItem(item) || IsViewerItem(item))
                {
                    // 製品群(ビュワーソフト以外)・・・端末が該当ライセンスを保有していれば選択状態する
                    if (apps.Contains(item.SoftCode))
                    {
                        item.Check = true;      // チェックを入れる
                    }

                    // システムに定義されたチェックグループ情報で他アプリをチェックオン、行追加
                    if (item.Check && InstallUtilsConfigs.CheckGroup.ContainsKey(item.SoftCode))
                    {
                        // A checked item sets every soft code in its CheckGroup entry to checked.
                        // Grouped items later in the loop are then already checked and spread
                        // their own groups in turn.
                        InstallUtilsConfigs.CheckGroup[item.SoftCode].ToList().ForEach(c => { AppList.Items.FirstOrDefault(i => i.SoftCode == c).Check = item.Check; });
                    }

                    // ビューアー系
                    // 選択した製品の次に続けて追加される製品、他は何もしない
                    if (AppAreaInsConfigs.SoftCode_EnvInstall.Contains(item.SoftCode))
                    {
                        // Items listed in SoftCode_EnvInstall end up checked whether or not they
                        // are owned. This step runs after the group step, so in this pass it does
                        // not spread to their groups.
                        item.Check = true;
                    }
                }
            }

            // 個別インストーラ用のチェック条件を設定
            SetSubInstaller(apps);

            // ひとたび製品群のチェックボックスを変更したら、デフォルトのチェック状態には戻れない
            foreach (var item in AppList.Items)
            {
                // SetSubInstaller has already run, so DefaultCheck records the final computed
                // state. SetSubInstallerCheck(true) later restores sub-installers from these
                // values.
                item.DefaultCheck = item.Check;
            }
        }

        /// <summary>
        /// 個別インストーラのチェック状態を、AppListに設定する
        /// </summary>
        /// <param name="buyApps"></param>
        private static void SetSubInstaller(string[] buyApps)
        {
            // Each sub-installer entry is checked exactly when at least one of its mains is among
            // the owned codes. This overrides any check set earlier in UpdateCheck, unchecking
            // included. Example: sub S with mains [M1, M2] and owned [M2] gives S checked; owned
            // [M3] gives S unchecked.
            var subApps = InstallUtilsConfigs.SubInstallerCheckInfo.GetItems(null);
            foreach (var subAppItem in subApps)
            {
                var refMainApps = subAppItem.Mains;

                var check = refMainApps.Any(c => buyApps.Contains(c));
                // Only app items that are not viewers can receive the value; a sub code with no
                // such item is skipped.
                var item = AppList.Items.FirstOrDefault(c => IsAppItem(c) && !IsViewerItem(c) && c.SoftCode == subAppItem.Sub);
                if (item != null)
                {
                    item.Check = check;
                }
            }

        }


        /// <summary>
        /// 聴診器と視診器の依存関係を制御する。
        /// </summary>
        public static void InitializationViewerItemCheck()
        {
            // The IsInitializeCheck guard makes the copy happen once per process, so repeat calls
            // do not overwrite later user changes.
            if (IsInitializeCheck)
            {
                return;
            }

            var itemStethoscope = AppList.Items.FirstOrDefault(c => c.SoftCode == AppAreaInsConfigs.SoftCode_Dsswin); //聴診器
            var itemVisiting = AppList.Items.FirstOrDefault(c => c.SoftCode == AppAreaInsConfigs.SoftCode_TeamViewer); //視診器

            // 選択
            var itemVisitingCheck = itemStethoscope;
            // The SoftCode_Dsswin item is the source. Each of the two dependent items copies its
            // Check only when both it and the source exist, and itemVisitingCheck is the same
            // reference as itemStethoscope.
            if (itemStethoscope != null &&
                itemVisiting != null)
            {
                itemVisiting.Check = itemVisitingCheck.Check;
            };

            var itemBbedtor = AppList.Items.FirstOrDefault(c => c.SoftCode == AppAreaInsConfigs.SoftCode_Bbeditor); //Bbedtor
            if (itemStethoscope != null &&
                itemBbedtor != null)
            {
                itemBbedtor.Check = itemStethoscope.Check;
            };

            // Set even when none of the items were found, so any later call returns at once.
            IsInitializeCheck = true;
        }

        #endregion

        /// <summary>
        /// 自社製品か
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsAppItem(IInstallItem item)
        {
            // The app, viewer and free-install tests are independent pattern matches on SoftCode,
            // so callers combine them, as in IsAppItem && !IsViewerItem.
            return AppAreaInsConfigs.Regex_AppList.IsMatch(item.SoftCode);
        }

        /// <summary>
        /// 視診器製品か
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsViewerItem(IInstallItem item)
        {
            return AppAreaInsConfigs.Regex_ViewerList.IsMatch(item.SoftCode);
        }

        /// <summary>
        /// 無償オプション製品か
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsFreeInstallItem(IInstallItem item)
        {
            return AppAreaInsConfigs.Regex_FreeInstallList.IsMatch(item.SoftCode);
        }

        #region --- ConstPlan ---

        /// <summary>
        /// 工事くん選択あるいはインストール済みかどうか
        /// </summary>
        /// <param name="installPath"></param>
        /// <returns></returns>
        public static bool IsInstallConstPlan(string installPath)
        {
            // True when the ConstPlan item is currently checked for install, or when its
            // executable already exists under installPath.
            return InstallManager.AppList.Items.Any(c => c.Check && c.SoftCode == InstallManager.AppAreaInsConfigs.SoftCode_ConstPlan) || System.IO.File.Exists(System.IO.Path.Combine(installPath, InstallManager.AppAreaInsConfigs.ExeFile_ConstPlan));
        }

        /// <summary>
        /// チェックされている工事くん+の全SubItemを工事帳票指定
        /// </summary>
        /// <param name="installPath"></param>
        /// <returns></returns>
        public static void CheckConstPlanTemplate(string installPath)
        {
            // An empty path returns without changing any sub-item.
            if (string.IsNullOrEmpty(installPath))
            {
                return;
            }

            var value = IsInstallConstPlan(installPath);

            // Only checked items are visited. In each, every sub-item whose name contains the
            // template keyword is set to the result, so those sub-items are unchecked when
            // ConstPlan is neither selected nor installed. Unchecked items keep their sub-items as
            // they are.
            foreach (var item in AppList.Items)
            {
                if (item.Check)
                {
                    foreach (InstallSubItem subItem in item)
                    {
                        if (!string.IsNullOrEmpty(subItem.Name) && subItem.Name.Contains(@"工事帳票"))
                        {
                            subItem.Checked = value;
                        }
                    }
                }
            }
        }

        #endregion


        #region 個別インストーラ

        /// <summary>
        /// 視診器と聴診器以外のAppList
        /// </summary>
        private static List<IInstallItem> _appListNotViewer
        {
            get
            {
                // Recomputed from the live AppList on each access, and the helpers below read it
                // repeatedly.
                return AppList.Items.Where(c => IsAppItem(c) && !IsViewerItem(c)).ToList();
            }
        }

        /// <summary>
        /// 視診器と聴診器以外で、個別インストーラのアプリのリスト
        /// </summary>
        private static List<IInstallItem> _subAppList
        {
            get
            {
                // The subset of app items, viewers excluded, that SubInstallerCheckInfo marks as
                // sub-installers.
                return _appListNotViewer.Where(c => InstallUtilsConfigs.SubInstallerCheckInfo.IsSubInstaller(c.SoftCode)).ToList();
            }
        }

        /// <summary>
        /// AppListの指定のチェック状態を設定するが、視診器、聴診器、無償ソフトは除外する
        /// </summary>
        /// <param name="value"></param>
        public static void SetSubInstallerCheck(bool value)
        {
            // With no sub-installer items in the list, nothing is changed.
            if (_subAppList.Count() == 0)
            {
                return;
            }

            if (value)
            {
                foreach (var item in _subAppList)
                {
                    // Turning on restores each sub to its default: it is checked when any of its
                    // mains had DefaultCheck from UpdateCheck, regardless of current Check.
                    // Example: sub S with mains [M1, M2], where M1's default was true but M1 is
                    // now unchecked, gives S checked.
                    var refMainSoftCodes = InstallUtilsConfigs.SubInstallerCheckInfo.GetMains(item.SoftCode);
                    var result = _appListNotViewer.Where(c => refMainSoftCodes.Contains(c.SoftCode)).Any(c => c.DefaultCheck);
                    item.Check = result;
                }
            }
            else
            {
                // Turning off clears every sub-installer, whatever its mains hold.
                _subAppList.ForEach(c => c.Check = false);
            }
        }

        /// <summary>
        /// AppListの指定のチェック状態を設定するが、視診器、聴診器、無償ソフトは除外する
        /// </summary>
        /// <param name="value"></param>
        public static void SetSubInstallerCheck(bool value, string mainSoftCode)
        {
            if (_subAppList.Count() == 0)
            {
                return;
            }

            // メインのソフトが所有する個別インストールリストを取出す
            var subApps = InstallUtilsConfigs.SubInstallerCheckInfo.GetItems(mainSoftCode);
            // A main that owns no sub-installers leaves everything unchanged.
            if (subApps.Count() == 0)
            {
                return;
            }

            // 設定する
            foreach (var subAppItem in subApps)
            {
                // スルーする条件
                if (!value && _appListNotViewer.Any(c => subAppItem.Mains.Contains(c.SoftCode) && c.Check == true))
                {
                    continue;
                }
                // Only items in _subAppList are affected; a sub code without a matching item is
                // skipped.
                var item = _subAppList.FirstOrDefault(c => c.SoftCode == subAppItem.Sub);
                if (item != null)
                {
                    item.Check = value;
                }
            }
        }

        /// <summary>
        /// パラメータの値で、サブインストーラのチェック状態を設定する
        /// </summary>
        /// <param name="softCode"></param>
        public static void SetSubInstallerCheck(string softCode)
        {
            if (_subAppList.Count() == 0)
            {
                return;
            }

            // This only ever checks: subs in softCode's CheckGroup become checked, while other
            // subs and any non-sub codes in the group are left alone.
            var list = InstallUtilsConfigs.CheckGroup[softCode].ToList();
            _subAppList.Where(c => list.Contains(c.SoftCode)).ToList().ForEach(c => c.Check = true);
        }


        #endregion

        #region 工事帳票＋個別インストーラ

        /// <summary>
        /// 工事くん+選択あるいはインストール済みかどうか
        /// </summary>
        /// <param name="installPath"></param>
        public static bool IsInstallConstPlanW(string installPath)
        {
            // Same rule as IsInstallConstPlan, using the ConstPlanW code and executable. A checked
            // item returns true before the file system is touched.
            if (InstallManager.AppList.Items.Any(c => c.Check && c.SoftCode == AppAreaInsConfigs.SoftCode_ConstPlanW))
            {
                return true;
            }

            // または、インストール済みか
            return System.IO.File.Exists(System.IO.Path.Combine(installPath, AppAreaInsConfigs.ExeFile_ConstPlanW));
        }

        /// <summary>
        /// チェックされている工事くん+の指定のSubItemをチェックする
        /// </summary>
        /// <param name="installPath"></param>
        /// <returns></returns>
        public static void CheckConstPlanWSpec(string installPath)
        {
            if (string.IsNullOrEmpty(installPath))
            {
                return;
            }

            // An empty path has already returned, so the file test inside uses a real folder.
            var value = IsInstallConstPlanW(installPath);

            foreach (var item in AppList.Items)
            {
                if (item.Check)
                {
                    foreach (InstallSubItem subItem in item)
                    {
                        // Both keywords must appear in the sub-item name; one alone is not enough.
                        // As with the template sub-items, non-matching sub-items and unchecked
                        // items are left as they are.
                        if (!string.IsNullOrEmpty(subItem.Name) && subItem.Name.Contains("水道・機械設備") && subItem.Name.Contains("施工管理基準"))
                        {
                            subItem.Checked = value;
                        }
                    }
                }
            }
        }

        #endregion

        #region メンテ－ナンス

        /// <summary>
        /// インストールが続行可能かどうか
        ///     ※オンラインモードの場合 : 残機情報が存在すれば「true」を返す
        ///     ※オフラインモードの場合 : 常に「true」を返す
        /// </summary>
        /// <param name="isClose">アプリケーションを閉じるかどうか</param>
        public static bool CanAccessServer(bool isClose = true)
        {
            // オフラインインストール
            //   メンテナンスは事前にチェック済みなので止めるメッセージを表示する必要なし
            //　WebApiが動かないためにアクセス可否の判定では常にtrue
            if (IsOffline_Install)
            {
                // Offline mode never queries the server here.
                return true;
            }

            return ForceCanAccessServer(isClose);
        }

        /// <summary>
        /// Queries server availability regardless of mode. On failure with isClose true, it shows
        /// the closing warning and calls Application.Exit, which asks the message loops to end but
        /// returns, so the caller still receives false. With isClose false it only reports.
        /// </summary>
        public static bool ForceCanAccessServer(bool isClose = true)
        {
            // サーバー状態を検証している
            var retResult = InstallUtilsManager.CanAccessServer();

            // サーバーがメンテナンス中でアクセスできない状態
            if (retResult == false && isClose == true)
            {
                MsgBox.ShowWrn(MessageConsts.MESSAGE_CLOSE_BACKFIRST);
                Application.Exit();
            }

            return retResult;
        }

        #endregion

        #endregion

        /// <summary>
        /// 指定ホストよりメンテナンス情報を取得する。
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="supportID"></param>
        /// <returns></returns>
        public static bool IsAuthMaintenance(string userID, string supportID, string mode)
        {
            // ※本当にオフラインインストーラーの場合、メンテチェックしない
            if (!IsOffline_Install || IsOffline_EditionDownload == true)
            {
                // Runs the check online, and also offline when IsOffline_EditionDownload is set.
                // Both out values are discarded because only the boolean is used.
                var result = new MaintenanceCommand().IsMaintenance(userID, supportID, HostSelector.IsDevMode(), out _, out _, false);       // 戻り値のみ必要
                return result;
            }
            // A plain offline install never reports maintenance.
            return false;
        }
    }
}
