/*
 * Resolves dot-separated property paths such as "Orders.Name" against object graphs by reflection,
 * to read a property's type name, read values, write values or test whether a path yields
 * anything. Each segment is matched by exact name against the current object's public properties,
 * and the matched value becomes the object for the next segment. When the current object is an
 * IEnumerable, the segment is applied to its elements instead of the collection itself, so reads
 * across collections flatten into one sequence. GetValue, SetValue and Exists share the GetObject
 * and GetObjectPropertyInfo walk, while GetType uses its own ref-based walk through
 * GetProperty(ref) and GetOwnProperty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace Valsano.Utils
{
    public static class RefrectionUtils
    {
        /// <summary>
        /// プロパティパス（2.name）からオブジェクトのタイプを返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetType(object obj, string key)
        {
            string[] names = key.Split(new char[] { '.' });
            if (obj == null || names.Length == 0)
                return string.Empty;

            // Each step replaces obj with the matched property's value, so after the loop pi
            // describes the last segment; for "Customer.Age" obj first becomes the Customer value,
            // then pi becomes the Age property.
            PropertyInfo pi = null;
            for (int i = 0; i < names.Length; i++)
                pi = GetProperty(ref obj, names[i]);

            // For a Nullable<T> property the name of T is returned, so an int? property yields
            // "Int32" rather than "Nullable`1".
            if (IsNullable(pi.PropertyType))
                return pi.PropertyType.GetGenericArguments()[0].Name;
            else
                return pi.PropertyType.Name;
        }

        /// <summary>
        /// プロパティパス（2.name）からオブジェクトのプロパティを返す。
        /// 渡したオブジェクトにPropertyInfoがない場合は、最初に見つかったプロパティを返す。
        /// Entity Frameworkのコンプレックスタイプのルックアップのonプロパティ用
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static PropertyInfo GetProperty(ref object obj, string key)
        {
            obj.GetType();

            // For a collection, elements are tried in order and the first element owning the
            // property wins; obj becomes that element's property value and later elements are
            // ignored, while no match returns null and leaves obj as the collection.
            if (obj is System.Collections.IEnumerable)
            {
                foreach (object param in (System.Collections.IEnumerable)obj)
                {
                    object o = param;
                    var pi = GetOwnProperty(ref o, key);
                    if (pi != null)
                    {
                        obj = o;
                        return pi;
                    }
                }
                return null;
            }
            else
            {
                return GetOwnProperty(ref obj, key);                
            }
        }

        /// <summary>
        /// プロパティパス（2.name）からオブジェクトのプロパティを返す。
        /// 渡したオブジェクトにPropertyInfoがない場合は、null。
        /// Entity Frameworkのコンプレックスタイプのルックアンプのonプロパティ用
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static PropertyInfo GetOwnProperty(ref object obj, string key)
        {
            // Unlike the non-ref GetProperty overload, a null object throws here instead of
            // returning null.
            if (obj == null)
                throw new System.NullReferenceException();

            Type type = obj.GetType();
            PropertyInfo[] pis = type.GetProperties();

            foreach (var pi in pis)
            {
                // Names are compared ordinally and case-sensitively, and the first match in
                // GetProperties order is used.
                if (pi.Name.Equals(key))
                {
                    // Moving obj to the property's value is what lets the caller continue with the
                    // next segment.
                    obj = pi.GetValue(obj, null);
                    return pi;
                }
            }
            return null;
        }

        /// <summary>
        /// タイプが可変Nullableか
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IsNullable(Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// プロパティパス（2.name）からオブジェクトの値を返す。
        /// 列挙型の場合も単一オブジェクトのリストを返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static IEnumerable<object> GetValue(object obj, string key)
        {
            // Because this method is an iterator, the null check and exception below run only when
            // enumeration starts, not when GetValue is called.
            string[] keys = key.Split(new char[] { '.' });
            if (obj == null || keys.Length == 0)
                throw new Exception();

            foreach (var o in GetValue(obj, keys, 0))
                yield return o;
        }

        /// <summary>
        /// プロパティ配列（2.name）からオブジェクトの値を返す。
        /// 列挙型の場合も単一オブジェクトのリストを返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static IEnumerable<object> GetValue(object obj, string[] keys, int index)
        {
            List<object> temp = new List<object>(GetObject(obj, keys[index]));
            
            // More segments remain unless index is the last; for ["Orders","Name"], index 0
            // recurses into each Orders value and index 1 yields the Name values.
            if (index + 1 <= keys.Length - 1)
            {
                foreach (object tempObject in temp)
                {
                    // A null intermediate value ends that branch without error, so a null mid-path
                    // simply contributes no results.
                    if (tempObject != null)
                    {
                        foreach (var o in GetValue(tempObject, keys, index + 1))
                            yield return o;
                    }
                }
            }
            else
            {
                // At the last segment every value is yielded, nulls included, so Exists treats a
                // null final property as present.
                foreach (object o in temp)
                    yield return o;
            }
        }

        /// <summary>
        /// オブジェクトから名前のプロパティを抽出する。
        /// マルチオブジェクトの場合は、プロパティをリストで返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static IEnumerable<object> GetObject(object obj, string key)
        {
            List<PropertyInfo> pis = new List<PropertyInfo>(GetObjectPropertyInfo(obj, key));

            // For a collection, each element having the property contributes its value and
            // elements lacking it are skipped; the collection's own properties such as Count are
            // never matched.
            if (obj is System.Collections.IEnumerable)
            {
                foreach (object param in (System.Collections.IEnumerable)obj)
                {
                    PropertyInfo pi = GetProperty(param, key);
                    if (pi != null)
                        yield return pi.GetValue(param, null);
                }
            }
            else
            {
                // A single object yields at most one value, since pis holds zero or one entry in
                // this branch.
                foreach (PropertyInfo pi in pis)
                    if (pi != null)
                        yield return pi.GetValue(obj, null);
            }
        }

        /// <summary>
        /// オブジェクトから名前のプロパティ情報を抽出する。
        /// マルチオブジェクトの場合は、各要素のプロパティ情報を返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static IEnumerable<PropertyInfo> GetObjectPropertyInfo(object obj, string key)
        {
            // One PropertyInfo is returned per matching element, so a list of three elements of
            // one type yields three equal entries.
            if (obj is System.Collections.IEnumerable)
            {
                foreach (object param in (System.Collections.IEnumerable)obj)
                {
                    PropertyInfo pi = GetProperty(param, key);
                    if (pi != null)
                    {
                        yield return pi;
                    }
                }
            }
            else
            {
                PropertyInfo pi = GetProperty(obj, key);
                if (pi != null)
                    yield return pi;
            }
        }

        /// <summary>
        /// 指定したオブジェクトからプロパティ情報を抽出する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static PropertyInfo GetProperty(object obj, string key)
        {
            // A null object yields null rather than throwing, which lets the collection loops skip
            // null elements.
            if (obj != null)
            {
                Type type = obj.GetType();
                PropertyInfo[] pis = type.GetProperties();

                foreach (var pi in pis)
                {
                    if (pi.Name.Equals(key))
                        return pi;
                }
            }
            return null;
        }

        /// <summary>
        /// オブジェクトの値をセットします。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetValue(object obj, string key, object value)
        {
            SetProperty(obj, key.Split(new char[] { '.' }), 0, value);
        }

        /// <summary>
        /// オブジェクトのプロパティに値をセットします。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private static void SetProperty(object obj, string[] keys, int index, object value)
        {
            List<PropertyInfo> pis = new List<PropertyInfo>(GetObjectPropertyInfo(obj, keys[index]));

            // Intermediate segments are walked with GetObject, so a collection along the path fans
            // the write out to every element's value.
            if (index + 1 <= keys.Length - 1)
            {
                foreach (object tempObject in GetObject(obj, keys[index]))
                    SetProperty(tempObject, keys, index + 1, value);
            }
            else
            {
                if (obj is IEnumerable)
                {
                    // Each element is set with every collected PropertyInfo; two elements of one
                    // type give four SetValue calls writing the same value.
                    foreach (object param in (IEnumerable)obj)
                        foreach (PropertyInfo pi in pis)
                            pi.SetValue(param, value, null);
                }
                else
                {
                    foreach (PropertyInfo pi in pis)
                        pi.SetValue(obj, value, null);
                }
            }
        }

        /// <summary>
        /// プロパティが存在するかどうか取得します。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Exists(object obj, string key)
        {
            // The whole path is enumerated and any yielded value, even a null at the last segment,
            // counts as existing; a null obj throws from GetValue.
            List<object> objs = new List<object>(GetValue(obj, key));
            return objs.Count > 0;
        }
    }
}
