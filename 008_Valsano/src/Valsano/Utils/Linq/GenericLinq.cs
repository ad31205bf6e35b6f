/*
 * Extension helpers over sequences: key lookups on plain sequences of key-value pairs, filters
 * that drop nulls, index reads that give null when out of range, moving chosen items within a
 * list, and Distinct by a projected value. Most helpers that return a sequence first copy the
 * input into a new list or array, while the NotNullAll overloads and Distinct stay lazy.
 * ValueEqualityComparer backs the Distinct overload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Valsano.Utils.Comparers;

namespace Valsano.Utils.Linq
{
    public static class GenericLinq
    {
        /// <summary>キーと値のペアを LINQ 形式で登録する
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="items"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [DebuggerStepThrough]
        public static void Add<TKey, TValue>(this ICollection<KeyValuePair<TKey, TValue>> items
            , TKey key, TValue value)
        {
            // Appends a pair without checking for an existing key, so duplicate keys are kept.
            items.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>キーが存在するかどうか取得する
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="items"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static bool ContainsKey<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> items
            , TKey key)
        {
            // A linear scan that calls Equals on each stored key, so stored keys must not be null.
            return items.Any(p => p.Key.Equals(key));
        }

        /// <summary>指定したキーの値を取得する
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="items"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static TValue GetValue<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> items
            , TKey key)
        {
            // Returns the first match; First throws InvalidOperationException when no pair has the
            // key.
            return items.First(p => p.Key.Equals(key)).Value;
        }

        /// <summary>指定したキーの値を取得する(同じキーが連続していた場合、最後の要素を取得)
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="items"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static TValue GetValueLast<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> items
    , TKey key)
        {
            // Returns the last matching pair; it throws like GetValue when there is none.
            return items.Last(p => p.Key.Equals(key)).Value;
        }

        /// <summary>Null以外のアイテムを取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<T> NotNullAll<T>(this IEnumerable<T?> items) where T : struct
        {
            return items.Where(q => q.HasValue).Select(q => q.Value);
        }
        /// <summary>Null以外のアイテムを取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<T> NotNullAll<T>(this IEnumerable<T> items) where T : class
        {
            return items.Where(q => q != null);
        }
        /// <summary>Null以外のアイテムを取得する
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="items"></param>
        /// <param name="selector"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<TResult> NotNullAll<TSource, TResult>(this IEnumerable<TSource> items
            , Func<TSource, TResult> selector)
        {
            // The null check on the selector's result only removes anything when TResult is a
            // reference or nullable type.
            return items.Where(q => q != null).Select(selector).Where(q=>q != null);
        }
        /// <summary>Null以外のアイテムを取得する
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="items"></param>
        /// <param name="selector"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<TResult> NotNullAll<TSource, TResult>(this IEnumerable<TSource> items
            , Func<TSource, TResult?> selector) where TResult : struct
        {
            // Null source items are dropped before the selector runs, then null results are
            // dropped and the rest unwrapped.
            return items.Where(q => q != null).Select(selector).NotNullAll();
        }
        /// <summary>指定したインデックスのアイテムを取得する（indexが範囲外の場合はnullを返す）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static T GetItemC<T>(this IEnumerable<T> items, int index) where T : class
        {
            // Copies the whole sequence on each call; a stored null looks the same as an
            // out-of-range index.
            var list = items.ToArray();
            if (index < 0 || index >= list.Length)
            {
                return null;
            }
            else
            {
                return list[index];
            }
        }
        /// <summary>指定したインデックスのアイテムを取得する（indexが範囲外の場合はnullを返す）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static T? GetItemS<T>(this IEnumerable<T> items, int index) where T : struct
        {
            // Works like GetItemC, but wraps the item in a nullable value.
            var list = items.ToArray();
            if (index < 0 || index >= list.Length)
            {
                return null;
            }
            else
            {
                return list[index];
            }
        }

        /// <summary>最後のアイテム以外のアイテムを取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<T> NotLast<T>(this IEnumerable<T> items)
        {
            // Returns a copy without the last item; an empty input gives an empty list.
            var list = items.ToList();
            if (list.Count > 0)
            {
                list.RemoveAt(list.Count - 1);
            }
            return list;
        }

        /// <summary>シーケンスを結合する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<T> Join<T>(this IEnumerable<IEnumerable<T>> items)
        {
            // Flattens eagerly, keeping the order of the outer and inner sequences.
            List<T> list = new List<T>();
            foreach (IEnumerable<T> item in items)
            {
                list.AddRange(item);
            }
            return list;
        }

        /// <summary>指定したアイテム列を指定した数だけずらす（リスト末尾、先頭を超える場合は操作なし）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="moveItems"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static IEnumerable<T> OffsetItem<T>(this IEnumerable<T> items, T[] moveItems, int offset)
            where T : class
        {
            // Works on a copy, so the input sequence itself is not changed.
            var list = items.ToList();
            var indexes = moveItems.Select(q => list.IndexOf(q)).ToList();
            // An item that is missing from the list gives an IndexOf result of -1, and the list
            // comes back unchanged.
            if (indexes.Count == 0
                || indexes.Any(q => q < 0 || list.GetItemC(q + offset) == null))
            {
                return list;
            }

            // Moving the items nearest the direction of travel first stops them from passing each
            // other. For example, moving b and c by +1 in a, b, c, d handles c first, giving a, b,
            // d, c, and then b, giving a, d, b, c.
            indexes.Sort();
            if (offset > 0)
            {
                indexes.Reverse();
            }
            var items2 = (from q in indexes select list[q]).ToArray();
            foreach (var item in items2)
            {
                // Looks the item up again because earlier moves can shift its position; when equal
                // items are in the list, the first occurrence is the one moved.
                int index = list.IndexOf(item);
                list.RemoveAt(index);
                list.Insert(index + offset, item);
            }
            return list;
        }

        [DebuggerStepThrough]
        public static void AddRange<T>(this System.Collections.IList items, IEnumerable<T> addItems)
        {
            // Items are added one at a time through the non-generic IList, so value types are
            // boxed.
            foreach (T item in addItems)
            {
                items.Add(item);
            }
        }

        [DebuggerStepThrough]
        public static void AddRange<T>(this ICollection<T> items, IEnumerable<T> addItems)
        {
            // For a List<T> receiver, the compiler picks List's own AddRange method over this
            // extension.
            foreach (T item in addItems)
            {
                items.Add(item);
            }
        }

        [DebuggerStepThrough]
        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action)
        {
            // Runs eagerly, and an exception from action stops the loop.
            foreach (T item in items)
            {
                action(item);
            }
        }

        [DebuggerStepThrough]
        public static IEnumerable<T> Distinct<T, TValue>(this IEnumerable<T> items, Func<T ,TValue> comparison) where T : class
        {
            // Keeps the first item for each distinct projected value.
            return items.Distinct(new ValueEqualityComparer<T, TValue>(comparison));
        }
    }
}


namespace Valsano.Utils.Comparers
{
    /// <summary>
    /// Compares items only by the value that the supplied function projects from them.
    /// </summary>
    class ValueEqualityComparer<T, TValue> : System.Collections.Generic.IEqualityComparer<T> where T : class
    {
        Func<T, TValue> comparison;
        public ValueEqualityComparer(Func<T, TValue> comparison)
        {
            this.comparison = comparison;
        }
        #region IEqualityComparer<T> Member

        public bool Equals(T x, T y)
        {
            // Object.Equals treats two null projections as equal and otherwise calls the projected
            // value's own Equals.
            return Object.Equals(comparison(x), comparison(y));
        }

        public int GetHashCode(T obj)
        {
            // A constant hash sends every item to the same bucket, so Equals on the projections
            // alone decides equality, and items with equal projections share a hash as required.
            return 0;
        }

        #endregion
    }
}
