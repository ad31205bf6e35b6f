/*
 * Declares a WCF service contract, internal to the assembly, whose two operations each take a
 * source and a destination file name and return an int.
 */
namespace Valsano.Utils.x86
{
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute()]
    internal interface IKSDXUtilsService {
        
        [System.ServiceModel.OperationContractAttribute()]
        int DecryptKSDXFile(string SourceFileName, string DestFileName);
        
        [System.ServiceModel.OperationContractAttribute()]
        int DecryptCKDFile(string SourceFileName, string DestFileName);
    }
}
