namespace Valsano.Data
{
    /// <summary>
    /// 兄弟をたどれるデータ項目のインターフェイス。
    /// </summary>
    public interface IDataItem
    {
        /// <summary>
        /// 次の兄弟項目（無ければ null）
        /// </summary>
        IDataItem Next { get; }
    }

    /// <summary>
    /// 親と子を持つツリー構造のデータ項目のインターフェイス。
    /// </summary>
    public interface INodeDataItem : IDataItem
    {
        /// <summary>
        /// 親項目（ルートは null）
        /// </summary>
        INodeDataItem Parent { get; }

        /// <summary>
        /// 最初の子項目（無ければ null）
        /// </summary>
        IDataItem Child { get; }
    }
}
