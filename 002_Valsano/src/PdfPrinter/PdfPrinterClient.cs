namespace PdfPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PdfPrinterClient : System.ServiceModel.ClientBase<IPDFPrinterService2>, IPDFPrinterService2 {
        
        public PdfPrinterClient() {
        }
        
        public PdfPrinterClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PdfPrinterClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PdfPrinterClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PdfPrinterClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void StartPDFPrinterWithStdCall() {
            base.Channel.StartPDFPrinterWithStdCall();
        }
        
        public void StopPDFPrinter() {
            base.Channel.StopPDFPrinter();
        }
        
        public void TeachPrinterNameStdCall(int index, string name) {
            base.Channel.TeachPrinterNameStdCall(index, name);
        }
        
        public int GetPDFMakerIndex(int AKind) {
            return base.Channel.GetPDFMakerIndex(AKind);
        }
    }
}
