/*
 * Two operations with the same parameters. The output file name comes back through a ref
 * StringBuilder, while the title goes in by value.
 */
namespace Valsano.DekiSpart.x86 {
    using System.Text;
    using System.ServiceModel;

    [ServiceContract()]
    internal interface IKsExplorerService {
        [OperationContract()]
        int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName);
        [OperationContract()]
        int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName);
    }
}
