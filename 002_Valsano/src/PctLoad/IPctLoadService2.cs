namespace PctLoad {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PctLoadServiceReference.IPctLoadService")]
    internal interface IPctLoadService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPctLoadService/OpenPctLoad", ReplyAction="http://tempuri.org/IPctLoadService/OpenPctLoadResponse")]
        bool OpenPctLoad(string dstPath, string param, ref string fileName);
    }
}
