namespace HaspProtect {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KsCvUtilsServiceReference.IKsCvUtilsService")]
    internal interface IKsCvUtilsService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/Load", ReplyAction="http://tempuri.org/IKsCvUtilsService/LoadResponse")]
        void Load();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/KeyCheck", ReplyAction="http://tempuri.org/IKsCvUtilsService/KeyCheckResponse")]
        int KeyCheck();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/CheckProtect", ReplyAction="http://tempuri.org/IKsCvUtilsService/CheckProtectResponse")]
        int CheckProtect(string prgID, string caption1, string caption2, int codeHigh);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/HASPUseAppName", ReplyAction="http://tempuri.org/IKsCvUtilsService/HASPUseAppNameResponse")]
        int HASPUseAppName(int useFlg, string appNeme);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/SetSystemPath", ReplyAction="http://tempuri.org/IKsCvUtilsService/SetSystemPathResponse")]
        int SetSystemPath(string systemPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/InputtedKeycode", ReplyAction="http://tempuri.org/IKsCvUtilsService/InputtedKeycodeResponse")]
        bool InputtedKeycode(string section, string seed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/RestoreHASPUseAppName", ReplyAction="http://tempuri.org/IKsCvUtilsService/RestoreHASPUseAppNameResponse")]
        void RestoreHASPUseAppName();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsCvUtilsService/GetCurrentWindowHwnd", ReplyAction="http://tempuri.org/IKsCvUtilsService/GetCurrentWindowHwndResponse")]
        System.IntPtr GetCurrentWindowHwnd();
    }
}
