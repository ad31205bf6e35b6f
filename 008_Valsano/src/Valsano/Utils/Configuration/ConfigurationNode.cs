/*
 * Holds one node of a configuration tree, made of a map of child nodes and a map of key-value
 * pairs, both case-insensitive. FindChildNode and CreateChildNode walk a
 * ConfigurationPathNavigator one segment at a time. At each step they recurse into the matching
 * child and advance the navigator, so one navigator is used up by one call. A failed lookup
 * returns the shared NullNode instead of null.
 */
using System.Collections.Specialized;

namespace Valsano.Utils.Configuration
{
    /// <summary>
    /// iniファイル用Nodeクラス
    /// Nodeの中にNodeとkeyValuePairがある
    /// </summary>
    public class ConfigurationNode
    {
        private string cf_name;
        /// <summary>
        /// HybridDictionary(true) compares keys case-insensitively, so "Section" and "section" name
        /// the same child; the value map behaves the same way.
        /// </summary>
        private System.Collections.Specialized.HybridDictionary cf_subNode = new System.Collections.Specialized.HybridDictionary(true);
        private System.Collections.Specialized.HybridDictionary cf_valueMap = new System.Collections.Specialized.HybridDictionary(true);
        private string cf_culture = string.Empty;

        // コンストラクタ
        // 子要素の低レベル操作用のコンストラクタ
        internal ConfigurationNode(string nodeName)
        {
            this.cf_name = nodeName;
        }

        /// <summary>
        /// ノード名
        /// </summary>
        public string Name
        {
            get { return cf_name; }
        }

        /// <summary>
        /// ある必要のないノードを定義する
        /// </summary>
        public static ConfigurationNode NullNode
        {
            // A single shared instance, so callers can test a lookup result against it by
            // reference. It is an ordinary node, so anything stored in it is seen by every caller.
            get { return cf_NullNode; }
        }

        // プロパティ
        /// <summary>
        /// iniファイルのkeyからvalueの内容へアクセスする
        /// </summary>
        public object this[string key]
        {
            get
            {
                // HybridDictionary returns null for an absent key, so a missing value reads as
                // null; assigning a value adds it or replaces the old one.
                return cf_valueMap[key];
            }
            set
            {
                cf_valueMap[key] = value;
            }
        }

        public System.Collections.ICollection Nodes
        {
            get { return cf_subNode.Values; }
        }

        public System.Collections.ICollection Keys
        {
            get { return cf_valueMap.Keys; }
        }

        public System.Collections.ICollection Values
        {
            get { return cf_valueMap.Values; }
        }

        public string Culture
        {
            get { return cf_culture; }
            set { cf_culture = value; }
        }

        /// <summary>
        /// 子ノードを持っているかどうか
        /// </summary>
        public bool HasChild
        {
            get { return (cf_subNode.Count != 0); }
        }

        /// <summary>
        /// key-valueを持っているかどうか
        /// </summary>
        public bool HasKeys
        {
            get { return (cf_valueMap.Count != 0); }
        }

        /// <summary>
        /// ノードが空かどうか
        /// </summary>
        public bool Empty
        {
            get { return (HasChild == false && HasKeys == false); }
        }

        /// <summary>
        /// 見つからなかった場合に返すノード
        /// </summary>
        private static readonly ConfigurationNode cf_NullNode = new ConfigurationNode("<null node>");

        /// <summary>
        /// 指定したパスの子ノードを見つける
        /// </summary>
        /// <param name="path">ノードを取得するパスが入ったパス</param>
        /// <returns>ノードが見つかればそのノードを返す</returns>
        /// <returns>見つからなければnullノード</returns>
        public ConfigurationNode FindChildNode(ConfigurationPathNavigator path)
        {
            // An empty path, or a path made of one empty segment, names this node itself. Example:
            // for segments a then b, the node moves into child a, advances the navigator, and asks
            // a to resolve b; if either is missing, NullNode comes back.
            if (path.Length == 0 || (path.Length == 1 && path.Current.Length == 0))
            {
                return this;
            }
            string subNodeString = path.Current;
            if (!cf_subNode.Contains(subNodeString))
            {
                return cf_NullNode;
            }
            // The navigator is advanced before recursing, so the child sees only the remaining
            // segments.
            path.MoveToNext();
            if (path.EndOfPath)
            {
                return cf_subNode[subNodeString] as ConfigurationNode;
            }
            ConfigurationNode subNode = cf_subNode[subNodeString] as ConfigurationNode;
            return subNode.FindChildNode(path);
        }

        /// <summary>
        /// 指定したパスに子ノードを作成する
        /// </summary>
        /// <param name="path">作成したノードを取得するパスが入ったパス</param>
        /// <returns>新規に作ったノードを返す</returns>
        public ConfigurationNode CreateChildNode(ConfigurationPathNavigator path)
        {
            // 末尾正常終了
            if (path.Length == 0)
            {
                return this;
            }
            // パスから子ノードの名前を取得する
            string subNodeString = path.Current;
            // Unlike FindChildNode, this rejects an empty segment, even when it is the only one.
            if (subNodeString.Length == 0)
            {
                throw new System.NotSupportedException("Cannot specify an empty string as a node name");
            }

            ConfigurationNode subNode = null;

            // ノードが子ノードに存在しているか
            bool subNodeExists = cf_subNode.Contains(subNodeString);
            // 存在か無いか
            if (subNodeExists)
            {
                subNode = cf_subNode[subNodeString] as ConfigurationNode;
            }
            else
            {
                // ない場合
                subNode = new ConfigurationNode(subNodeString);
                // Missing nodes are created on the way down, while existing nodes and their
                // contents are kept; only the gaps are filled.
                cf_subNode.Add(subNodeString, subNode);
            }
            path.MoveToNext(); // パスを進める

            // パスが末尾の場合
            if (path.EndOfPath)
            {
                return subNode;
            }
            else
            {
                // 続くノードがある場合
                return subNode.CreateChildNode(path);
            }
        }

        /// <summary>
        /// Removing a name that is not present does nothing.
        /// </summary>
        public void RemoveChildNode(string subNode)
        {
            cf_subNode.Remove(subNode);
        }

        public void RemoveKey(string key)
        {
            cf_valueMap.Remove(key);
        }

        /// <summary>
        /// Drops the children and values but keeps the node's name and culture.
        /// </summary>
        public void Clear()
        {
            cf_subNode.Clear();
            cf_valueMap.Clear();
        }
    }
}
