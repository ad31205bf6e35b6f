namespace Valsano.DekiSpart.KojiDataServiceReference {
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KojiData.KOKI_RECORD", Namespace="http://schemas.datacontract.org/2004/07/Valsano.DekiSpart")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal struct KojiDataKOKI_RECORD : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD EndField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD StartField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD End {
            get {
                return this.EndField;
            }
            set {
                if ((this.EndField.Equals(value) != true)) {
                    this.EndField = value;
                    this.RaisePropertyChanged("End");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD Start {
            get {
                return this.StartField;
            }
            set {
                if ((this.StartField.Equals(value) != true)) {
                    this.StartField = value;
                    this.RaisePropertyChanged("Start");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        private void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KojiData.WAREKI_RECORD", Namespace="http://schemas.datacontract.org/2004/07/Valsano.DekiSpart")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal struct KojiDataWAREKI_RECORD : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GengouField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MonthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int YearField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Day {
            get {
                return this.DayField;
            }
            set {
                if ((this.DayField.Equals(value) != true)) {
                    this.DayField = value;
                    this.RaisePropertyChanged("Day");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Gengou {
            get {
                return this.GengouField;
            }
            set {
                if ((object.ReferenceEquals(this.GengouField, value) != true)) {
                    this.GengouField = value;
                    this.RaisePropertyChanged("Gengou");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Month {
            get {
                return this.MonthField;
            }
            set {
                if ((this.MonthField.Equals(value) != true)) {
                    this.MonthField = value;
                    this.RaisePropertyChanged("Month");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Year {
            get {
                return this.YearField;
            }
            set {
                if ((this.YearField.Equals(value) != true)) {
                    this.YearField = value;
                    this.RaisePropertyChanged("Year");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        private void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KojiData.SEIREKI_RECORD", Namespace="http://schemas.datacontract.org/2004/07/Valsano.DekiSpart")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal struct KojiDataSEIREKI_RECORD : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MonthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int YearField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Day {
            get {
                return this.DayField;
            }
            set {
                if ((this.DayField.Equals(value) != true)) {
                    this.DayField = value;
                    this.RaisePropertyChanged("Day");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Month {
            get {
                return this.MonthField;
            }
            set {
                if ((this.MonthField.Equals(value) != true)) {
                    this.MonthField = value;
                    this.RaisePropertyChanged("Month");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Year {
            get {
                return this.YearField;
            }
            set {
                if ((this.YearField.Equals(value) != true)) {
                    this.YearField = value;
                    this.RaisePropertyChanged("Year");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        private void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace KojiDataServiceContracts {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class KojiServiceClient : System.ServiceModel.ClientBase<IKojiDataService2>, IKojiDataService2 {
        
        public KojiServiceClient() {
        }
        
        public KojiServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public KojiServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KojiServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public KojiServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int GetKojiVersion() {
            return base.Channel.GetKojiVersion();
        }
        
        public byte SetKojiFile(string fileName) {
            return base.Channel.SetKojiFile(fileName);
        }
        
        public string GetKojiBangou() {
            return base.Channel.GetKojiBangou();
        }
        
        public string GetKojiName1() {
            return base.Channel.GetKojiName1();
        }
        
        public string GetKojiName2() {
            return base.Channel.GetKojiName2();
        }
        
        public string GetSekouPoint() {
            return base.Channel.GetSekouPoint();
        }
        
        public string GetUkeoiName() {
            return base.Channel.GetUkeoiName();
        }
        
        public string GetKantoku() {
            return base.Channel.GetKantoku();
        }
        
        public string GetShutyou() {
            return base.Channel.GetShutyou();
        }
        
        public string GetShunin() {
            return base.Channel.GetShunin();
        }
        
        public string GetGenbadairi() {
            return base.Channel.GetGenbadairi();
        }
        
        public string GetRosenName() {
            return base.Channel.GetRosenName();
        }
        
        public string GetJimusyo() {
            return base.Channel.GetJimusyo();
        }
        
        public byte GetKouki(ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataKOKI_RECORD koki) {
            return base.Channel.GetKouki(ref koki);
        }

        public byte WarekiToSeireki(Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD wareki, ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD seireki) {
            return base.Channel.WarekiToSeireki(wareki, ref seireki);
        }

        public byte SeirekiToWareki(Valsano.DekiSpart.KojiDataServiceReference.KojiDataSEIREKI_RECORD seireki, ref Valsano.DekiSpart.KojiDataServiceReference.KojiDataWAREKI_RECORD wareki) {
            return base.Channel.SeirekiToWareki(seireki, ref wareki);
        }
    }
}
