namespace HaspProtect {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class HaspClient : System.ServiceModel.ClientBase<IKsCvUtilsService2>, IKsCvUtilsService2 {
        
        public HaspClient() {
        }
        
        public HaspClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public HaspClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public HaspClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public HaspClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Load() {
            base.Channel.Load();
        }
        
        public int KeyCheck() {
            return base.Channel.KeyCheck();
        }
        
        public int CheckProtect(string prgID, string caption1, string caption2, int codeHigh) {
            return base.Channel.CheckProtect(prgID, caption1, caption2, codeHigh);
        }
        
        public int HASPUseAppName(int useFlg, string appNeme) {
            return base.Channel.HASPUseAppName(useFlg, appNeme);
        }
        
        public int SetSystemPath(string systemPath) {
            return base.Channel.SetSystemPath(systemPath);
        }
        
        public bool InputtedKeycode(string section, string seed) {
            return base.Channel.InputtedKeycode(section, seed);
        }
        
        public void RestoreHASPUseAppName() {
            base.Channel.RestoreHASPUseAppName();
        }
        
        public System.IntPtr GetCurrentWindowHwnd() {
            return base.Channel.GetCurrentWindowHwnd();
        }
    }
}
