namespace FileCrypt {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class FileCryptClient : System.ServiceModel.ClientBase<IKsFileUtilsService2>, IKsFileUtilsService2 {
        
        public FileCryptClient() {
        }
        
        public FileCryptClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileCryptClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileCryptClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileCryptClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool EncodeFile(string orgFileName, string encFileName) {
            return base.Channel.EncodeFile(orgFileName, encFileName);
        }
        
        public bool DecodeFile(string encFileName, string decFileName) {
            return base.Channel.DecodeFile(encFileName, decFileName);
        }
    }
}
