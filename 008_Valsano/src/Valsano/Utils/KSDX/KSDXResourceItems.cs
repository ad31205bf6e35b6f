/*
 * An ordered list of resources that belong to one task. Add and Insert set each item's 親工種 to that
 * task, so the item's back-reference matches the list that holds it. The class also offers indexed
 * access, foreach support, lookup by item or by name, and an IEnumerable view for LINQ.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.KSDX
{
    /// <summary>
    /// KSDX工種に属する資材データの集合を表します
    /// </summary>
    public class KSDXResourceItems
    {
        private List<KSDXResourceItem> _items;
        /// <summary>
        /// Set once in the constructor and given to every item added or inserted.
        /// </summary>
        private KSDXTaskItem _parentTask;
        /// <summary>
        /// KSDXResourceItemsオブジェクトを初期化します
        /// </summary>
        /// <param name="parentTask">親の工種</param>
        public KSDXResourceItems(KSDXTaskItem parentTask)
        {
            _parentTask = parentTask;
            _items = new List<KSDXResourceItem>();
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
        public KSDXResourceItem this[int index]
        {
            get
            {
                return _items[index];
            }
        }
        /// <summary>
        /// ループ構文（foreach）で回すことを可能にする為に、GetEnumeratorメソッドを持たせます。
        /// </summary>
        public IEnumerator<KSDXResourceItem> GetEnumerator()
        {
            // Count is read again on each pass, so removing items during foreach ends the loop
            // early instead of throwing.
            for (int j = 0; j < Count; j++) //全ての要素の数だけ繰り返す
            {
                yield return this[j];
            }
        }
        /// <summary>
        /// 指定した要素を追加します
        /// </summary>
        public void Add(KSDXResourceItem item)
        {
            // The back-reference is overwritten without removing the item from any other list that
            // holds it.
            item.親工種 = _parentTask;
            _items.Add(item);
        }
        /// <summary>
        /// 指定した要素を削除します
        /// </summary>
        public void Remove(KSDXResourceItem item)
        {
            // The removed item keeps its 親工種 value.
            _items.Remove(item);
        }
        /// <summary>
        /// 指定した番地の要素を削除します
        /// </summary>
        public void RemoveAt(int index)
        {
            // The item is removed by value, so with duplicate equal items the first one in the
            // list goes, which may not be the one at index.
            this.Remove(_items[index]);
        }
        /// <summary>
        /// 指定した資材データのインデックスを取得します。見当たらない場合は-1を返します
        /// </summary>
        public int IndexOf(KSDXResourceItem item)
        {
            return _items.IndexOf(item);
        }
        /// <summary>
        /// 指定した名称の資材データのインデックスを取得します
        /// </summary>
        public int IndexOfName(string name)
        {
            // Returns the first index for which StringUtility.CompareNoCase gives 0, or -1 when
            // none matches.
            for (int i = 0; i < _items.Count; i++)
            {
                if (StringUtility.CompareNoCase(_items[i].名称, name) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// 指定した番地に資材データを挿入する。
        /// </summary>
        public void Insert(int index, KSDXResourceItem item)
        {
            // index may equal Count to append; a larger or negative index makes List.Insert throw
            // ArgumentOutOfRangeException.
            item.親工種 = _parentTask;
            _items.Insert(index, item);
        }


        /// <summary>
        /// 資材データを列挙可能なコレクションとして返します。
        /// </summary>
        public IEnumerable<KSDXResourceItem> GetEnumerable()
        {
            // This uses List's own enumerator, so changing the list while enumerating throws
            // InvalidOperationException, unlike GetEnumerator.
            foreach (KSDXResourceItem i in _items)
            {
                yield return i;
            }
        }

    }
}
