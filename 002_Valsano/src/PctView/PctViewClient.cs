namespace PctView {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PctViewClient : System.ServiceModel.ClientBase<IPctViewService2>, IPctViewService2 {
        
        public PctViewClient() {
        }
        
        public PctViewClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PctViewClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PctViewClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PctViewClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.IntPtr CreatePctView() {
            return base.Channel.CreatePctView();
        }
        
        public byte LoadPctView(System.IntPtr pvExports, string fileName) {
            return base.Channel.LoadPctView(pvExports, fileName);
        }
        
        public void SetWhiteFillWhiteDraw(bool value) {
            base.Channel.SetWhiteFillWhiteDraw(value);
        }

        public void DrawPctView(System.IntPtr pvExports, IntPtr hDC, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom) {
            base.Channel.DrawPctView(pvExports, hDC, style, Matching, nLeft, nTop, nRight, nBottom);
        }
        
        public void SaveBitmapFile(System.IntPtr pvExports, string filename, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom) {
            base.Channel.SaveBitmapFile(pvExports, filename, style, Matching, nLeft, nTop, nRight, nBottom);
        }
        
        public void SaveMetaFile(System.IntPtr pvExports, string filename, Valsano.DekiSpart.PctViewServiceReference.DrawStyle style, byte Matching, int nLeft, int nTop, int nRight, int nBottom) {
            base.Channel.SaveMetaFile(pvExports, filename, style, Matching, nLeft, nTop, nRight, nBottom);
        }
        
        public void OpenRKSLoadWithStdCall(string caption, string sysDir, string dataDir, ref string fileName, Valsano.DekiSpart.PctViewServiceReference.RksOpenMode mode) {
            base.Channel.OpenRKSLoadWithStdCall(caption, sysDir, dataDir, ref fileName, mode);
        }
        
        public void FreePctView(System.IntPtr pvExports) {
            base.Channel.FreePctView(pvExports);
        }
        
        public void GetSizePctView(System.IntPtr pvExports, ref int width, ref int height) {
            base.Channel.GetSizePctView(pvExports, ref width, ref height);
        }
        
        public string GetFileNamePctView(System.IntPtr pvExports) {
            return base.Channel.GetFileNamePctView(pvExports);
        }
        
        public bool IsLormedorPicture(System.IntPtr pvExports) {
            return base.Channel.IsLormedorPicture(pvExports);
        }
        
        public void UnloadDLL() {
            base.Channel.UnloadDLL();
        }
        
        public void SetNoBDE() {
            base.Channel.SetNoBDE();
        }
        
        public void SetFillTexts(System.IntPtr pvExports, int count, System.IntPtr fillTexts) {
            base.Channel.SetFillTexts(pvExports, count, fillTexts);
        }
        
        public System.IntPtr GetCurrentWindowHwnd() {
            return base.Channel.GetCurrentWindowHwnd();
        }
    }
}
