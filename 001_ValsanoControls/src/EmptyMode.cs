/*
 * Three-member enum whose default value, zero, is NoEmpty.
 */
namespace Valsano.Controls
{
    public enum EmptyMode
    {
        NoEmpty,
        AllowEmptyFirst,
        AllowEmptyAlways
    }
}
