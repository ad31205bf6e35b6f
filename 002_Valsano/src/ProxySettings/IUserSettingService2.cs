namespace ProxySettings {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserSettingServiceReference.IUserSettingService")]
    internal interface IUserSettingService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetProtectID", ReplyAction="http://tempuri.org/IUserSettingService/GetProtectIDResponse")]
        string GetProtectID();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetProtectID", ReplyAction="http://tempuri.org/IUserSettingService/SetProtectIDResponse")]
        void SetProtectID(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetSupportID", ReplyAction="http://tempuri.org/IUserSettingService/GetSupportIDResponse")]
        string GetSupportID();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetSupportID", ReplyAction="http://tempuri.org/IUserSettingService/SetSupportIDResponse")]
        void SetSupportID(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetHttpProxyType", ReplyAction="http://tempuri.org/IUserSettingService/GetHttpProxyTypeResponse")]
        int GetHttpProxyType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetHttpProxyType", ReplyAction="http://tempuri.org/IUserSettingService/SetHttpProxyTypeResponse")]
        void SetHttpProxyType(int value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetHttpProxyHost", ReplyAction="http://tempuri.org/IUserSettingService/GetHttpProxyHostResponse")]
        string GetHttpProxyHost();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetHttpProxyHost", ReplyAction="http://tempuri.org/IUserSettingService/SetHttpProxyHostResponse")]
        void SetHttpProxyHost(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetHttpProxyPort", ReplyAction="http://tempuri.org/IUserSettingService/GetHttpProxyPortResponse")]
        int GetHttpProxyPort();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetHttpProxyPort", ReplyAction="http://tempuri.org/IUserSettingService/SetHttpProxyPortResponse")]
        void SetHttpProxyPort(int value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetHttpProxyUsername", ReplyAction="http://tempuri.org/IUserSettingService/GetHttpProxyUsernameResponse")]
        string GetHttpProxyUsername();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetHttpProxyUsername", ReplyAction="http://tempuri.org/IUserSettingService/SetHttpProxyUsernameResponse")]
        void SetHttpProxyUsername(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetHttpProxyPassword", ReplyAction="http://tempuri.org/IUserSettingService/GetHttpProxyPasswordResponse")]
        string GetHttpProxyPassword();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetHttpProxyPassword", ReplyAction="http://tempuri.org/IUserSettingService/SetHttpProxyPasswordResponse")]
        void SetHttpProxyPassword(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpUsed", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpUsedResponse")]
        bool GetFtpUsed();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyUsed", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyUsedResponse")]
        bool GetFtpProxyUsed();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpUsed", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpUsedResponse")]
        void SetFtpUsed(bool value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyUsed", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyUsedResponse")]
        void SetFtpProxyUsed(bool value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyType", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyTypeResponse")]
        int GetFtpProxyType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyType", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyTypeResponse")]
        void SetFtpProxyType(int value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyHost", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyHostResponse")]
        string GetFtpProxyHost();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyHost", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyHostResponse")]
        void SetFtpProxyHost(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyPort", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyPortResponse")]
        int GetFtpProxyPort();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyPort", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyPortResponse")]
        void SetFtpProxyPort(int value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyUsername", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyUsernameResponse")]
        string GetFtpProxyUsername();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyUsername", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyUsernameResponse")]
        void SetFtpProxyUsername(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetFtpProxyPassword", ReplyAction="http://tempuri.org/IUserSettingService/GetFtpProxyPasswordResponse")]
        string GetFtpProxyPassword();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/SetFtpProxyPassword", ReplyAction="http://tempuri.org/IUserSettingService/SetFtpProxyPasswordResponse")]
        void SetFtpProxyPassword(string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/GetValidFTPProxyType", ReplyAction="http://tempuri.org/IUserSettingService/GetValidFTPProxyTypeResponse")]
        int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/IsValidHTTPProxy", ReplyAction="http://tempuri.org/IUserSettingService/IsValidHTTPProxyResponse")]
        bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserSettingService/ReleaseProxy", ReplyAction="http://tempuri.org/IUserSettingService/ReleaseProxyResponse")]
        void ReleaseProxy();
    }
}
