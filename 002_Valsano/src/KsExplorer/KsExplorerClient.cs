namespace KsExplorer {
    using System.Text;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class KsExplorerClient : System.ServiceModel.ClientBase<IKsExplorerService2>, IKsExplorerService2 {
        
        public KsExplorerClient() {
        }
        
        public KsExplorerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public KsExplorerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KsExplorerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KsExplorerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName) {
            return base.Channel.KsExplorerExecute(appViewMode, extensionViewMode, pTitle, ref pOutFileName);
        }
        
        public int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName) {
            return base.Channel.KsExplorerExecuteMulti(appViewMode, extensionViewMode, pTitle, ref pOutFileName);
        }
    }
}
