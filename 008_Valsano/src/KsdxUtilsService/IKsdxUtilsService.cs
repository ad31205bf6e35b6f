namespace KsdxUtilsService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KSDXUtilsServiceReference.IKSDXUtilsService")]
    internal interface IKsdxUtilsService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKSDXUtilsService/DecryptKSDXFile", ReplyAction="http://tempuri.org/IKSDXUtilsService/DecryptKSDXFileResponse")]
        int DecryptKSDXFile(string SourceFileName, string DestFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKSDXUtilsService/DecryptCKDFile", ReplyAction="http://tempuri.org/IKSDXUtilsService/DecryptCKDFileResponse")]
        int DecryptCKDFile(string SourceFileName, string DestFileName);
    }
    
}
