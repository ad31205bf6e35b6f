namespace Ks3DIllust {
    using System.Text;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class Ks3DIllustClient : System.ServiceModel.ClientBase<IKs3DIllustService2>, IKs3DIllustService2 {
        
        public Ks3DIllustClient() {
        }
        
        public Ks3DIllustClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public Ks3DIllustClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Ks3DIllustClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Ks3DIllustClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public int Ks3DIllustExecute(int mode, StringBuilder outputDirectory) {
            return this.Channel.Ks3DIllustExecute(mode, outputDirectory);
        }
    }
}
