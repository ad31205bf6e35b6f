/*
 * Represents one construction-information entry: definition values (title, nameRange,
 * constructionInfoKey, dataSettingsKey, isSystem, saveRegistry) read from a setting element, plus
 * a changeable data value. After DeserializeKojiBasalAttrSetting fills the definition, the data,
 * and for non-system items the title, can be read from or written to three stores: a
 * constructionInfo document whose element names are the keys, a constructionInfo2 document whose
 * elements carry a key attribute, and an XmlConfiguration under "KojiBasalAttr/" plus the
 * dataSettingsKey. Each store method does nothing when the item's key for that store is empty or,
 * for the XML forms, does not match the element, so callers can offer every element to every item.
 */
using System;
using System.Xml;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報項目を表す型
    /// </summary>
    public class 工事情報Item : I工事情報Item
    {
        #region 代入・関係
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        /// <summary>
        /// タイトルを取得／設定
        /// </summary>
        public string Title
        {
            get
            {
                return title_;
            }
            set
            {
                // The setter is ignored while isSystem_ is true, which is the default unless the
                // setting element sets isSystem to false, so system items keep the title from the
                // setting file.
                if (isSystem_ == false)
                {
                    // A null title is stored as an empty string.
                    title_ = (value == null ? "" : value);
                }
            }
        }

        /// <summary>
        /// データを取得／設定
        /// </summary>
        public string Data
        {
            get
            {
                return dataValue_;
            }
            set
            {
                // A null value is stored as an empty string, so assignments through this setter
                // never leave Data null.
                dataValue_ = (value == null ? "" : value);
            }
        }

        /// <summary>
        /// 名前定義を取得
        /// </summary>
        public string NameRange
        {
            get
            {
                return nameRange_;
            }
        }

        /// <summary>
        /// constructionInfoエレメント用のキーを取得
        /// </summary>
        public string ConstructionInfoKey
        {
            get
            {
                return constructionInfoKey_;
            }
        }

        /// <summary>
        /// DataSettings.xmlファイル用のキーを取得
        /// </summary>
        public string DataSettingsKey
        {
            get
            {
                return dataSettingsKey_;
            }
        }

        /// <summary>
        /// システムで管理している項目かを取得
        /// </summary>
        public bool IsSystem
        {
            get
            {
                return isSystem_;
            }
        }

        /// <summary>
        /// KojiDataで取得している項目かを取得
        /// </summary>
        public bool IsKojiData
        {
            get
            {
                return isKojiData_;
            }

            set
            {
                // 工事情報Manager sets this for every item it fills from KojiData, and its
                // IsChangeData uses the flag to limit comparisons to those items.
                isKojiData_ = value;
            }
        }

        /// <summary>
        /// ＤｅｋｉＳｐａｒｔ独自のデータベースを保持しているかを取得
        /// </summary>
        public bool IsSaveRegistry
        {
            get
            {
                return isSaveRegistry_;
            }
        }
        #endregion//代入・関係

        #region メソッド
        //--------------------------------------------------
        // XML
        //--------------------------------------------------
        /// <summary>
        /// kojiBasalAttrSettingエレメントのアイテム部分から
        /// 工事情報項目の情報を復元
        /// </summary>
        /// <param name="element">kojiBasalAttrSettingエレメントのアイテム部分</param>
        public void DeserializeKojiBasalAttrSetting(System.Xml.XmlElement element)
        {
            // Each attribute overwrites its field only when present, so omitted attributes keep
            // their field defaults, such as isSystem_ staying true.
            if (element.HasAttribute("title"))
            {
                title_ = element.GetAttribute("title");
            }

            if (element.HasAttribute("nameRange"))
            {
                nameRange_ = element.GetAttribute("nameRange");
            }

            if (element.HasAttribute("constructionInfoKey"))
            {
                constructionInfoKey_ = element.GetAttribute("constructionInfoKey");
            }

            if (element.HasAttribute("dataSettingsKey"))
            {
                dataSettingsKey_ = element.GetAttribute("dataSettingsKey");
            }

            if (element.HasAttribute("isSystem"))
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws FormatException and aborts loading of the setting file.
                isSystem_ = Convert.ToBoolean(element.GetAttribute("isSystem"));
            }

            if (element.HasAttribute("saveRegistry"))
            {
                isSaveRegistry_ = Convert.ToBoolean(element.GetAttribute("saveRegistry"));
            }
        }

        /// <summary>
        /// constructionInfoXMLファイルから工事情報項目の情報を復元
        /// </summary>
        /// <param name="element">constructionInfoXMLファイルのエレメント</param>
        public void DeserializeConstructionInfo(System.Xml.XmlElement element)
        {
            // The element's name is the key: only the element named exactly like
            // constructionInfoKey_ supplies its inner text as the data; the comparison is
            // case-sensitive.
            if (element.Name == constructionInfoKey_)
            {
                dataValue_ = element.InnerText;
            }
        }

        /// <summary>
        /// 工事情報項目の情報から
        /// constructionInfoXMLファイルのエレメントを作成
        /// </summary>
        /// <param name="element">constructionInfoXMLファイルのエレメント</param>
        public void SerializeConstructionInfo(System.Xml.XmlElement element)
        {
            // Writes only into the element whose name equals a non-empty key; every other element
            // passed in is left untouched.
            if (constructionInfoKey_ != "" && element.Name == constructionInfoKey_)
            {
                if (string.IsNullOrEmpty(dataValue_))
                {
                    // Empty data is written by making the element empty, which XmlDocument
                    // serialises as a self-closing tag, instead of storing empty text.
                    element.IsEmpty = true;
                }
                else
                {
                    element.InnerText = dataValue_;
                }
            }
        }

        /// <summary>
        /// constructionInfo2XMLファイルから工事情報項目の情報を復元
        /// </summary>
        /// <param name="element">constructionInfo2XMLファイルのエレメント</param>
        public void DeserializeConstructionInfo2(System.Xml.XmlElement element)
        {
            // GetAttribute returns an empty string for a missing attribute, so the HasAttribute
            // check stops an element without a key from matching an item whose key is empty.
            if (element.HasAttribute("key") && element.GetAttribute("key") == constructionInfoKey_)
            {
                // System items ignore the stored title and keep the one from the setting file.
                if (isSystem_ == false && element.HasAttribute("title"))
                {
                    title_ = element.GetAttribute("title");
                }
                // The data is replaced only when the attribute is present; otherwise the current
                // value stays.
                if (element.HasAttribute("data"))
                {
                    dataValue_ = element.GetAttribute("data");
                }
            }
        }

        /// <summary>
        /// 工事情報項目の情報から
        /// constructionInfo2XMLファイルのエレメントを作成
        /// </summary>
        /// <param name="element">constructionInfo2XMLファイルのエレメント</param>
        public void SerializeConstructionInfo2(System.Xml.XmlElement element)
        {
            // Items without a constructionInfoKey add nothing, leaving the caller's element
            // without attributes.
            if (constructionInfoKey_ != "")
            {
                element.SetAttribute("key", constructionInfoKey_);
                // The title is written for system items too, although reading it back ignores it
                // for them.
                element.SetAttribute("title", title_);
                element.SetAttribute("data", dataValue_);
            }
        }

        /// <summary>
        /// XMLConfigurationから工事情報項目の情報を復元
        /// </summary>
        /// <param name="dataSettings">DataSettingsの実体</param>
        public void DeserializeDataSettings(Valsano.Utils.Configuration.XmlConfiguration dataSettings)
        {
            if (dataSettingsKey_ != "")
            {
                // The setting path is "KojiBasalAttr/" plus the key, e.g.
                // "KojiBasalAttr/kojiName1"; the current value is passed as ReadString's default
                // argument.
                dataValue_ = dataSettings.ReadString(
                    "KojiBasalAttr/" + dataSettingsKey_, dataValue_);
            }
        }

        /// <summary>
        /// 工事情報項目の情報からXMLConfigurationを作成
        /// </summary>
        /// <param name="dataSettings">DataSettingsの実体</param>
        public void SerializeDataSettings(Valsano.Utils.Configuration.XmlConfiguration dataSettings)
        {
            if (dataSettingsKey_ != "")
            {
                // Writes under the same path that DeserializeDataSettings reads, so the value
                // saved for a key is the one read back for it.
                dataSettings.WriteString(
                    "KojiBasalAttr/" + dataSettingsKey_, dataValue_);
            }
        }
        #endregion メソッド

        #region フィールド
        /// <summary>
        /// タイトル
        /// </summary>
        private string title_ = "";

        /// <summary>
        /// データの値
        /// </summary>
        private string dataValue_ = "";

        /// <summary>
        /// 名前定義
        /// </summary>
        private string nameRange_ = "";

        /// <summary>
        /// constructionInfoエレメント用のキー
        /// </summary>
        private string constructionInfoKey_ = "";

        /// <summary>
        /// DataSettings.xmlファイル用のキー
        /// </summary>
        private string dataSettingsKey_ = "";

        /// <summary>
        /// システムで管理する項目かどうか
        /// </summary>
        private bool isSystem_ = true;

        /// <summary>
        /// KojiDataで取得する項目かどうか
        /// </summary>
        private bool isKojiData_ = false;
        
        /// <summary>
        /// ＤｅｋｉＳｐａｒｔ独自のデータベースを保持しているか
        /// </summary>
        private bool isSaveRegistry_ = false;
        #endregion フィールド
    }
}
