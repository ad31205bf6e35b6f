namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// What is the state of a add-in?
    /// </summary>
    public enum LoadBehaviors
    {
        /// <summary>
        /// 切断
        /// </summary>
        Disconnect = 0,
        /// <summary>
        /// 接続中
        /// </summary>
        Connected = 1,
        /// <summary>
        /// ブートロード
        /// </summary>
        Bootload = 2,
        /// <summary>
        /// 起動時に読み込む (Connected | Bootload)
        /// </summary>
        Always = 3,
        /// <summary>
        /// 要求負荷
        /// </summary>
        DemandLoad = 8,
        /// <summary>
        /// 第1回接続
        /// </summary>
        ConnectFirstTime = 16
    }
}
