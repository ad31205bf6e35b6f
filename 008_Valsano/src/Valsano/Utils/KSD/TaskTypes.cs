namespace Valsano.Utils.KSD
{
    /// <summary>
    /// Starts at -1 for unknown, so Construction is 0 and the later members follow in order up to
    /// Mount at 5.
    /// </summary>
    public enum TaskTypes
    {
        None = -1,      //  不明
        Construction,   //  現場
        Expenditure,    //  実行予算
        Work,           //  工程
        SubWork,        //  細工程
        SubDivision,    //  小工程
        Mount,          //  搬入
    }
}
