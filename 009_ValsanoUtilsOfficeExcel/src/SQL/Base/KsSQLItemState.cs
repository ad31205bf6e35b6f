namespace Valsano.SQL.Base
{
    /// <summary>
    /// メモリ上のエントリと DB ファイルとの差分の状態。Save 時にこの状態に従って書き込む。
    /// </summary>
    public enum KsSQLItemState
    {
        /// <summary>
        /// DB と同じ
        /// </summary>
        None = 0,
        /// <summary>
        /// 追加
        /// </summary>
        Add,
        /// <summary>
        /// 更新
        /// </summary>
        Modify,
        /// <summary>
        /// 削除
        /// </summary>
        Delete,
    }
}
