/*
 * Decides, one character at a time, whether a typed character passes a KeyMaskType; true accepts
 * it and false rejects it.
 */
namespace Valsano.Controls
{
    /// <summary>
    /// キーマスク (KeyMaskType) による入力文字の判定
    /// </summary>
    public static class KeyMask
    {
        /// <summary>
        /// 文字がキーマスクで入力できるかを返します。制御文字 (BackSpace など) は常に通します
        /// </summary>
        /// <param name="c">入力文字</param>
        /// <param name="mask">キーマスク</param>
        /// <returns>入力できるとき true</returns>
        public static bool CheckKeyMask(char c, KeyMaskType mask)
        {
            if (char.IsControl(c)) return true;
            // Only the ASCII digits '0' to '9' count, so every numeric mask rejects full-width
            // digits.
            bool digit = c >= '0' && c <= '9';
            switch (mask)
            {
                case KeyMaskType.mkNumeric:     // 数字のみ
                    return digit;
                case KeyMaskType.mkExtNumeric:  // 数字と桁区切り
                    return digit || c == ',';
                case KeyMaskType.mkCharacter:   // 半角英数記号 (空白含む)
                    // The range ' ' to '~' is printable ASCII, so non-ASCII letters and full-width
                    // characters are rejected.
                    return c >= ' ' && c <= '~';
                case KeyMaskType.mkDate:        // 数字と日付の区切り
                    return digit || c == '/' || c == '.' || c == '-';
                case KeyMaskType.mkInteger:     // 符号付き整数
                    // Signs and points are checked per character only; how many there are and
                    // where they stand is left to the caller.
                    return digit || c == '-';
                case KeyMaskType.mkExtInteger:  // 符号付き整数と桁区切り
                    return digit || c == '-' || c == ',';
                case KeyMaskType.mkReal:        // 符号付き実数
                    return digit || c == '-' || c == '.';
                case KeyMaskType.mkRealPlus:    // 正の実数
                    return digit || c == '.';
                default:                        // mkDefault: 制限なし
                    return true;
            }
        }
    }
}
