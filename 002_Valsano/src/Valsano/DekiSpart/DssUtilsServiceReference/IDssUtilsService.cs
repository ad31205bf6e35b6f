namespace Valsano.DekiSpart.DssUtilsServiceReference {
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DssUtilsServiceReference.IDssUtilsService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IDssUtilsService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDssUtilsService/ExecuteTeamViewer", ReplyAction="http://tempuri.org/IDssUtilsService/ExecuteTeamViewerResponse")]
        int ExecuteTeamViewer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDssUtilsService/ShowFAQTopPage", ReplyAction="http://tempuri.org/IDssUtilsService/ShowFAQTopPageResponse")]
        int ShowFAQTopPage(string productCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDssUtilsService/ShowFAQItemPage", ReplyAction="http://tempuri.org/IDssUtilsService/ShowFAQItemPageResponse")]
        int ShowFAQItemPage(string faqPage);
    }
}
