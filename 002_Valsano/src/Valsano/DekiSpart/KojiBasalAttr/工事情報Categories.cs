/*
 * Builds the list of construction-information categories by reading KojiBasalAttrSetting.xml from
 * the given folder, then the XML file of each registered plug-in whose file exists, appending
 * categories in that order. Each category element is handed to 工事情報Category, which parses its own
 * items, so this class only owns the ordered list and answers lookups. Lookups by category name or
 * by an item key walk the categories in load order and return the first hit, so entries from the
 * main file win over plug-in entries with the same key. All loading happens in the constructor;
 * after that the collection is only read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報項目のカテゴリの集合を表す型
    /// </summary>
    public class 工事情報Categories
    {
        #region ctor
        public 工事情報Categories(string kojiBasalAttrPath)
        {
            // The folder path is joined to the file name by plain concatenation, so it must
            // already end with a directory separator, as the manager's "KojiBasalAttr\" argument
            // does.
            kojiBasalAttrPath_ = kojiBasalAttrPath;

            // Loading runs inside the constructor, so a missing or malformed setting file surfaces
            // as an exception from new rather than as an empty collection.
            initCategories();
        }

        /// <summary>
        /// 工事基本情報カテゴリを初期化
        /// </summary>
        private void initCategories()
        {
            string kojiBasalAttrXmlFileName = kojiBasalAttrPath_ + "KojiBasalAttrSetting.xml";
            // Only the main setting file is mandatory; if it is absent, construction stops with
            // FileNotFoundException before any category is added.
            if (!System.IO.File.Exists(kojiBasalAttrXmlFileName))
            {
                throw new System.IO.FileNotFoundException(
                    "必要なファイルが見つかりません。\n再インストールしてください。");
            }

            // 工事基本情報設定ファイルを読み込み
            loadKojiBasalAttrSettingXml(kojiBasalAttrXmlFileName);

            // プラグイン工事情報設定ファイルを読み込み
            foreach (IPlugInKojiBasalAttr plugInKojiBasalAttr in
                KojiBasalAttrPlugInManager.PlugInKojiBasalAttrList)
            {
                // A plug-in whose XML file is absent is skipped without error, and plug-in files
                // are read after the main file, so their categories follow the main file's
                // categories.
                if (System.IO.File.Exists(plugInKojiBasalAttr.XmlFileName))
                {
                    loadKojiBasalAttrSettingXml(plugInKojiBasalAttr.XmlFileName);
                }
            }
        }

        /// <summary>
        /// 工事基本情報設定XMLファイルを読み込み
        /// </summary>
        /// <param name="xmlFileName">xmlファイル名</param>
        private void loadKojiBasalAttrSettingXml(string xmlFileName)
        {
            // xml読み込み
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileName);
            // The document element must be named KojiBasalAttrSetting; otherwise root is null and
            // the loop below throws NullReferenceException.
            XmlElement root = doc["KojiBasalAttrSetting"];

            // 工事情報カテゴリ登録
            foreach (XmlElement categoryElement in root.OfType<XmlElement>())
            {
                // Only direct children named category become categories and any other child
                // element is ignored; entries are appended without a name check, so two category
                // elements with the same name give two entries.
                if (categoryElement.Name == "category")
                {
                    工事情報Category category = new 工事情報Category();
                    category.DeserializeKojiBasalAttrSetting(categoryElement);
                    categories_.Add(category);
                }
            }
        }
        #endregion ctor

        #region プロパティ
        /// <summary>
        /// 工事情報カテゴリの数を取得
        /// </summary>
        public int Count
        {
            get
            {
                return categories_.Count;
            }
        }

        /// <summary>
        /// 指定した番号の工事情報カテゴリを取得
        /// </summary>
        public 工事情報Category this[int index]
        {
            get
            {
                return categories_[index];
            }
        }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// 工事情報カテゴリのリストを返す反復子を取得
        /// </summary>
        public IEnumerator<工事情報Category> GetEnumerator()
        {
            // The public GetEnumerator lets foreach walk the categories in load order; the class
            // implements no IEnumerable interface, so LINQ extension methods cannot be applied to
            // it.
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// 指定した名前の工事情報カテゴリを返す
        /// </summary>
        /// <param name="categoryName">カテゴリの名前</param>
        /// <returns>工事情報カテゴリ</returns>
        public 工事情報Category GetCategory(string categoryName)
        {
            foreach (工事情報Category category in categories_)
            {
                // The name comparison is exact and case-sensitive, unlike the key lookups in
                // 工事情報Category; the first category with the name wins, and null means no match.
                if (category.CategoryName == categoryName)
                {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// 工事情報項目の定義XMLファイルのルートのconstructionInfoKey属性で
        /// 指定したキーの工事情報項目を返す
        /// </summary>
        /// <param name="constructionInfoKey">
        /// 指定する工事情報項目の定義XMLファイルのルートの
        /// constructionInfoKey属性で指定しているキー
        /// </param>
        /// <returns>工事情報項目</returns>
        public 工事情報Item GetItemByConstructionInfoKey(string constructionInfoKey)
        {
            // An empty key returns null at once, so items whose constructionInfoKey attribute was
            // omitted can never be found this way.
            if (constructionInfoKey == "")
            {
                return null;
            }

            foreach (工事情報Category category in categories_)
            {
                // Each category searches its flattened items ignoring case; the first category in
                // load order that finds one decides the result, so a key defined in both the main
                // file and a plug-in file resolves to the main file's item.
                工事情報Item item = category.GetItemByConstructionInfoKey(constructionInfoKey);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 工事情報項目の定義XMLファイルのルートのdataSettingsKey属性が
        /// 指定したキーの工事情報項目を返す
        /// </summary>
        /// <param name="dataSettingsKey">
        /// 指定する工事情報項目の定義XMLファイルのルートの
        /// dataSettingsKey属性で指定しているキー
        /// </param>
        /// <returns>工事情報項目</returns>
        public 工事情報Item GetItemByDataSettingsKey(string dataSettingsKey)
        {
            // The same search as above keyed on dataSettingsKey; 工事情報Manager uses it to pair each
            // item with its counterpart loaded from DataSettings.
            if (dataSettingsKey == "")
            {
                return null;
            }

            foreach (工事情報Category category in categories_)
            {
                工事情報Item item = category.GetItemByDataSettingsKey(dataSettingsKey);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 工事情報項目の定義XMLファイルのルートのnameRange属性が
        /// 指定した名前の工事情報項目を返す
        /// </summary>
        /// <param name="nameRange">
        /// 指定する工事情報項目の定義XMLファイルのルートの
        /// nameRange属性で指定している名前
        /// </param>
        /// <returns>工事情報項目</returns>
        public 工事情報Item GetItemByNameRange(string nameRange)
        {
            // The same search keyed on nameRange; 工事情報Manager uses it to locate the items it fills
            // with the project's basic data.
            if (nameRange == "")
            {
                return null;
            }

            foreach (工事情報Category category in categories_)
            {
                工事情報Item item = category.GetItemByNameRange(nameRange);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion メソッド

        #region フィールド
        /// <summary>
        /// KojiBasalAttrフォルダのパス
        /// </summary>
        private string kojiBasalAttrPath_;

        /// <summary>
        /// 工事情報カテゴリの集合
        /// </summary>
        private List<工事情報Category> categories_ = new List<工事情報Category>();
        #endregion フィールド
    }
}
