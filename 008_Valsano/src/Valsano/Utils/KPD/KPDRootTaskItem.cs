namespace Valsano.Utils.KPD
{
    /// <summary>
    /// KPDフォルダ概念に対応するクラス
    /// </summary>
    public class KPDRootTaskItem : CustomKPDTaskItem
    {
        /// <summary>
        /// KPDRootTaskItemオブジェクトを初期化します
        /// </summary>
        public KPDRootTaskItem()
        {
        }
        /// <summary>
        /// 名前と識別番号を指定して、KPDRootTaskItemオブジェクトを初期化します
        /// </summary>
        public KPDRootTaskItem(string name, int taskID) : base(name, taskID)
        {
        }
    }
}
