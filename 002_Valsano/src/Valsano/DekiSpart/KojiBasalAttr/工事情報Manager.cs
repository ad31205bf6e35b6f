/*
 * Ties the loaded categories to the stored data of one construction project: construction info
 * files in the project folder and, optionally, a DataSettings store in a subfolder of it. Every
 * public constructor ends in the internal one, which loads the category definitions from the
 * shared KojiBasalAttr folder; the private constructor then creates the DataSettings store only
 * when a subfolder is given, records whether construction info files already existed, fills the
 * items backed by KojiData, and syncs with the construction info files when asked. Later calls
 * save the data, compare it with the DataSettings copy, delete the files, or move the data through
 * a compressed external file, and the DataSettings calls are skipped when no store exists.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using KojiStorage;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報を管理する型
    /// </summary>
    public class 工事情報Manager
    {
        #region ctor/dtor
        /// <summary>
        /// KojiBasalAttrSetting.xmlの情報を取得して
        /// 工事情報マネージャのインスタンスを初期化
        /// </summary>
        public 工事情報Manager()
            : this(true, "")
        {
        }

        /// <summary>
        /// KojiBasalAttrSetting.xmlの情報を取得して
        /// 工事情報マネージャのインスタンスを初期化
        /// 第一引数がtrueの場合は必要な情報を取得して、falseの場合は取得を行わない
        /// </summary>
        public 工事情報Manager(bool loadConstructionInfo)
            : this(loadConstructionInfo, "")
        {
        }

        /// <summary>
        /// KojiBasalAttrSetting.xmlの情報を指定したフォルダから取得して
        /// 工事情報マネージャのインスタンスを初期化
        /// </summary>
        public 工事情報Manager(string dataPath)
            : this(true, dataPath)
        {
        }

        /// <summary>
        /// KojiBasalAttrSetting.xmlの情報を取得して
        /// 工事情報マネージャのインスタンスを初期化
        /// 第一引数がtrueの場合は必要な情報を取得して、falseの場合は取得を行わない
        /// 第二引数が""以外の場合は工事フォルダに指定したパスを連結した場所のDataSettingsを使用する
        /// </summary>
        private 工事情報Manager(bool loadConstructionInfo, string dataPath)
            : this(KsEnvironment.GetCommonFilesPath() + @"KojiBasalAttr\",
                   KojiData.GetKojiData().GetKojiPath())
        {
            // Without a dataPath, dataSettingsXmlManager_ stays null, and SaveDataSettings,
            // ExistsDataSettingsFile and IsChangeData behave as if nothing were stored; with
            // dataPath "Sub\" the store is built on the project path followed by "Sub\".
            if (!string.IsNullOrEmpty(dataPath))
            {
                dataSettingsXmlManager_ = new DataSettingsStore(
                KojiData.GetKojiData().GetKojiPath() + dataPath);
            }

            // Captured before the optional sync below, so it reflects the files present when the
            // manager was created; the method of the same name returns this value unchanged later.
            起動時にConstructionInfoFileがあった_ = constructionInfoXmlManager_.ConstructionInfoFileExists();

            // KojiData values are filled in before the sync, so the sync receives items already
            // holding the current project's basic data.
            notifyKojiData(categories_);

            if (loadConstructionInfo == true)
            {
                // With loadConstructionInfo false this step is skipped, and the items hold only
                // the definition defaults and the KojiData values.
                constructionInfoXmlManager_.SyncConstructionInfo(categories_);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal 工事情報Manager(string kojiBasalAttrPath, string kojiSouPath)
        {
            // Kept so IsChangeData can build a second, independent category set from the same
            // definition files.
            kojiBasalAttrPath_ = kojiBasalAttrPath;

            // Definition files are read here, so a missing KojiBasalAttrSetting.xml makes every
            // constructor throw.
            categories_ = new 工事情報Categories(kojiBasalAttrPath);

            constructionInfoXmlManager_ =
                new ConstructionInfoFiles(kojiSouPath);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 生成した工事情報カテゴリの情報をプロパティで外部から参照可能に
        /// </summary>
        public 工事情報Categories Categories
        {
            get
            {
                return categories_;
            }
        }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// 工事情報カテゴリ等にデータをセットする
        /// </summary>
        internal void notifyKojiData(工事情報Categories categories)
        {
            // The setting files must define every nameRange and dataSettingsKey looked up below;
            // each lookup result is used directly, so a missing definition throws
            // NullReferenceException.
            KojiData kojiData = KojiData.GetKojiData();

            工事情報Item item;

            //工事番号を入手して通知
            item = categories.GetItemByNameRange("Lormedor_KojiNo");
            item.Data = kojiData.GetKojiNo();
            item.IsKojiData = true;

            //工事名称1 + つなげる + 工事名称2 を入手して通知
            item = categories.GetItemByNameRange("Lormedor_KojiName");
            // Name 1 and name 2 are joined with one space when both are non-empty: "A" and "B"
            // give "A B", "" and "B" give "B", and "A" and "" give "A".
            item.Data = kojiData.GetKojiName1();
            if (kojiData.GetKojiName2() != "")
            {
                if (item.Data != "")
                {
                    item.Data += " ";
                    item.Data += kojiData.GetKojiName2();
                }
                else
                {
                    item.Data = kojiData.GetKojiName2();
                }
            }
            item.IsKojiData = true;

            //工事名称1だけ
            item = categories.GetItemByDataSettingsKey("kojiName1");
            item.Data = kojiData.GetKojiName1();
            item.IsKojiData = true;

            //工事名称2だけ
            item = categories.GetItemByDataSettingsKey("kojiName2");
            item.Data = kojiData.GetKojiName2();
            item.IsKojiData = true;

            //施工箇所を入手
            item = categories.GetItemByNameRange("Lormedor_SekouPoint");
            item.Data = kojiData.GetSekouPoint();
            item.IsKojiData = true;

            //請負人を入手
            item = categories.GetItemByNameRange("Lormedor_UkeoiName");
            item.Data = kojiData.GetUkeoiName();
            item.IsKojiData = true;

            //主任監督を入手
            item = categories.GetItemByNameRange("Lormedor_Kantoku");
            item.Data = kojiData.GetKantoku();
            item.IsKojiData = true;

            //主任技術者を入手
            item = categories.GetItemByNameRange("Lormedor_Shutyou");
            item.Data = kojiData.GetShutyou();
            item.IsKojiData = true;

            //指名業者区分を入手
            item = categories.GetItemByNameRange("Lormedor_Shunin");
            item.Data = kojiData.GetShunin();
            item.IsKojiData = true;

            //現場代理人を入手
            item = categories.GetItemByNameRange("Lormedor_Genbadairi");
            item.Data = kojiData.GetGenbadairi();
            item.IsKojiData = true;

            //路線名を入手
            item = categories.GetItemByNameRange("Lormedor_RosenName");
            item.Data = kojiData.GetRosenName();
            item.IsKojiData = true;

            //工期開始を入手
            item = categories.GetItemByNameRange("Lormedor_Kouki_Start");
            item.Data = kojiData.GetStartKouki();
            item.IsKojiData = true;

            //工期終了を入手
            item = categories.GetItemByNameRange("Lormedor_Kouki_End");
            item.Data = kojiData.GetEndKouki();
            item.IsKojiData = true;
        }

        /// <summary>
        /// ConstructionInfoファイルにデータ保存
        /// </summary>
        public void SaveConstructionInfo()
        {
            // Writes the current data of all categories through the construction info file
            // manager.
            constructionInfoXmlManager_.SaveAllConstructionInfo(categories_);
        }

        /// <summary>
        /// DekiSpart独自のＤＢに情報を保存
        /// </summary>
        public void SaveDataSettings()
        {
            // Does nothing when the manager was built without a DataSettings subfolder.
            if (dataSettingsXmlManager_ != null)
            {
                dataSettingsXmlManager_.SaveDataSettings(categories_);
            }
        }

        /// <summary>
        /// 選択している工事フォルダで電子小黒板Ｖｅｒ７から変更された情報があるかどうか
        /// kojiDataOnlyの設定でKojiDataで管理している情報のみを比較するかを判断する
        /// </summary>
        public bool IsChangeData(bool kojiDataOnly)
        {
            // A fresh category set built from the same definition files starts with empty data and
            // is filled only from the DataSettings store, if any; without a store every stored
            // value compares as empty.
            工事情報Categories dataSettingsCategories = new 工事情報Categories(kojiBasalAttrPath_);
            if (dataSettingsXmlManager_ != null)
            {
                dataSettingsXmlManager_.LoadDataSettings(dataSettingsCategories);
            }

            return IsChangeData(categories_, dataSettingsCategories, kojiDataOnly);
        }

        /// <summary>
        /// 工事情報カテゴリ等とDataSettingsに保存されてある情報が異なっていないか
        /// kojiDataOnlyの設定でKojiDataで管理している情報のみを比較するかを判断する
        /// </summary>
        /// <param name="categories">工事情報カテゴリ等</param>
        /// <param name="dataSettingsCategories">DataSettingsから読み込んだ工事情報カテゴリ等</param>
        /// <param name="kojiDataOnly">KojiDataで管理している情報のみを比較するか</param>
        /// <returns>異なる情報があるか</returns>
        public bool IsChangeData(工事情報Categories categories,
                                 工事情報Categories dataSettingsCategories,
                                 bool kojiDataOnly)
        {
            foreach (工事情報Category category in categories)
            {
                foreach (工事情報Item item in category.Get工事情報Items())
                {
                    // With kojiDataOnly true, only items marked by notifyKojiData are compared;
                    // with false, every item is.
                    if (kojiDataOnly == false || item.IsKojiData == true)
                    {
                        // Items without a dataSettingsKey get null here, because the lookup
                        // rejects empty keys, so they are never compared.
                        工事情報Item item2 = dataSettingsCategories.GetItemByDataSettingsKey(
                            item.DataSettingsKey);

                        // The comparison is ordinal and case-sensitive, and the first difference
                        // ends the scan: current data "123" against stored "124", or against an
                        // empty stored value, returns true.
                        if (item2 != null && item.Data != item2.Data)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ＤｅｋｉＳｐａｒｔはConstructionInfoファイルがあった状態で起動したか
        /// 作成時に取得したままのデータ
        /// </summary>
        public bool 起動時にConstructionInfoFileがあった()
        {
            // Returns the value captured at construction; it is not refreshed when files are later
            // saved or deleted.
            return 起動時にConstructionInfoFileがあった_;
        }

        /// <summary>
        /// ConstructionInfoファイルを削除
        /// </summary>
        public void DeleteConstructionInfoFiles()
        {
            constructionInfoXmlManager_.DeleteConstructionInfoFiles();
        }

        /// <summary>
        /// DataSettingsファイルが存在しているか
        /// </summary>
        public bool ExistsDataSettingsFile()
        {
            // Returns false when no store was configured, without touching the file system.
            return (dataSettingsXmlManager_ != null && dataSettingsXmlManager_.DataSettingsExists());
        }

        /// <summary>
        /// ConstructionInfoをGZip圧縮ファイルとして保存
        /// </summary>
        public void SaveConstructionInfoExternalFile(String filename)
        {
            XmlDocument document = new XmlDocument();
            // Serialises the current categories into an in-memory document before it is
            // compressed.
            constructionInfoXmlManager_.SerializeConstructionInfoDocument(categories_, document);

            String europath = KsEnvironment.GetCommonFilesPath() + @"KojiBasalAttr\";
            // The shared KojiBasalAttr folder is created if absent, then passed to the compression
            // helper together with the target file name.
            if (!System.IO.Directory.Exists(europath))
            {
                System.IO.Directory.CreateDirectory(europath);
            }

            Valsano.Utils.FileUtility.CompressGZipXMLFile(document, filename, europath);
        }

        /// <summary>
        /// ConstructionInfoをGZip圧縮ファイルから読込
        /// </summary>
        public void LoadConstructionInfoExternalFile(String filename)
        {
            XmlDocument document = new XmlDocument();

            // The same shared folder as in SaveConstructionInfoExternalFile is prepared before
            // decompression.
            String europath = KsEnvironment.GetCommonFilesPath() + @"KojiBasalAttr\";
            if (!System.IO.Directory.Exists(europath))
            {
                System.IO.Directory.CreateDirectory(europath);
            }

            Valsano.Utils.FileUtility.DecompressGZipXMLFile(filename, document, europath);
            // The decompressed document is applied to the in-memory categories of this manager.
            constructionInfoXmlManager_.DeserializeConstructionInfoDocument(categories_, document, true);
        }
        #endregion メソッド

        #region フィールド
        /// <summary>
        /// 工事情報カテゴリ等のインスタンスを格納するフィールド
        /// </summary>
        private 工事情報Categories categories_;

        /// <summary>
        /// ConstructionInfoファイルを操作可能な状態で起動したかを判断するフィールド
        /// </summary>
        private bool 起動時にConstructionInfoFileがあった_ = true;

        /// <summary>
        /// ConstructionInfoXmlの管理クラスのインスタンスを格納するフィールド
        /// </summary>
        private ConstructionInfoFiles constructionInfoXmlManager_;

        /// <summary>
        /// DataSettingsXmlの管理クラスのインスタンスを格納するフィールド
        /// </summary>
        private DataSettingsStore dataSettingsXmlManager_;

        /// <summary>
        /// KojiBasalAttrフォルダのパスを格納するフィールド
        /// </summary>
        private string kojiBasalAttrPath_;
        #endregion フィールド
    }
}
