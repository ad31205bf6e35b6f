/*
 * Reads an itemGroup XML element into a titled group whose children are plain items and further
 * groups, kept in document order. DeserializeKojiBasalAttrSetting has to run first; it fills the
 * group recursively in the same way the category does. After that, Count, the indexer and
 * GetEnumerator expose only the direct children. Get工事情報Items flattens the tree into plain items
 * for the category's key lookups.
 */
using System.Collections.Generic;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報項目のタイトルをグループ化する型
    /// </summary>
    public class 工事情報ItemGroup : I工事情報Item
    {
        /// <summary>
        /// kojiBasalAttrSettingエレメントのアイテムグループ部分から
        /// アイテムグループの情報を復元
        /// </summary>
        /// <param name="groupElement">kojiBasalAttrSettingエレメントのアイテムグループ部分</param>
        public void DeserializeKojiBasalAttrSetting(System.Xml.XmlElement groupElement)
        {
            // A group without a "title" attribute keeps "".
            if (groupElement.HasAttribute("title"))
            {
                title_ = groupElement.GetAttribute("title");
            }

            // アイテムグループとアイテムを登録
            foreach (System.Xml.XmlElement itemOrItemGroupElement in groupElement.SelectNodes("*"))
            {
                // Only children named itemGroup or item are kept; an element with any other name
                // is skipped without error.
                if (itemOrItemGroupElement.Name == "itemGroup")
                {
                    // アイテムグループ登録
                    工事情報ItemGroup itemGroup = new 工事情報ItemGroup();
                    // The nested group is fully built before it is added, so the depth of the tree
                    // matches the XML nesting.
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

        /// <summary>
        /// アイテムグループで指定した工事情報項目を全て返す
        /// </summary>
        public List<工事情報Item> Get工事情報Items()
        {
            // Returns items from nested groups depth-first in document order, the order the
            // category lookups search.
            List<工事情報Item> items = new List<工事情報Item>();

            foreach (I工事情報Item I工事情報Item in items_)
            {
                // The type tests decide the output: a child that is neither an item nor a group is
                // left out of the result.
                if (I工事情報Item is 工事情報Item)
                {
                    items.Add((工事情報Item)I工事情報Item);
                }
                else if (I工事情報Item is 工事情報ItemGroup)
                {
                    // A group nested two levels down contributes its items here through the
                    // recursive call, at the position its element held.
                    items.AddRange(((工事情報ItemGroup)I工事情報Item).Get工事情報Items());
                }

            }

            return items;
        }

        #region プロパティ
        /// <summary>
        /// グループに対してのタイトルを取得
        /// </summary>
        public string Title
        {
            get
            {
                return title_;
            }
        }

        /// <summary>
        /// 工事情報項目の数を取得
        /// </summary>
        public int Count
        {
            get
            {
                // Counts direct children only: a group holding one nested group of three items
                // reports 1 here, while Get工事情報Items returns 3.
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
                // An index outside 0 to Count - 1 throws from the underlying List.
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
            // Yields direct children, including groups; it does not descend into nested groups.
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }
        #endregion メソッド

        #region フィールド
        /// <summary>
        /// アイテムのコレクション
        /// </summary>
        private List<I工事情報Item> items_ = new List<I工事情報Item>();

        /// <summary>
        /// アイテムグループのタイトル
        /// </summary>
        private string title_ = "";
        #endregion フィールド
    }
}
