/*
 * Manages which areas (groups) the install targets. DownloadAreaInfo either uses the offline area
 * file or downloads and extracts the online one, then calls ApplySelectedAreaList. That method
 * seeds the user's SaveSetting.xml from DefaultSetting.xml when it is missing, loads the
 * name-to-id map from TreeIndex.xml and reads the selected names. The ViewAreaName setter stores
 * the viewed area in the registry and, online, writes AreaView.css. DownloadAreaInfo must succeed
 * before the map and list are filled, and CheckUpdateInfo and the ViewAreaName setter read them,
 * so they depend on that earlier call.
 */
#region 使用的命名空間

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;

using Valsano.Install.Utils;
using Valsano.Install.Utils.DssUtils;

using Valsano.Install.Common.Utils;

using DLLImport = Valsano.Install.Dss.DLLImport;

using Valsano.Install.Core;

#endregion

namespace Valsano.Install.Forms.DssUtils
{
    /// <summary>
    /// 提供選擇組別的功能及資料
    /// </summary>
    public class SelectAreaController
    {
        #region 屬性

        /// <summary>
        /// 取得使用者手動選擇的組別
        /// </summary>
        public IList<string> SelectedAreaList { get; private set; }
        /// <summary>
        /// 取得組別列表檔(navi.dat解壓後的xml檔)的路徑
        /// </summary>
        public string AreaInfoFilePath
        {
            // Gives null until DownloadAreaInfo has marked success, so a caller never gets a path
            // before one has been chosen.
            get
            {
                if (!DownloadAreaInfoSuccess)
                {
                    return null;
                }
                else
                {
                    return this.areaInfoFilePath;
                }
            }
        }
        #endregion


        /// <summary>
        /// The other paths are built from this by plain string concatenation, so
        /// InstallManager.AreaPath has to end with a path separator for them to be valid.
        /// </summary>
        private string workPath;
        private string TreeIndex_Path;
        private string DefaultSetting_Path;
        private string SaveSetting_Path;
        /// <summary>
        /// Backing field for ViewAreaName. While it is null or empty, the next read reloads it from
        /// the registry.
        /// </summary>
        private string viewAreaName;
        /// <summary>
        /// Maps each orderer's name attribute to its id attribute. It stays null until
        /// ApplySelectedAreaList loads it, and ToDictionary throws if two orderers share a name.
        /// </summary>
        private Dictionary<string, string> AreaID_Name;

        /// <summary>
        /// 地域ID
        /// </summary>
        private static readonly string ChiikiID_CSV = TextUtility.ToStr("23f4a4890038370ddb8c18ba17d00e83d3dea731f177fa4e48bf276f0660eff3d654b61e6cad1e373ef3b3dd32756572ae4f1d4ac6ae47432ab34");
        /// <summary>
        /// 該地域支援的軟體
        /// </summary>
        private static readonly string ChiikiSupport_CSV = TextUtility.ToStr("4100b732d062c515115bed0b275bcf2b6e343a7d57e635311");
        /// <summary>
        /// 取得最新news資訊的URL
        /// </summary>
        private static readonly string UpdateCheckUri_News = HostSelector.Select("eb961c0e73a490bee94835569f0d682eea39e5f8b5d708087b1ab7062a312423e34", false);
        /// <summary>
        /// 取得所有軟體更新資訊的URL
        /// </summary>
        private static readonly string UpdateCheckUri_AppAll = HostSelector.Select("b0241a73fed0ac3a48461ad0d44bfe3659683ee973dfbb77347376768910ef7d", false);

        private string areaInfoFilePath;
        /// <summary>
        /// Set only by DownloadAreaInfo. It gates both AreaInfoFilePath and ApplySelectedAreaList.
        /// </summary>
        private bool DownloadAreaInfoSuccess;

        /// <summary>
        /// Only builds paths here. No file or registry is read until later calls.
        /// </summary>
        public SelectAreaController()
        {
            this.workPath = InstallManager.AreaPath;   //選組別的工作目錄

            var folderSetting = this.workPath + "setting\\";
            this.TreeIndex_Path = folderSetting + "TreeIndex.xml";  //列出地域樹狀結構
            this.SaveSetting_Path = InstallManager.AreaPath_SaveSetting + "SaveSetting.xml"; //使用者個人設定
            this.DefaultSetting_Path = folderSetting + "DefaultSetting.xml"; //原廠設定
        }

        /// <summary>
        /// 取得組別列表(navi.dat)
        /// </summary>
        /// <returns></returns>
        public bool DownloadAreaInfo()
        {
            // Offline installs skip the server and extraction entirely and use
            // InstallManager.AreaUri directly as the area file.
            if (InstallManager.IsOffline_Install)
            {
                this.DownloadAreaInfoSuccess = true;
                this.areaInfoFilePath = InstallManager.AreaUri;
            }
            else
            {
                //判斷能否存取網站
                var accessResult = false;

                //透過dll，能否存取news比新資訊以及列表的話，直接下載
                accessResult = InstallManager.CanAccessServer(true);
                // Each step runs only if the previous one returned true. The first false stops the
                // chain and leaves the success flag false.
                if (accessResult)
                {
                    accessResult = DLLImport.KsNews.DownloadLocalNewsInfo(UpdateCheckUri_News, this.workPath);
                    if (accessResult)
                    {
                        accessResult = DLLImport.KsNews.LoadLocalNewsInfo(DLLImport.KsNews.GetLocalNewsNavigateFile());
                    }
                }

                //DownloadAreaInfoSuccess = true 則下載完成
                this.DownloadAreaInfoSuccess = accessResult;
                if (!this.DownloadAreaInfoSuccess)
                {
                    // Failure returns before ApplySelectedAreaList, so SelectedAreaList and the
                    // map keep whatever values they had before.
                    return false;
                }

                string index;
                // If extraction fails, the raw navigate file path is used instead, and the
                // download still counts as successful.
                if (ExtractAreaInfo.Extract(DLLImport.KsNews.GetLocalNewsNavigateFile(), out index))
                {
                    //從網上解壓使最新資訊成功 
                    this.areaInfoFilePath = index;
                }
                else
                {
                    //解壓縮失敗，直接使用 navi.dat
                    this.areaInfoFilePath = DLLImport.KsNews.GetLocalNewsNavigateFile();
                }
            }
            // Reached on both the offline path and the successful online path.
            this.ApplySelectedAreaList();

            return true;
        }


        /// <summary>
        /// 初始化地域設定
        /// </summary>
        public void InitializeSelectedArea()
        {
            ///找出原廠預設 組名
            XDocument defaultSettingXml = XDocument.Load(this.DefaultSetting_Path);
            // Only the first "string" element is checked. It is dropped when empty, so the saved
            // copy never carries a blank area name.
            XElement selected = defaultSettingXml.Root.Element("string");
            if (selected != null && string.IsNullOrEmpty(selected.Value))
            {
                //空白的組名移除
                selected.Remove();
            }

            // The save file may live outside the work path, so its folder is created before
            // saving.
            var targetFloder = Path.GetDirectoryName(this.SaveSetting_Path);
            if (!Directory.Exists(targetFloder))
            { Directory.CreateDirectory(targetFloder); }

            //儲存原廠設定
            defaultSettingXml.Save(this.SaveSetting_Path);
        }
        /// <summary>
        /// 套用地域設定
        /// </summary>
        private void ApplySelectedAreaList()
        {
            // The function can fail here or at the missing-default return below. In both cases
            // SelectedAreaList and ViewAreaName are left unchanged.
            if (!this.DownloadAreaInfoSuccess)
            {
                return;
            }

            //無使用者設定檔，從原廠設定讀檔
            if (!File.Exists(this.SaveSetting_Path))
            {
                // A missing user file is recreated from the default file. If neither file exists,
                // nothing is applied.
                if (File.Exists(this.DefaultSetting_Path))
                {
                    //套用原廠設定
                    this.InitializeSelectedArea();
                }
                else
                {
                    //無原廠設定，不套用
                    return;
                }
            }

            //只讀一次地域資料
            if (this.AreaID_Name == null || this.AreaID_Name.Count == 0)
            {
                // 讀取組名對照 (地域顯示、選擇器共用)
                this.AreaID_Name = XDocument.Load(this.TreeIndex_Path).Root
                    .Descendants("orderer").ToDictionary(a => a.Attribute("name").Value, a => a.Attribute("id").Value);
            }

            //加入地域軟體碼 避免遺漏
            if (!InstallManager.SoftOrder.Contains(this.AreaID_Name.First().Value))
            {
                // Runs when SoftOrder lacks the first map entry's id value. It then appends the
                // soft code of every id, and First throws if the map is empty.
                InstallManager.SoftOrder = InstallManager.SoftOrder
                    .Concat(this.AreaID_Name.Select(a => InstallManager.AppAreaInsConfigs.ToSoftCode(a.Value)).ToArray()).ToArray();

            }



            // 地域清單
            this.SelectedAreaList = XDocument.Load(this.SaveSetting_Path).Root.Elements("string").Select(a => a.Value).ToList();

            // With no saved areas, the view is set to an empty string, and the setter writes that
            // empty value to the registry.
            if (this.SelectedAreaList.Count == 0)
            {
                //全部沒有，免得出險
                this.ViewAreaName = "";
                // Returning here keeps the SelectedAreaList[0] lookup below from failing on an
                // empty list.
                return;
            }

            //現在組別在清單中沒有，選單第一的組
            if (this.SelectedAreaList.IndexOf(this.ViewAreaName) < 0)
            {
                // Example: if the list is ["A","B"] and the view is "C", the view becomes "A".
                // Reading ViewAreaName above may first load it from the registry.
                this.ViewAreaName = this.SelectedAreaList[0];
            }
        }

        /// <summary>
        /// 呼叫地域選擇器
        /// </summary>
        public void SelectArea()
        {
            try
            {
                // Both paths are passed as one argument, "tree","save". The selector edits the
                // save file, which is then reapplied.
                ProcessUtil.Execute(
                Application.StartupPath + "\\Assembly\\DssAreaSelect.exe",
                new string[] 
                {
                    "\"" + this.TreeIndex_Path + "\"," +
                     "\"" + this.SaveSetting_Path   + "\"" 
                }
                );
                this.ApplySelectedAreaList();
            }
            catch
            {
                // Any exception from launching the selector or from reapplying the settings ends
                // up here as a warning.
                MsgBox.ShowWrn("地域選択の呼び出しに失敗しました。");
            }
        }

        #region 套用區域設定

        /// <summary>
        /// The getter assigns through the setter, so a value loaded from the registry is also
        /// compared, written back and used to regenerate the CSS.
        /// </summary>
        public string ViewAreaName
        {
            get
            {
                if (string.IsNullOrEmpty(this.viewAreaName))
                {
                    this.ViewAreaName = RegUtil.GetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", false), "SelectOrderer");
                }
                return this.viewAreaName;
            }

            set
            {
                // Assigning the current value returns early, so the registry and CSS are rewritten
                // only on a change.
                if (this.viewAreaName == value) { return; }

                this.viewAreaName = value;

                //組名 到DSS儲存
                RegUtil.SetSZ(RegUtil.OpenCUSwSubKey(@"Lormedor\DSSWin\DSSData", true), "SelectOrderer", this.viewAreaName, true);


                //非離線安裝時
                if (!InstallManager.IsOffline_Install)
                {
                    //輸出 非選擇組名的 css 隱藏組名
                    var lines = this.AreaID_Name.Where(a => a.Key != this.viewAreaName).Select(a => "div." + a.Key + " { display: none; }");
                    // The CSS lines come from AreaID_Name, which must already be loaded. Example:
                    // for names A, B and C with B viewed, the file gets "div.A { display: none; }"
                    // and "div.C { display: none; }".
                    using (var f = new FileStream(this.workPath + "AreaView.css", FileMode.Create, FileAccess.Write, FileShare.Read))
                    using (var w = new StreamWriter(f, Encoding.GetEncoding("Shift_JIS")))
                    {
                        // The charset rule matches the Shift_JIS StreamWriter encoding.
                        // FileMode.Create replaces any previous file.
                        w.WriteLine("@charset \"Shift_JIS\";");
                        w.WriteLine();
                        w.WriteLine(string.Join(Environment.NewLine, lines));
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 依使用者所選的組別，勾選地域軟體
        /// </summary>
        public void CheckUpdateInfo()
        {
            //軟體所使用的組別是 選使用者所選的組 
            //產生【選取的組】
            var targetCodes = this.AreaID_Name.Where(a => this.SelectedAreaList.Contains(a.Key)).Select(a => InstallManager.AppAreaInsConfigs.ToSoftCode(a.Value));

            // Only items whose code is an area software code are touched, and all other app items
            // keep their check state.
            var allAreaCodes = InstallManager.AppAreaInsConfigs.GetAreaSoftCodes();
            foreach (var item in InstallManager.AppList.Items.Where(a => allAreaCodes.Contains(a.SoftCode)))
            {
                // The targetCodes query is re-evaluated for each item. An item is checked exactly
                // when its code belongs to a selected area, and selected names missing from the
                // map add no codes.
                item.Check = targetCodes.Contains(item.SoftCode);
            }
        }
    }
}
