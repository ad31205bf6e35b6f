/*
 * Enum of nine input mask kinds, numbered from zero in the listed order, with mkDefault as the
 * default.
 */
namespace Valsano.Controls
{
    public enum KeyMaskType
    {
        mkDefault,
        mkNumeric,
        mkExtNumeric,
        mkCharacter,
        mkDate,
        mkInteger,
        mkExtInteger,
        mkReal,
        mkRealPlus,
    }
}
