namespace PctView {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PctViewServiceReference.IPctViewService")]
    internal interface IPctViewService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/CreatePctView", ReplyAction="http://tempuri.org/IPctViewService/CreatePctViewResponse")]
        System.IntPtr CreatePctView();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/LoadPctView", ReplyAction="http://tempuri.org/IPctViewService/LoadPctViewResponse")]
        byte LoadPctView(System.IntPtr pvExports, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/SetWhiteFillWhiteDraw", ReplyAction="http://tempuri.org/IPctViewService/SetWhiteFillWhiteDrawResponse")]
        void SetWhiteFillWhiteDraw(bool value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/DrawPctView", ReplyAction="http://tempuri.org/IPctViewService/DrawPctViewResponse")]
        void DrawPctView(System.IntPtr pvExports, System.IntPtr hDC, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/SaveBitmapFile", ReplyAction="http://tempuri.org/IPctViewService/SaveBitmapFileResponse")]
        void SaveBitmapFile(System.IntPtr pvExports, string filename, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/SaveMetaFile", ReplyAction="http://tempuri.org/IPctViewService/SaveMetaFileResponse")]
        void SaveMetaFile(System.IntPtr pvExports, string filename, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/OpenRKSLoadWithStdCall", ReplyAction="http://tempuri.org/IPctViewService/OpenRKSLoadWithStdCallResponse")]
        void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, Valsano.DekiSpart.PctViewServiceReference.RksOpenMode mode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/FreePctView", ReplyAction="http://tempuri.org/IPctViewService/FreePctViewResponse")]
        void FreePctView(System.IntPtr pvExports);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/GetSizePctView", ReplyAction="http://tempuri.org/IPctViewService/GetSizePctViewResponse")]
        void GetSizePctView(System.IntPtr pvExports, ref int width, ref int height);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/GetFileNamePctView", ReplyAction="http://tempuri.org/IPctViewService/GetFileNamePctViewResponse")]
        string GetFileNamePctView(System.IntPtr pvExports);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/IsLormedorPicture", ReplyAction="http://tempuri.org/IPctViewService/IsLormedorPictureResponse")]
        bool IsLormedorPicture(System.IntPtr pvExports);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/UnloadDLL", ReplyAction="http://tempuri.org/IPctViewService/UnloadDLLResponse")]
        void UnloadDLL();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/SetNoBDE", ReplyAction="http://tempuri.org/IPctViewService/SetNoBDEResponse")]
        void SetNoBDE();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/SetFillTexts", ReplyAction="http://tempuri.org/IPctViewService/SetFillTextsResponse")]
        void SetFillTexts(System.IntPtr pvExports, int count, System.IntPtr fillTexts);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctViewService/GetCurrentWindowHwnd", ReplyAction="http://tempuri.org/IPctViewService/GetCurrentWindowHwndResponse")]
        System.IntPtr GetCurrentWindowHwnd();
    }
}
