/*
 * The first three resource kinds take 0 to 2; the last is pinned to 9.
 */
namespace Valsano.Utils.KSDX
{
    /// <summary>
    /// リソースタイプ
    /// </summary>
    public enum KSDXResourceType
    {
        労務,
        機械,
        資材,
        その他 = 9
    }
}
