namespace Ks3DIllust {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Ks3DIllustServiceReference.IKs3DIllustService")]
    internal interface IKs3DIllustService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKs3DIllustService/Ks3DIllustExecute", ReplyAction="http://tempuri.org/IKs3DIllustService/Ks3DIllustExecuteResponse")]
        int Ks3DIllustExecute(int mode, System.Text.StringBuilder outputDirectory);
    }
}
