namespace Valsano.DekiSpart.KsUtilsOfficeExcelReference {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KsUtilsOfficeExcelReference.IKsUtilsOfficeExcelService")]
    public interface IKsUtilsOfficeExcelService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsUtilsOfficeExcelService/CreateCatcheManager", ReplyAction="http://tempuri.org/IKsUtilsOfficeExcelService/CreateCatcheManagerResponse")]
        bool CreateCatcheManager(string directoryname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsUtilsOfficeExcelService/DisposeCatcheManager", ReplyAction="http://tempuri.org/IKsUtilsOfficeExcelService/DisposeCatcheManagerResponse")]
        void DisposeCatcheManager();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsUtilsOfficeExcelService/SaveCatche", ReplyAction="http://tempuri.org/IKsUtilsOfficeExcelService/SaveCatcheResponse")]
        void SaveCatche();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsUtilsOfficeExcelService/RemoveCache", ReplyAction="http://tempuri.org/IKsUtilsOfficeExcelService/RemoveCacheResponse")]
        void RemoveCache(string filename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsUtilsOfficeExcelService/GetPreviewFileName", ReplyAction="http://tempuri.org/IKsUtilsOfficeExcelService/GetPreviewFileNameResponse")]
        string GetPreviewFileName(string filename);
    }
}
