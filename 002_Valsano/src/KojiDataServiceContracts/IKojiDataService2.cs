namespace KojiDataServiceContracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KojiDataServiceReference.IKojiDataService")]
    internal interface IKojiDataService2 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKojiVersion", ReplyAction="http://tempuri.org/IKojiDataService/GetKojiVersionResponse")]
        int GetKojiVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/SetKojiFile", ReplyAction="http://tempuri.org/IKojiDataService/SetKojiFileResponse")]
        byte SetKojiFile(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKojiBangou", ReplyAction="http://tempuri.org/IKojiDataService/GetKojiBangouResponse")]
        string GetKojiBangou();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKojiName1", ReplyAction="http://tempuri.org/IKojiDataService/GetKojiName1Response")]
        string GetKojiName1();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKojiName2", ReplyAction="http://tempuri.org/IKojiDataService/GetKojiName2Response")]
        string GetKojiName2();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetSekouPoint", ReplyAction="http://tempuri.org/IKojiDataService/GetSekouPointResponse")]
        string GetSekouPoint();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetUkeoiName", ReplyAction="http://tempuri.org/IKojiDataService/GetUkeoiNameResponse")]
        string GetUkeoiName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKantoku", ReplyAction="http://tempuri.org/IKojiDataService/GetKantokuResponse")]
        string GetKantoku();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetShutyou", ReplyAction="http://tempuri.org/IKojiDataService/GetShutyouResponse")]
        string GetShutyou();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetShunin", ReplyAction="http://tempuri.org/IKojiDataService/GetShuninResponse")]
        string GetShunin();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetGenbadairi", ReplyAction="http://tempuri.org/IKojiDataService/GetGenbadairiResponse")]
        string GetGenbadairi();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetRosenName", ReplyAction="http://tempuri.org/IKojiDataService/GetRosenNameResponse")]
        string GetRosenName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetJimusyo", ReplyAction="http://tempuri.org/IKojiDataService/GetJimusyoResponse")]
        string GetJimusyo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/GetKouki", ReplyAction="http://tempuri.org/IKojiDataService/GetKoukiResponse")]
        byte GetKouki(ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataKOKI_RECORD koki);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/WarekiToSeireki", ReplyAction="http://tempuri.org/IKojiDataService/WarekiToSeirekiResponse")]
        byte WarekiToSeireki(Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD wareki, ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD seireki);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKojiDataService/SeirekiToWareki", ReplyAction="http://tempuri.org/IKojiDataService/SeirekiToWarekiResponse")]
        byte SeirekiToWareki(Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD seireki, ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD wareki);
    }
}
