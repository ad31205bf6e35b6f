namespace KsPdfLibraryServiceContracts {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PdfClient : System.ServiceModel.ClientBase<IKsPdfLibraryService>, IKsPdfLibraryService {
        
        public PdfClient() {
        }
        
        public PdfClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PdfClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PdfClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PdfClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool KeycodeCheck() {
            return base.Channel.KeycodeCheck();
        }
        
        public System.IntPtr LoadPDF(string fileName, string password) {
            return base.Channel.LoadPDF(fileName, password);
        }
        
        public System.IntPtr OpenPDF(string fileName, string password) {
            return base.Channel.OpenPDF(fileName, password);
        }
        
        public bool IsValidPDF(System.IntPtr pdfHandle) {
            return base.Channel.IsValidPDF(pdfHandle);
        }
        
        public void MergePDF(System.IntPtr pdfHandle, string fileName, string password) {
            base.Channel.MergePDF(pdfHandle, fileName, password);
        }
        
        public void SavePDF(System.IntPtr pdfHandle, string fileName) {
            base.Channel.SavePDF(pdfHandle, fileName);
        }
        
        public void ClosePDF(System.IntPtr pdfHandle) {
            base.Channel.ClosePDF(pdfHandle);
        }
        
        public bool SaveToImage(System.IntPtr pdfHandle, string fileName, int page) {
            return base.Channel.SaveToImage(pdfHandle, fileName, page);
        }
        
        public int GetPDFPageCount(System.IntPtr pdfHandle) {
            return base.Channel.GetPDFPageCount(pdfHandle);
        }
        
        public bool ExistsThumbnail(System.IntPtr pdfHandle) {
            return base.Channel.ExistsThumbnail(pdfHandle);
        }
        
        public bool ExistsBookmark(System.IntPtr pdfHandle) {
            return base.Channel.ExistsBookmark(pdfHandle);
        }
        
        public bool IsOpenActionDefault(System.IntPtr pdfHandle) {
            return base.Channel.IsOpenActionDefault(pdfHandle);
        }
        
        public bool IsA4Portrait(System.IntPtr pdfHandle, int page) {
            return base.Channel.IsA4Portrait(pdfHandle, page);
        }
    }
}
