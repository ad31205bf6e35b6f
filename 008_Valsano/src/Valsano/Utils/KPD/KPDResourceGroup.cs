/*
 * Four resource groups, numbered 0 to 3 in declaration order.
 */
namespace Valsano.Utils.KPD
{
    public enum KPDResourceGroup
    {
        労務,
        機械,
        資材,
        その他,
    }

}
