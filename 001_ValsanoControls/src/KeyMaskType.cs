namespace Valsano.Controls
{
    /// <summary>
    /// The values run from 0 upward in declaration order, and mkDefault is the unset value.
    /// </summary>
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
        /// <summary>
        /// mkNumeric の別名
        /// </summary>
        Numeric = mkNumeric,
        /// <summary>
        /// mkDefault の別名 (制限なし)
        /// </summary>
        None = mkDefault,
    }
}
