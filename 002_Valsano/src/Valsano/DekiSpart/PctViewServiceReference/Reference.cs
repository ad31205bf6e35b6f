namespace Valsano.DekiSpart.PctViewServiceReference {
    using System.Runtime.Serialization;

    [System.Runtime.Serialization.DataContractAttribute(Name="DrawStyle", Namespace="http://schemas.datacontract.org/2004/07/Valsano.DekiSpart.Drawing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    internal enum DrawStyle : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Color = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GrayStyle = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Line = 2,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="RksOpenMode", Namespace="http://schemas.datacontract.org/2004/07/Valsano.DekiSpart.Drawing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    internal enum RksOpenMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RkzLoadSystem = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RkzLoadSystemData = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RkzDelSystem = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KozLozdSystem = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KozLozdSystemData = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KozDelSystemData = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KcdLoadData = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KcdDelData = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AntLoadData = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AntDelData = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AntLoadDataSym = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineLoadSystem = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkerLoadSystem = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OtherLoadSystem = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElectricLoadSystem = 14,
    }
}
