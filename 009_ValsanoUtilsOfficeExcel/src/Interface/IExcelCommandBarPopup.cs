namespace Valsano.Utils.Office.Excel.Interface
{
    /// <summary>
    /// 子コントロールを持つメニュー (ポップアップ)。子は Controls から操作する。
    /// </summary>
    public interface IExcelCommandBarPopup : IExcelCommandBarControl
    {
    }
}
