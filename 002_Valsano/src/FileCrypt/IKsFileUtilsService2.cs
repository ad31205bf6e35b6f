namespace FileCrypt {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KsFileUtilsServiceReference.IKsFileUtilsService")]
    internal interface IKsFileUtilsService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsFileUtilsService/EncodeFile", ReplyAction="http://tempuri.org/IKsFileUtilsService/EncodeFileResponse")]
        bool EncodeFile(string orgFileName, string encFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsFileUtilsService/DecodeFile", ReplyAction="http://tempuri.org/IKsFileUtilsService/DecodeFileResponse")]
        bool DecodeFile(string encFileName, string decFileName);
    }
}
