/*
 * Thirteen character-kind options with explicit values 0 to 12, so reordering the members leaves
 * each stored value unchanged.
 */
namespace Valsano.Utils
{
    /// <summary>
    /// 文字の種類
    /// </summary>
    public enum 管理項目文字種類
    {
        半角英数字 = 0,
        半角英数大文字 = 1,
        半角英大文字 = 2,
        半角数字 = 3,
        半角数字_ハイフン = 4,
        全角文字_半角英数字 = 5,
        全角文字_半角英数大文字 = 6,
        全角文字 = 7,
        ISO9660形式 = 8,
        半角数字_小数点無し = 9,
        全角文字_半角カンマ = 10,
        全角文字_半角英数字_半角カタカナ = 11,
        全角文字_半角英数字_全角記号 = 12
    };
}
