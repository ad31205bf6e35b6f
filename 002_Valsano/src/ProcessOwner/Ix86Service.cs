namespace ProcessOwner {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="x86ServiceReference.Ix86Service")]
    internal interface Ix86Service {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Ix86Service/AddOwnerProcess", ReplyAction="http://tempuri.org/Ix86Service/AddOwnerProcessResponse")]
        void AddOwnerProcess(int processID);
    }
}
