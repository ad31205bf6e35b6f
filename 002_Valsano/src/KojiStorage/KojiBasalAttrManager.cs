/*
 * Keeps a project folder's construction-info items in step across two XML files under Shared, an
 * older XML file under ConstPlan, and the current user's registry. A second class reads and writes
 * a data-settings XML file. SyncConstructionInfo picks the source: the ConstructionInfo2 file
 * comes first, but if the ConstructionData file was written later, its values are loaded over it
 * and both files are rewritten. With neither file present, Init seeds the items from the old
 * ConstPlan file or the registry and then writes both files. Each load and save walks every
 * category's items and hands an XML node, configuration object or registry value to the item,
 * which converts its own data.
 */
using System;
using System.IO;
using System.Xml;
using Valsano.DekiSpart;
using Valsano.DekiSpart.KojiBasalAttr;
using Valsano.Utils;
using Valsano.Utils.Configuration;
using Microsoft.Win32;

namespace KojiStorage
{
    /// <summary>
    /// 工事情報ファイル管理クラスです。
    /// </summary>
    internal class ConstructionInfoFiles
    {
        /// <summary>
        /// Paths are relative to the project folder and are joined to kojiPath by plain
        /// concatenation in the path properties, so kojiPath is expected to end with a separator.
        /// </summary>
        internal const string SharedConstructionInfo2Path = @"Shared\ConstructionInfo2.xml";
        internal const string SharedConstructionInfoPath = @"Shared\ConstructionInfo.xml";
        /// <summary>
        /// Only Init reads this file, as a one-time seed that is copied into Shared when no Shared
        /// file exists yet.
        /// </summary>
        internal const string ConstPlanConstructionInfoPath = @"ConstPlan\ConstructionInfo.xml";
        private const string constructionInfo2Version = "1.0.0.0";
        private const string attribute_version = "version";
        private const string rootElementConstructionInfo2 = "ConstructionInfo";
        private const string constructionInfoVersion = "1.1.0.0";
        private const string attribute_version2 = "version";
        private const string rootElementConstructionInfo = "ConstructionData";
        /// <summary>
        /// Project folder prefix set once by the constructor; every file path in this class is
        /// built from it.
        /// </summary>
        private string kojiPath;
        /// <summary>
        /// 工事情報ファイル管理オブジェクトを初期化します。
        /// </summary>
        /// <param name="kojiPath">工事フォルダパス。</param>
        internal ConstructionInfoFiles(string kojiPath)
        {
            this.kojiPath = kojiPath;
        }

        internal void SyncConstructionInfo(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }
            // The ConstructionInfo2 file takes priority. It is loaded with isInit false, so items
            // flagged IsKojiData keep their current values.
            if(File.Exists(ConstructionInfo2FilePath)) // RCPから作られたものを最優先する
            {
                LoadConstructionInfo2File(categories);
                if (File.Exists(ConstructionInfoFilePath))
                {
                    // A result below zero means ConstructionInfo2 is older. For example,
                    // ConstructionInfo2 written at 10:00 and ConstructionData at 10:05 makes
                    // ConstructionData's values overwrite the ones just loaded, and both files are
                    // rewritten. Equal or newer times write nothing.
                    if (DateTime.Compare(File.GetLastWriteTime(ConstructionInfo2FilePath), File.GetLastWriteTime(ConstructionInfoFilePath)) < 0)
                    {
                        LoadConstructionDataFile(categories);
                        // ConstructionData is saved before ConstructionInfo2, so ConstructionInfo2
                        // ends up with the later write time, and the next sync does not find it
                        // older again.
                        SaveConstructionDataFile(categories);
                        SaveConstructionInfo2File(categories);
                    }
                }
            }
            else
            {
                // Only the ConstructionData file exists: its values are loaded, and the
                // ConstructionInfo2 file is created from them.
                if (File.Exists(ConstructionInfoFilePath)) // アプリから作られたもの
                {
                    LoadConstructionDataFile(categories);
                    SaveConstructionDataFile(categories);
                    SaveConstructionInfo2File(categories);
                }
                else
                {
                    // Neither Shared file exists, so Init seeds the items from an older source.
                    Init(categories);
                }
            }
        }

        private void Init(工事情報Categories categories)
        {
            // Init is reached only when the Shared ConstructionData file is absent, so File.Copy
            // does not meet an existing destination. The copied file is then read like any
            // ConstructionData file.
            if (File.Exists(ConstructionInfoOldFilePath))
            {
                if (!Directory.Exists(Path.GetDirectoryName(ConstructionInfoFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ConstructionInfoFilePath));
                }
                File.Copy(ConstructionInfoOldFilePath, ConstructionInfoFilePath);
                LoadConstructionDataFile(categories);
            }
            else
            {
                // Without the old file, the starting values come from the registry instead.
                LoadFromRegistry(categories);
            }

            // Both branches end by writing both Shared files, so the next sync takes the
            // ConstructionInfo2 branch.
            SaveConstructionDataFile(categories);
            SaveConstructionInfo2File(categories);
        }
        /// <summary>
        /// RCPから作られた工事情報ファイル情報から工事情報を読み込む
        /// </summary>
        internal void DeserializeConstructionInfoDocument(工事情報Categories categories, XmlDocument document, bool isInit)
        {
            if (categories == null)
            {
                return;
            }

            // Only a top-level element named ConstructionInfo is read. Other root children, such
            // as the XML declaration, are skipped.
            foreach (XmlNode rootNode in document.ChildNodes)
            {
                if (rootNode.NodeType == XmlNodeType.Element && rootNode.Name == rootElementConstructionInfo2)
                {
                    // A missing version attribute yields an empty string, which Convert.ToInt32
                    // rejects with a FormatException before any item is read.
                    string fileVersion = ((XmlElement)rootNode).GetAttribute(attribute_version);
                    int newMajorVersion = Convert.ToInt32(fileVersion.Split('.')[0]);
                    if (newMajorVersion > Convert.ToInt32(constructionInfo2Version.Split('.')[0]))
                    {
                        throw new KojiBasalAttrFileVersionErrorException(@"工事情報ファイル" + fileVersion);
                    }
                    foreach (XmlElement itemNode in rootNode.ChildNodes)
                    {
                        // Items are matched by their key attribute. Elements without a key, or
                        // with a key no item knows, are ignored.
                        if (itemNode.HasAttribute("key"))
                        {
                            工事情報Item info = categories.GetItemByConstructionInfoKey(itemNode.GetAttribute("key"));
                            if(info != null)
                            {
                                // With isInit true every matched item is overwritten. Otherwise
                                // items flagged IsKojiData keep their values. The only caller here
                                // passes false.
                                if (isInit || !info.IsKojiData)
                                {
                                    info.DeserializeConstructionInfo2(itemNode);
                                }
                            }
                        }
                    }
                }
            }
        }
        internal void LoadConstructionInfo2File(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            if (!File.Exists(ConstructionInfo2FilePath))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external entities or DTDs referenced by
            // the file.
            document.XmlResolver = null;
            document.Load(ConstructionInfo2FilePath);
            DeserializeConstructionInfoDocument(categories, document, false);
        }
        /// <summary>
        /// 工事情報ファイルから工事情報を読み込む
        /// </summary>
        internal void LoadConstructionDataFile(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            if (!File.Exists(ConstructionInfoFilePath))
            {
                return;
            }
            string version = "";
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(ConstructionInfoFilePath);
            foreach (XmlNode rootNode in document.ChildNodes)
            {
                if (rootNode.NodeType == XmlNodeType.Element && rootNode.Name == rootElementConstructionInfo)
                {
                    if (((XmlElement)rootNode).HasAttribute(attribute_version2))
                    {
                        version = ((XmlElement)rootNode).GetAttribute(attribute_version2);
                    }

                    foreach (XmlElement itemNode in rootNode.ChildNodes)
                    {
                        // In this format the element name itself is the key, unlike the key
                        // attribute used in the ConstructionInfo2 format.
                        工事情報Item info = categories.GetItemByConstructionInfoKey(itemNode.Name);
                        // Items flagged IsKojiData are never overwritten from this file, whatever
                        // the caller.
                        if (info != null && !info.IsKojiData)
                        {
                            info.DeserializeConstructionInfo(itemNode);
                        }
                    }
                }
            }
            if (version == "1.0.0.0")
            {
                工事情報Item item = categories.GetItemByConstructionInfoKey("FieldOfficeName");
                if (item != null)
                {
                    item.Data = KojiData.GetKojiData().GetJimusyo();
                }
            }
        }

        private static void LoadFromRegistry(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            RegistryKey rootKey = Registry.CurrentUser;
            // OpenSubKey returns null when the key is absent. That chooses between the
            // KojiBasalAttr key, which SaveToRegistry writes, and the fallback
            // ConstructionPlan\ConstructionInfo key.
            RegistryKey newKey = rootKey.OpenSubKey(@"SoftWare\Lormedor\KojiBasalAttr");
            ExtRegistry registry;
            if (newKey == null)
            {
                registry = new ExtRegistry(rootKey, "SoftWare\\Lormedor\\ConstructionPlan", "ConstructionInfo", false);
            }
            else
            {
                // 新しいキーの情報でとりこむ
                registry = new ExtRegistry(rootKey, "SoftWare\\Lormedor", "KojiBasalAttr", false);
            }

            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item info in category.Get工事情報Items())
                {
                    // The conditions match SaveToRegistry: Data is read only for IsSaveRegistry
                    // items, and titles only for non-system items.
                    if (info.IsSaveRegistry)
                    {
                        info.Data = registry.ReadString(info.ConstructionInfoKey, info.Data);
                    }
                    if (!info.IsSystem)
                    {
                        // Titles use the item key plus "_Title"; for example, key FieldOfficeName
                        // reads FieldOfficeName_Title.
                        info.Title = registry.ReadString(info.ConstructionInfoKey + "_Title", info.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Writes both Shared files and then the registry. The registry always goes to the
        /// KojiBasalAttr key, which LoadFromRegistry prefers when it exists.
        /// </summary>
        internal void SaveAllConstructionInfo(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            // 工事情報ファイル
            SaveConstructionDataFile(categories);
            // 工事情報ファイル
            SaveConstructionInfo2File(categories);
            // レジストリ
            SaveToRegistry(categories);
        }

        internal void SerializeConstructionInfoDocument(工事情報Categories categories, XmlDocument document)
        {
            if (categories == null)
            {
                return;
            }

            // ORC出力メモ用タグ(ConstructionInfo)無しは、追加。有りは、以後使用。
            XmlElement itemRoot;
            // An existing root is reused, so item elements already in the document that no current
            // item matches are kept untouched.
            XmlNode notes = document.SelectSingleNode("/" + rootElementConstructionInfo2);
            if (notes == null)
            {
                itemRoot = document.CreateElement(rootElementConstructionInfo2);
                document.AppendChild(itemRoot);
            }
            else
            {
                itemRoot = (XmlElement)notes;
            }
            itemRoot.SetAttribute(attribute_version, constructionInfo2Version);

            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item info in category.Get工事情報Items())
                {
                    // An empty key marks an item that is not stored in the construction-info
                    // files.
                    if (info.ConstructionInfoKey == "")
                    {
                        // 工事情報ファイルに保存しない場合
                        continue;
                    }

                    XmlElement infoNode;
                    // An existing item element with this key is updated in place. Otherwise a new
                    // item element is appended under the root, so a key gets at most one new
                    // element per save.
                    XmlNode node = document.SelectSingleNode("/" + rootElementConstructionInfo2 + "/item[@key='" + info.ConstructionInfoKey + "']");
                    if (node == null)
                    {
                        infoNode = document.CreateElement("item");
                        itemRoot.AppendChild(infoNode);
                    }
                    else
                    {
                        infoNode = (XmlElement)node;
                    }
                    info.SerializeConstructionInfo2(infoNode);
                }
            }
        }
        internal void SaveConstructionInfo2File(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            if (!Directory.Exists(Path.GetDirectoryName(ConstructionInfo2FilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ConstructionInfo2FilePath));
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            // Loading the existing file first makes the save a merge rather than a rewrite. Unlike
            // SaveConstructionDataFile, no XML declaration is added to a new document.
            if (File.Exists(ConstructionInfo2FilePath))
            {
                document.Load(ConstructionInfo2FilePath);
            }
            SerializeConstructionInfoDocument(categories, document);
            document.Save(ConstructionInfo2FilePath);
        }

        internal void SaveConstructionDataFile(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            if (!Directory.Exists(Path.GetDirectoryName(ConstructionInfoFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ConstructionInfoFilePath));
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            if (File.Exists(ConstructionInfoFilePath))
            {
                document.Load(ConstructionInfoFilePath);
            }
            else
            {
                // The declaration is added only when the file is created. An existing file keeps
                // whatever prolog it had.
                XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", "yes");
                document.AppendChild(declaration);
            }

            // ORC出力メモ用タグ(ConstructionData)無しは、追加。有りは、以後使用。
            XmlElement itemRoot;
            XmlNode notes = document.SelectSingleNode("/" + rootElementConstructionInfo);
            if (notes == null)
            {
                itemRoot = document.CreateElement(rootElementConstructionInfo);
                document.AppendChild(itemRoot);
            }
            else
            {
                itemRoot = (XmlElement)notes;
            }
            itemRoot.SetAttribute(attribute_version2, constructionInfoVersion);

            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item info in category.Get工事情報Items())
                {
                    if (info.ConstructionInfoKey == "")
                    {
                        // 工事情報ファイルに保存しない場合
                        continue;
                    }

                    XmlElement infoNode;
                    // Elements are addressed by key as their name; for example, key
                    // FieldOfficeName maps to /ConstructionData/FieldOfficeName. CreateElement
                    // throws if a key is not a valid XML name.
                    XmlNode node = document.SelectSingleNode("/" + rootElementConstructionInfo + "/" + info.ConstructionInfoKey);
                    if (node == null)
                    {
                        infoNode = document.CreateElement(info.ConstructionInfoKey);
                        itemRoot.AppendChild(infoNode);
                    }
                    else
                    {
                        infoNode = (XmlElement)node;
                    }
                    info.SerializeConstructionInfo(infoNode);
                }
            }
            document.Save(ConstructionInfoFilePath);
        }

        private static void SaveToRegistry(工事情報Categories categories)
        {
            if (categories == null)
            {
                return;
            }

            // レジストリ
            ExtRegistry registry = new ExtRegistry(Registry.CurrentUser, "SoftWare\\Lormedor", "KojiBasalAttr", false);
            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item info in category.Get工事情報Items())
                {
                    // これがなかったら上書きされちゃんだよねぇ
                    if (info.IsSaveRegistry)
                    {
                        registry.WriteString(info.ConstructionInfoKey, info.Data);
                    }
                    // System items never have their title written, matching the read side in
                    // LoadFromRegistry.
                    if (!info.IsSystem)
                    {
                        registry.WriteString(info.ConstructionInfoKey + "_Title", info.Title);
                    }
                }
            }
        }

        internal bool ConstructionInfoFileExists()
        {
            return File.Exists(ConstructionInfoFilePath);
        }

        /// <summary>
        /// Only the two Shared files are deleted. If the old ConstPlan file remains, the next
        /// SyncConstructionInfo goes through Init and seeds from it again.
        /// </summary>
        internal void DeleteConstructionInfoFiles()
        {
            if (File.Exists(ConstructionInfo2FilePath))
            {
                File.Delete(ConstructionInfo2FilePath);
            }
            if (File.Exists(ConstructionInfoFilePath))
            {
                File.Delete(ConstructionInfoFilePath);
            }
        }

        private String ConstructionInfo2FilePath
        {
            get
            {
                return kojiPath + SharedConstructionInfo2Path;
            }
        }
        private String ConstructionInfoFilePath
        {
            get
            {
                return kojiPath + SharedConstructionInfoPath;
            }
        }
        private String ConstructionInfoOldFilePath
        {
            get
            {
                return kojiPath + ConstPlanConstructionInfoPath;
            }
        }
    }

    /// <summary>
    /// データ設定ファイル管理クラスです。
    /// </summary>
    internal class DataSettingsStore
    {
        /// <summary>
        /// Appended to the data folder path, so that folder path is expected to end with a
        /// separator.
        /// </summary>
        private const string DataSettingsFileName = "datasettings.xml";
        private String dataSettingsFilePath = "";

        /// <summary>
        /// データ設定ファイル管理オブジェクトを初期化します。
        /// </summary>
        /// <param name="dataPath">「工事/データ」フォルダ。</param>
        internal DataSettingsStore(String dataPath)
        {
            // Example: dataPath @"Data\" gives @"Data\datasettings.xml".
            this.dataSettingsFilePath = dataPath + DataSettingsFileName;
        }

        /// <summary>
        /// データ設定ファイルの有無。
        /// </summary>
        internal bool DataSettingsExists()
        {
            return File.Exists(dataSettingsFilePath);
        }

        /// <summary>
        /// データ設定ファイルから工事情報を読み込む
        /// </summary>
        /// <param name="categories">工事情報コレクション。</param>
        internal bool LoadDataSettings(工事情報Categories categories)
        {
            if (categories == null)
            {
                return false;
            }

            XmlConfiguration configFile = new XmlConfiguration(dataSettingsFilePath, "data_settings");
            // When Load fails the items are left untouched and false is returned, so callers can
            // tell a missing or unreadable file from a successful read.
            if (configFile.Load())
            {
                foreach (工事情報Category category in categories)
                {
                    foreach (工事情報Item info in category.Get工事情報Items())
                    {
                        info.DeserializeDataSettings(configFile);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// データ設定ファイルに工事情報を保存する
        /// </summary>
        /// <param name="categories">工事情報コレクション。</param>
        internal bool SaveDataSettings(工事情報Categories categories)
        {
            if (categories == null)
            {
                return false;
            }

            XmlConfiguration configFile = new XmlConfiguration(dataSettingsFilePath, "data_settings");
            // A file that exists but fails to load is cleared, so the save starts from an empty
            // configuration instead of keeping partial content. A missing file skips loading
            // entirely.
            if (DataSettingsExists())
            {
                if (!configFile.Load())
                {
                    // 該当タグが見つからなかった。
                    configFile.Clear();
                }
            }
            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item info in category.Get工事情報Items())
                {
                    info.SerializeDataSettings(configFile);
                }
            }

            // The result reports only whether Save succeeded; item serialization above has no
            // return value.
            return configFile.Save();
        }

        /// <summary>
        /// データ設定ファイルのパスを返す
        /// </summary>
        /// <param name="dataPath">「工事/データ」フォルダ。</param>
        internal static string GetDataSettingsFilePath(string dataPath)
        {
            // Static so paths can be built without an instance. KojiBasalAttrKojiCompUtils uses it
            // this way.
            return dataPath + DataSettingsFileName;
        }
    }
}
