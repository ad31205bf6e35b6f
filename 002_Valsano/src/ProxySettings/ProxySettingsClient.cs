namespace ProxySettings {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class ProxySettingsClient : System.ServiceModel.ClientBase<IUserSettingService2>, IUserSettingService2 {
        
        public ProxySettingsClient() {
        }
        
        public ProxySettingsClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ProxySettingsClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProxySettingsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProxySettingsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetProtectID() {
            return base.Channel.GetProtectID();
        }
        
        public void SetProtectID(string value) {
            base.Channel.SetProtectID(value);
        }
        
        public string GetSupportID() {
            return base.Channel.GetSupportID();
        }
        
        public void SetSupportID(string value) {
            base.Channel.SetSupportID(value);
        }
        
        public int GetHttpProxyType() {
            return base.Channel.GetHttpProxyType();
        }
        
        public void SetHttpProxyType(int value) {
            base.Channel.SetHttpProxyType(value);
        }
        
        public string GetHttpProxyHost() {
            return base.Channel.GetHttpProxyHost();
        }
        
        public void SetHttpProxyHost(string value) {
            base.Channel.SetHttpProxyHost(value);
        }
        
        public int GetHttpProxyPort() {
            return base.Channel.GetHttpProxyPort();
        }
        
        public void SetHttpProxyPort(int value) {
            base.Channel.SetHttpProxyPort(value);
        }
        
        public string GetHttpProxyUsername() {
            return base.Channel.GetHttpProxyUsername();
        }
        
        public void SetHttpProxyUsername(string value) {
            base.Channel.SetHttpProxyUsername(value);
        }
        
        public string GetHttpProxyPassword() {
            return base.Channel.GetHttpProxyPassword();
        }
        
        public void SetHttpProxyPassword(string value) {
            base.Channel.SetHttpProxyPassword(value);
        }
        
        public bool GetFtpUsed() {
            return base.Channel.GetFtpUsed();
        }
        
        public bool GetFtpProxyUsed() {
            return base.Channel.GetFtpProxyUsed();
        }
        
        public void SetFtpUsed(bool value) {
            base.Channel.SetFtpUsed(value);
        }
        
        public void SetFtpProxyUsed(bool value) {
            base.Channel.SetFtpProxyUsed(value);
        }
        
        public int GetFtpProxyType() {
            return base.Channel.GetFtpProxyType();
        }
        
        public void SetFtpProxyType(int value) {
            base.Channel.SetFtpProxyType(value);
        }
        
        public string GetFtpProxyHost() {
            return base.Channel.GetFtpProxyHost();
        }
        
        public void SetFtpProxyHost(string value) {
            base.Channel.SetFtpProxyHost(value);
        }
        
        public int GetFtpProxyPort() {
            return base.Channel.GetFtpProxyPort();
        }
        
        public void SetFtpProxyPort(int value) {
            base.Channel.SetFtpProxyPort(value);
        }
        
        public string GetFtpProxyUsername() {
            return base.Channel.GetFtpProxyUsername();
        }
        
        public void SetFtpProxyUsername(string value) {
            base.Channel.SetFtpProxyUsername(value);
        }
        
        public string GetFtpProxyPassword() {
            return base.Channel.GetFtpProxyPassword();
        }
        
        public void SetFtpProxyPassword(string value) {
            base.Channel.SetFtpProxyPassword(value);
        }
        
        public int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password) {
            return base.Channel.GetValidFTPProxyType(useproxy, host, port, username, password);
        }
        
        public bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password) {
            return base.Channel.IsValidHTTPProxy(useproxy, host, port, username, password);
        }
        
        public void ReleaseProxy() {
            base.Channel.ReleaseProxy();
        }
    }
}
