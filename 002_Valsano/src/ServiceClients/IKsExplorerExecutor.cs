/*
 * Mirrors both operations of IKsExplorerService2 with identical signatures; pOutFileName is passed
 * by ref, so the callee may replace the caller's builder.
 */
namespace ServiceClients
{
    using System.Text;



    #region インタフェース

    internal interface IKsExplorerExecutor
    {
        int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName);
        int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName);
    }
    #endregion
}
