namespace Valsano.Utils.CKD
{
    /// <summary>
    /// 資源種別 用 列挙型
    /// </summary>
    public enum ResourceGroup { Person, Machine, Materials, Others }
}
