/*
 * Collects key/value pairs in one shared static list, serializes them as an XML fragment, and
 * embeds that as UTF-8 bytes in a metafile comment through a Graphics object. Callers add values
 * with AddValue and then call WriteComment, which adds the title, writes only when DrawComment is
 * on, and always empties the list. The reading methods parse such a comment string again, match
 * its title and pull out single values or indexed arrays.
 */
namespace Valsano.Utils.Drawing
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Valsano.Utils.Linq;

    /// <summary>
    /// メタファイルの注釈を書き込み、読み取るためのユーティリティ
    /// </summary>
    public static class GDICommentUtils
    {
        /// <summary>
        /// Titles come in start/end pairs, so a reader can use CheckTitle to find where a group of
        /// drawing records begins and ends.
        /// </summary>
        public static class Titles
        {
            /// <summary>スケール文字列の描画の開始を示すタイトル</summary>
            public const string DrawStringLineScaleStart = "DrawStringLineScaleStart";

            /// <summary>スケール文字列の描画の終了を示すタイトル</summary>
            public const string DrawStringLineScaleEnd = "DrawStringLineScaleEnd";

            /// <summary>制限付き文字列描画の開始を示すタイトル</summary>
            public const string DrawStringRectScaleStart = "DrawStringRectScaleStart";

            /// <summary>制限付き文字列描画の終了を示すタイトル</summary>
            public const string DrawStringRectScaleEnd = "DrawStringRectScaleEnd";

            /// <summary>ポリライン描画の開始を示すタイトル</summary>
            public const string DrawPolyLineStart = "DrawPolyLineStart";

            /// <summary>ポリライン描画の終了を示すタイトル</summary>
            public const string DrawPolyLineEnd = "DrawPolyLineEnd";
        }

        /// <summary>タイトル識別アイテムのキー</summary>
        private const string TitleItemKey = "Til";

        /// <summary>注釈を作成するアイテムのリスト</summary>
        private static List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Annotations stay off until a caller sets DrawComment, so by default WriteComment only
        /// discards the pending values.
        /// </summary>
        static GDICommentUtils()
        {
            DrawComment = false;
        }

        /// <summary> 注釈を書き込むかどうかを取得または設定します。</summary>
        public static bool DrawComment { get; set; }

        /// <summary>値を登録します</summary>
        public static void AddValue<T>(string key, T value)
        {
            // Strings are excluded because a string is itself IEnumerable and would otherwise be
            // split into one entry per character.
            if (value is IEnumerable && !(value is string))
            {
                AddArray(key, value as IEnumerable);
            }
            else
            {
                items.Add(key, value.ToString());
            }
        }

        /// <summary>注釈のアイテムを配列の形式で追加する</summary>
        /// <param name="key">英数字のみで構成されたキー。 配列の場合、keyの後に添え字のnumberがつく。</param>
        private static void AddArray(string key, IEnumerable array)
        {
            // Each element gets the key plus a zero-based index, e.g. key "pt" with three items
            // yields pt0, pt1 and pt2, which GetParamStringArray reads back in the same order.
            var count = 0;
            foreach (var item in array)
            {
                items.Add(key + count, item.ToString());
                count++;
            }
        }

        /// <summary>登録した値をメタ ファイルに注釈として書き込む</summary>
        public static void WriteComment(Graphics graphics, string key)
        {
            if (DrawComment)
            {
                // The title is appended after the caller's values under the reserved key, which
                // CheckTitle later looks up.
                items.Add(TitleItemKey, key);

                var annotation = CreateAnnotationString(items);

                AddAnnotationOrNot(graphics, annotation);
            }

            // The list is cleared whether or not anything was written, so values never carry over
            // into the next comment.
            items.Clear();
        }

        /// <summary> 注釈を記録した xml 文字列を取得します</summary>
        private static string CreateAnnotationString(IEnumerable<KeyValuePair<string, string>> items)
        {
            XmlDocument doc = new XmlDocument();
            var paramsElem = doc.CreateElement("params");

            foreach (var item in items)
            {
                // Each key becomes an element name, so keys must be valid XML names, which is why
                // array keys are alphanumeric.
                var titleElem = doc.CreateElement(item.Key);
                titleElem.InnerText = item.Value;
                paramsElem.AppendChild(titleElem);

                doc.AppendChild(paramsElem);
            }

            return doc.InnerXml;
        }

        /// <summary> 注釈を加える。埋め込めない場合は無視する</summary>
        private static void AddAnnotationOrNot(Graphics graphics, string annotation)
        {
            try
            {
                // This fails when the Graphics does not record to a metafile; the empty catch
                // makes the whole call a no-op then.
                graphics.AddMetafileComment(Encoding.UTF8.GetBytes(annotation));
            }
            catch
            { // アノテーションを埋め込めないクラスの場合は無視する。

            }
        }

        #region 文字列から情報を取得する為のメソッド

        /// <summary> 指定したタイトルと一致しているかどうか判断する</summary>
        public static bool CheckTitle(string comment, string title)
        {
            return GetParamString(comment, TitleItemKey) == title;
        }

        /// <summary>値を取得する</summary>
        public static T? GetParamValue<T>(string comment, string paramKey) where T : struct
        {
            return GetParamString(comment, paramKey).ConvetType<T>();
        }

        /// <summary>値を取得する</summary>
        public static string GetParamString(string comment, string paramKey)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the comment does not fetch any external resource.
            doc.XmlResolver = null;
            doc.LoadXml(comment);

            XmlElement node = doc["params"][paramKey];

            // A missing parameter yields an empty string rather than null, which
            // GetParamStringArray uses as its stop signal.
            if (node == null) return "";

            return node.InnerText;
        }

        /// <summary>値を取得する</summary>
        public static T[] GetParamArray<T>(string comment, string paramKey) where T : struct
        {
            List<T?> items = new List<T?>();

            foreach (var value in GetParamStringArray(comment, paramKey))
            {
                items.Add(value.ConvetType<T>());
            }

            // The nullable conversion results are passed through NotNullAll before becoming the
            // returned array.
            return items.NotNullAll().ToArray();
        }

        /// <summary>値を取得する</summary>
        public static string[] GetParamStringArray(string comment, string paramKey)
        {
            List<string> items = new List<string>();

            // The loop ends at the first missing or empty index, e.g. pt0 and pt1 present but pt2
            // absent returns two values; each step parses the comment again.
            for (int i = 0; i < int.MaxValue; i++)
            {
                var value = GetParamString(comment, paramKey + i);

                if (string.IsNullOrEmpty(value)) break;

                items.Add(value);
            }

            return items.ToArray();
        }

        #endregion
    }
}
