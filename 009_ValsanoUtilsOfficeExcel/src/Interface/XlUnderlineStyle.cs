/*
 * Underline style codes: the values are fixed, non-sequential and partly negative, so convert by
 * number, not position.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    public enum XlUnderlineStyle
    {
        xlUnderlineStyleDouble = -4119,
        xlUnderlineStyleDoubleAccounting = 5,
        xlUnderlineStyleNone = -4142,
        xlUnderlineStyleSingle = 2,
        xlUnderlineStyleSingleAccounting = 4
    }
}
