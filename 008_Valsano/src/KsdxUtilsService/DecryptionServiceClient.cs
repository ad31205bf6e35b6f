namespace KsdxUtilsService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    internal class DecryptionServiceClient : System.ServiceModel.ClientBase<IKsdxUtilsService>, IKsdxUtilsService
    {
        public DecryptionServiceClient()
        {
        }

        public DecryptionServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public DecryptionServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public DecryptionServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public DecryptionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public int DecryptKSDXFile(string SourceFileName, string DestFileName)
        {
            return Channel.DecryptKSDXFile(SourceFileName, DestFileName);
        }

        public int DecryptCKDFile(string SourceFileName, string DestFileName)
        {
            return Channel.DecryptCKDFile(SourceFileName, DestFileName);
        }
    }
}
