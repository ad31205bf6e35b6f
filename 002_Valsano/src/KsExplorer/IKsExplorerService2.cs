namespace KsExplorer {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KsExplorerServiceReference.IKsExplorerService")]
    internal interface IKsExplorerService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsExplorerService/KsExplorerExecute", ReplyAction="http://tempuri.org/IKsExplorerService/KsExplorerExecuteResponse")]
        int KsExplorerExecute(int appViewMode, int extensionViewMode, System.Text.StringBuilder pTitle, ref System.Text.StringBuilder pOutFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKsExplorerService/KsExplorerExecuteMulti", ReplyAction="http://tempuri.org/IKsExplorerService/KsExplorerExecuteMultiResponse")]
        int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, System.Text.StringBuilder pTitle, ref System.Text.StringBuilder pOutFileName);
    }
}
