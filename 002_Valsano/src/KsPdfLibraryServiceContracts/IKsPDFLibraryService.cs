namespace KsPdfLibraryServiceContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KsPDFLibraryServiceReference.IKsPDFLibraryService")]
    internal interface IKsPdfLibraryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/KeycodeCheck", ReplyAction="http://tempuri.org/IKsPDFLibraryService/KeycodeCheckResponse")]
        bool KeycodeCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/LoadPDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/LoadPDFResponse")]
        System.IntPtr LoadPDF(string fileName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/OpenPDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/OpenPDFResponse")]
        System.IntPtr OpenPDF(string fileName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/IsValidPDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/IsValidPDFResponse")]
        bool IsValidPDF(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/MergePDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/MergePDFResponse")]
        void MergePDF(System.IntPtr pdfHandle, string fileName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/SavePDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/SavePDFResponse")]
        void SavePDF(System.IntPtr pdfHandle, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/ClosePDF", ReplyAction="http://tempuri.org/IKsPDFLibraryService/ClosePDFResponse")]
        void ClosePDF(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/SaveToImage", ReplyAction="http://tempuri.org/IKsPDFLibraryService/SaveToImageResponse")]
        bool SaveToImage(System.IntPtr pdfHandle, string fileName, int page);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/GetPDFPageCount", ReplyAction="http://tempuri.org/IKsPDFLibraryService/GetPDFPageCountResponse")]
        int GetPDFPageCount(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/ExistsThumbnail", ReplyAction="http://tempuri.org/IKsPDFLibraryService/ExistsThumbnailResponse")]
        bool ExistsThumbnail(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/ExistsBookmark", ReplyAction="http://tempuri.org/IKsPDFLibraryService/ExistsBookmarkResponse")]
        bool ExistsBookmark(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/IsOpenActionDefault", ReplyAction="http://tempuri.org/IKsPDFLibraryService/IsOpenActionDefaultResponse")]
        bool IsOpenActionDefault(System.IntPtr pdfHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsPDFLibraryService/IsA4Portrait", ReplyAction="http://tempuri.org/IKsPDFLibraryService/IsA4PortraitResponse")]
        bool IsA4Portrait(System.IntPtr pdfHandle, int page);
    }
}
