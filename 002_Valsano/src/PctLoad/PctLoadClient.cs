namespace PctLoad {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PctLoadClient : System.ServiceModel.ClientBase<IPctLoadService2>, IPctLoadService2 {
        
        public PctLoadClient() {
        }
        
        public PctLoadClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PctLoadClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PctLoadClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PctLoadClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool OpenPctLoad(string dstPath, string param, ref string fileName) {
            return base.Channel.OpenPctLoad(dstPath, param, ref fileName);
        }
    }
}
