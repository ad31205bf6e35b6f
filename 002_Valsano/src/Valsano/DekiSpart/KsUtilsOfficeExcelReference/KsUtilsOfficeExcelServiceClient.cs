namespace Valsano.DekiSpart.KsUtilsOfficeExcelReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class KsUtilsOfficeExcelServiceClient : System.ServiceModel.ClientBase<IKsUtilsOfficeExcelService>, IKsUtilsOfficeExcelService {
        
        public KsUtilsOfficeExcelServiceClient() {
        }
        
        public KsUtilsOfficeExcelServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public KsUtilsOfficeExcelServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KsUtilsOfficeExcelServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KsUtilsOfficeExcelServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CreateCatcheManager(string directoryname) {
            return base.Channel.CreateCatcheManager(directoryname);
        }
        
        public void DisposeCatcheManager() {
            base.Channel.DisposeCatcheManager();
        }
        
        public void SaveCatche() {
            base.Channel.SaveCatche();
        }
        
        public void RemoveCache(string filename) {
            base.Channel.RemoveCache(filename);
        }
        
        public string GetPreviewFileName(string filename) {
            return base.Channel.GetPreviewFileName(filename);
        }
    }
}
