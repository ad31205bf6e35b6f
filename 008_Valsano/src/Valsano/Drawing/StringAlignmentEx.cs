namespace Valsano.Drawing
{
    /// <summary>
    /// 文字列の横位置。StringAlignment (Near, Center, Far) に均等割付の 2 つを加えたもの。
    /// 値は 0 から連続し、配置コンボボックスの項目の並び (左, 中, 右, 均等割付, 均等割付 両端空き) と一致させること。
    /// </summary>
    public enum StringAlignmentEx
    {
        /// <summary>
        /// 左
        /// </summary>
        Near = 0,
        /// <summary>
        /// 中
        /// </summary>
        Center = 1,
        /// <summary>
        /// 右
        /// </summary>
        Far = 2,
        /// <summary>
        /// 均等割付
        /// </summary>
        Justify = 3,
        /// <summary>
        /// 均等割付 両端空き
        /// </summary>
        JustifyAndSpaceEqually = 4,
    }
}
