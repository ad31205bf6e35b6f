namespace PdfPrinter {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PDFPrinterServiceReference.IPDFPrinterService")]
    internal interface IPDFPrinterService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDFPrinterService/StartPDFPrinterWithStdCall", ReplyAction="http://tempuri.org/IPDFPrinterService/StartPDFPrinterWithStdCallResponse")]
        void StartPDFPrinterWithStdCall();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDFPrinterService/StopPDFPrinter", ReplyAction="http://tempuri.org/IPDFPrinterService/StopPDFPrinterResponse")]
        void StopPDFPrinter();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDFPrinterService/TeachPrinterNameStdCall", ReplyAction="http://tempuri.org/IPDFPrinterService/TeachPrinterNameStdCallResponse")]
        void TeachPrinterNameStdCall(int index, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDFPrinterService/GetPDFMakerIndex", ReplyAction="http://tempuri.org/IPDFPrinterService/GetPDFMakerIndexResponse")]
        int GetPDFMakerIndex(int AKind);
    }
}
