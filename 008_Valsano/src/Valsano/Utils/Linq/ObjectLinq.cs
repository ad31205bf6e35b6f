/*
 * Small extension helpers: building an array from an item plus extras, string fallbacks and
 * parsing, turning byte sequences of fixed sizes into integers, and reading a member or method
 * name from a lambda expression tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Valsano.Utils.Linq
{
    public static class ObjectLinq
    {

        /// <summary>Objectの配列を作成する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="subItems"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static T[] ToMyArray<T>(this T item, params T[] subItems)
        {
            // The receiver comes first, then subItems in order; with no extras the result has one
            // element.
            List<T> items = new List<T>();
            items.Add(item);
            items.AddRange(subItems);
            return items.ToArray();
        }

        /// <summary>nullまたは""の場合、subValueを返す
        /// </summary>
        /// <param name="value"></param>
        /// <param name="subValue"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string NullOrEmptyTo(this string value, string subValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return subValue;
            }
            else
            {
                return value;
            }
        }

        /// <summary>文字列を指定した型の値に変換する（変換できない場合は null）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static T? ConvetType<T>(this string value) where T : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            try
            {
                // "12" for int gives 12, while any failure of the type's converter, such as "abc"
                // for int, gives null.
                return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>byte配列を数値に変換する
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static long? ToInt(this IEnumerable<byte> bytes)
        {
            // Only 2, 4 and 8 bytes are accepted, and any other length returns null. Values use
            // the machine's byte order and are sign-extended, so on a little-endian machine {
            // 0x01, 0x00 } gives 1 and { 0xFF, 0xFF } gives -1.
            byte[] bytesData = bytes.ToArray();
            if (bytesData.Length == 2)
            {
                return BitConverter.ToInt16(bytesData, 0);
            }
            else if (bytesData.Length == 4)
            {
                return BitConverter.ToInt32(bytesData, 0);
            }
            else if (bytesData.Length == 8)
            {
                return BitConverter.ToInt64(bytesData, 0);
            }
            else
            {
                return null;
            }
        }

        /// <summary>プロパティ名を取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string GetPropertyName<T, TProperty>(this T obj, Expression<Func<T, TProperty>> e)
        {
            // Only a direct member access such as x => x.Name yields a name. Other bodies give
            // null, including a value-type member whose access is wrapped in a conversion when
            // TProperty is object.
            MemberExpression me = e.Body as MemberExpression;
            if (me == null)
            {
                return null;
            }
            return me.Member.Name;
        }

        /// <summary>メソッド名を取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TMethod"></typeparam>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string GetMethodName<T, TMethod>(this T obj, Expression<Func<T, TMethod>> e)
        {
            // Only a method call that forms the whole body, such as x => x.ToString(), yields a
            // name; anything else gives null.
            MethodCallExpression me = e.Body as MethodCallExpression;
            if (me == null)
            {
                return null;
            }
            return me.Method.Name;
        }
    }
}
