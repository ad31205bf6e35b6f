namespace Valsano.DekiSpart.DssUtilsServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DssUtilsServiceClient : System.ServiceModel.ClientBase<IDssUtilsService>, IDssUtilsService
    {
        public DssUtilsServiceClient()
        {
        }

        public DssUtilsServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public DssUtilsServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public DssUtilsServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public DssUtilsServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public int ExecuteTeamViewer()
        {
            return base.Channel.ExecuteTeamViewer();
        }

        public int ShowFAQTopPage(string productCode)
        {
            return base.Channel.ShowFAQTopPage(productCode);
        }

        public int ShowFAQItemPage(string faqPage)
        {
            return base.Channel.ShowFAQItemPage(faqPage);
        }
    }
}
