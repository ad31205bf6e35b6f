/*
 * Wraps a private list of KPDResourceItem and offers indexed access, add and remove, lookups by
 * item or by name, and a copy made item by item. GetEnumerator follows the C# foreach pattern, so
 * foreach works on this class without it implementing IEnumerable.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.KPD
{
    /// <summary>
    /// KPD工種に属する資材データの集合を表します
    /// </summary>
    public class KPDResourceItems
    {
        private List<KPDResourceItem> _items;
        /// <summary>
        /// KPDResourceItemsオブジェクトを初期化します
        /// </summary>
        public KPDResourceItems()
        {
            _items = new List<KPDResourceItem>();
        }
        /// <summary>
        /// 資材データの要素数を取得します
        /// </summary>
        public int Count { get { return _items.Count; } }
        /// <summary>
        /// リストからすべての資材データを消去します
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }
        /// <summary>
        /// 指定した番地の資材データを取得します
        /// </summary>
        public KPDResourceItem this[int index]
        {
            get
            {
                return _items[index];
            }
        }
        /// <summary>
        /// ループ構文（foreach）で回すことを可能にする為に、GetEnumeratorメソッドを持たせます。
        /// </summary>
        public IEnumerator<KPDResourceItem> GetEnumerator()
        {
            // Count is read again on each pass, so removing items during a foreach ends the loop
            // early instead of throwing as List's own enumerator would.
            for (int j = 0; j < Count; j++) //全ての要素の数だけ繰り返す
            {
                yield return this[j];
            }
        }
        /// <summary>
        /// 指定した要素を追加します
        /// </summary>
        public void Add(KPDResourceItem item)
        {
            _items.Add(item);
        }
        /// <summary>
        /// 指定した要素を削除します
        /// </summary>
        public void Remove(KPDResourceItem item)
        {
            // List.Remove removes only the first equal item and does nothing when there is no
            // match.
            _items.Remove(item);
        }
        /// <summary>
        /// 指定した番地の要素を削除します
        /// </summary>
        public void RemoveAt(int index)
        {
            // The item is looked up by index and then removed by value, so with duplicate equal
            // items the first one in the list is removed, which may not be the one at index.
            this.Remove(_items[index]);
        }
        /// <summary>
        /// 指定した資材データのインデックスを取得します。見当たらない場合は-1を返します
        /// </summary>
        public int IndexOf(KPDResourceItem item)
        {
            return _items.IndexOf(item);
        }
        /// <summary>
        /// 指定した名称の資材データのインデックスを取得します
        /// </summary>
        public int IndexOfName(string name)
        {
            // Returns the first index for which StringUtility.CompareNoCase gives 0, or -1 when
            // none matches; with duplicate names only the first is found.
            for (int i = 0; i < _items.Count; i++)
            {
                if (StringUtility.CompareNoCase(_items[i].名称, name) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        public KPDResourceItems Clone()
        {
            KPDResourceItems newobj = new KPDResourceItems();
            // Each item goes through KPDResourceItem.Clone, so the new list holds whatever that
            // method returns rather than the same references.
            for (int i = 0; i < this.Count; i++)
            {
                newobj.Add(this[i].Clone());
            }
            return newobj;
        }
    }
}
