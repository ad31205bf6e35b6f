using System;
using System.Collections;
using Valsano.Utils.KSD;

namespace Valsano.Utils.TreeIni
{
    /// <summary>
    /// Contract for one node of a settings tree. A node is either a leaf or holds children reached
    /// by path keys, and knows its parent, so the root's level is 0.
    /// </summary>
    public interface IAbstractTreeItem
    {
        /// <summary>
        /// アイテム名取得.
        /// </summary>
        String GetName();

        /// <summary>
        /// アイテム名設定.
        /// </summary>
        void SetName(String sName);

        /// <summary>
        /// ツリーパス取得.
        /// </summary>
        String GetPath();

        /// <summary>
        /// 末端か？
        /// </summary>
        bool IsLeaf();

        /// <summary>
        /// 子枝を付ける.
        /// </summary>
        void Add(IAbstractTreeItem item);

        /// <summary>
        /// 列挙型を返す.
        /// </summary>
        System.Collections.IEnumerator GetSubordinates();

        /// <summary>
        /// 子Itemを得る.
        /// </summary>
        IAbstractTreeItem GetChild(String pathKey);

        /// <summary>
        /// 子Itemを得る(或いは作る)
        /// </summary>
        IAbstractTreeItem GetChild(String pathKey, bool forceMake);

        /// <summary>
        /// 親ノードを得る.
        /// </summary>
        /// <returns>親ノード</returns>
        IAbstractTreeItem GetParent();

        /// <summary>
        /// 階層レベルを返す.
        /// ルートは 0 を返す.
        /// </summary>
        Int32 GetLevel();

        /// <summary>
        /// Dataプロパティの取得.
        /// </summary>
        String GetData();
        /// <summary>
        /// Dataプロパティの設定
        /// </summary>
        void SetData(String sData);
    }
}
