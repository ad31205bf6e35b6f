/*
 * Holds one category parsed from a category element: its name, a numbered list of data titles, and
 * an ordered mix of single items and item groups. 工事情報Categories creates an empty instance and
 * calls DeserializeKojiBasalAttrSetting once to fill it. The three key lookups flatten the mix
 * into plain items through Get工事情報Items on every call, compare keys ignoring letter case, and
 * return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報カテゴリを表す型
    /// </summary>
    public class 工事情報Category
    {
        /// <summary>
        /// categoryElementからカテゴリの情報を復元
        /// </summary>
        /// <param name="categoryElement">
        /// 工事基本情報設定XMLファイルのカテゴリのエレメント
        /// </param>
        public void DeserializeKojiBasalAttrSetting(System.Xml.XmlElement categoryElement)
        {
            // カテゴリ名の設定
            if (categoryElement.HasAttribute("name"))
            {
                // Without a name attribute the name stays an empty string, so CategoryName is
                // never null.
                categoryName_ = categoryElement.GetAttribute("name");
            }

            // データのタイトル名一覧の設定
            int dataTitleNumber;
            // Titles are read from dataTitle1, dataTitle2 and so on, stopping at the first missing
            // number; with dataTitle1, dataTitle2 and dataTitle4 present, only the first two are
            // kept.
            for (dataTitleNumber = 1; categoryElement.HasAttribute("dataTitle" + dataTitleNumber);
                ++dataTitleNumber)
            {
                dataTitles_.Add(categoryElement.GetAttribute("dataTitle" + dataTitleNumber));
            }

            // 工事情報項目を登録
            foreach (System.Xml.XmlElement itemOrItemGroupElement in categoryElement.SelectNodes("*"))
            {
                // SelectNodes("*") yields element children only; elements named neither itemGroup
                // nor item are skipped, and the list keeps document order.
                if (itemOrItemGroupElement.Name == "itemGroup")
                {
                    // アイテムグループ登録
                    工事情報ItemGroup itemGroup = new 工事情報ItemGroup();
                    // The group parses its own element and is stored as one entry, so Count and
                    // the indexer treat a whole group as a single position.
                    itemGroup.DeserializeKojiBasalAttrSetting(itemOrItemGroupElement);
                    items_.Add(itemGroup);
                }
                else if (itemOrItemGroupElement.Name == "item")
                {
                    // アイテム登録
                    工事情報Item item = new 工事情報Item();
                    item.DeserializeKojiBasalAttrSetting(itemOrItemGroupElement);
                    items_.Add(item);
                }
            }
        }

        #region プロパティ
        /// <summary>
        /// カテゴリの名前を取得
        /// </summary>
        public string CategoryName
        {
            get
            {
                return categoryName_;
            }
        }

        /// <summary>
        /// 工事情報項目の数を取得
        /// </summary>
        public int Count
        {
            get
            {
                return items_.Count;
            }
        }

        /// <summary>
        /// 指定した位置の工事情報項目等を取得
        /// </summary>
        public I工事情報Item this[int index]
        {
            get
            {
                // The entry may be a single item or an item group; callers needing plain items
                // should use Get工事情報Items instead.
                return items_[index];
            }
        }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// 工事情報項目等のリストを返す反復子を取得
        /// </summary>
        public IEnumerator<I工事情報Item> GetEnumerator()
        {
            // The public GetEnumerator lets foreach walk the entries, groups included, in document
            // order.
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// データのタイトル名の一覧を取得
        /// </summary>
        public List<string> DataTitles
        {
            get
            {
                // The field itself is returned, not a copy, so changes made by a caller alter this
                // category's titles.
                return dataTitles_;
            }
        }

        /// <summary>
        /// カテゴリの中で指定した工事情報項目等の工事情報項目を全て返す
        /// </summary>
        public List<工事情報Item> Get工事情報Items()
        {
            // A new list is built on each call: single items are added as they are and each group
            // contributes the items its own Get工事情報Items returns, keeping order; entries A,
            // group{B, C}, D give A, B, C, D.
            List<工事情報Item> items = new List<工事情報Item>();

            foreach (I工事情報Item I工事情報Item in items_)
            {
                // Entries of any other type implementing I工事情報Item contribute nothing.
                if (I工事情報Item is 工事情報Item)
                {
                    items.Add((工事情報Item)I工事情報Item);
                }
                else if (I工事情報Item is 工事情報ItemGroup)
                {
                    items.AddRange(((工事情報ItemGroup)I工事情報Item).Get工事情報Items());
                }
            }

            return items;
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
            // An empty key returns null before the search, so items that never received a
            // constructionInfoKey are unreachable here.
            if (constructionInfoKey == "")
            {
                return null;
            }

            return Get工事情報Items().Find(
                delegate(工事情報Item item)
                {
                    // Both sides are upper-cased, so "kojino" matches "KojiNo"; List.Find returns
                    // the first matching item or null.
                    return item.ConstructionInfoKey.ToUpper() == constructionInfoKey.ToUpper();
                }
            );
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
            if (dataSettingsKey == "")
            {
                return null;
            }

            // Same flattening and case-insensitive first-match search, keyed on dataSettingsKey.
            return Get工事情報Items().Find(
                delegate(工事情報Item item)
                {
                    return item.DataSettingsKey.ToUpper() == dataSettingsKey.ToUpper();
                }
            );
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
            if (nameRange == "")
            {
                return null;
            }

            // Same flattening and case-insensitive first-match search, keyed on nameRange.
            return Get工事情報Items().Find(
                delegate(工事情報Item item)
                {
                    return item.NameRange.ToUpper() == nameRange.ToUpper();
                }
            );
        }
        #endregion メソッド

        #region フィールド
        /// <summary>
        /// 工事情報項目等の集合
        /// </summary>
        private List<I工事情報Item> items_ = new List<I工事情報Item>();

        /// <summary>
        /// カテゴリの名前
        /// </summary>
        private string categoryName_ = "";

        /// <summary>
        /// 工事情報のタイトル名の列
        /// </summary>
        private List<string> dataTitles_ = new List<string>();
        #endregion フィールド
    }
}
