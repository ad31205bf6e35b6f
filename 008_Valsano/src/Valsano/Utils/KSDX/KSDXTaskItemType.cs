/*
 * Two task item kinds, numbered 0 and 1 in declaration order.
 */
namespace Valsano.Utils.KSDX
{
    public enum KSDXTaskItemType
    {
        工種,
        その他
    }
}
