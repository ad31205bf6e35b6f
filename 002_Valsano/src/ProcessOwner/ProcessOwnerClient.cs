namespace ProcessOwner {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ProcessOwnerClient : System.ServiceModel.ClientBase<Ix86Service>, Ix86Service {
        
        public ProcessOwnerClient() {
        }
        
        public ProcessOwnerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ProcessOwnerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProcessOwnerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProcessOwnerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void AddOwnerProcess(int processID) {
            base.Channel.AddOwnerProcess(processID);
        }
    }
}
