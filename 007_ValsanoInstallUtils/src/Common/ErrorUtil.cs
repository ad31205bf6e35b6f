namespace Valsano.Install.Utils.Common
{
    /// <summary>
    /// エラーログ出力（LorbeTra.Utils.ErrorUtil を共用）
    /// </summary>
    public static class ErrorUtil
    {
        /// <summary>
        /// シングルトン
        /// </summary>
        public static LorbeTra.Utils.ErrorUtil Instance
        {
            get { return LorbeTra.Utils.ErrorUtil.Instance; }
        }
    }
}
