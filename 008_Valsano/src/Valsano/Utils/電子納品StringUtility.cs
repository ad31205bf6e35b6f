/*
 * Converts half-width katakana to full-width by looking up each character in two strings that must
 * stay aligned position for position. A following voicing mark is merged into the character
 * already written.
 */
using System.Text;

namespace Valsano.Utils
{
    /// <summary>
    /// 電子納品の文字列規則に合わせる変換
    /// </summary>
    public static class 電子納品StringUtility
    {
        /// <summary>半角カナ（U+FF61～U+FF9F）</summary>
        private const string HankakuKana = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
        /// <summary>対応する全角カナ</summary>
        private const string ZenkakuKana = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

        /// <summary>
        /// 半角カナを全角カナに変換する。濁点・半濁点は前の文字と合わせて一文字にする（ｶﾞ→ガ、ﾊﾟ→パ、ｳﾞ→ヴ）。
        /// 半角カナ以外の文字はそのまま。
        /// </summary>
        public static string ChgZenKana(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                int index = HankakuKana.IndexOf(c);
                if (index < 0)
                {
                    sb.Append(c);
                    continue;
                }
                char zen = ZenkakuKana[index];
                // The check looks at the last character already in the output, so a full-width カ
                // in the input followed by ﾞ is merged as well.
                char prev = sb.Length > 0 ? sb[sb.Length - 1] : '\0';
                // In Unicode the voiced form directly follows its base and the semi-voiced form
                // comes two after it, so カ+1 is ガ and ハ+2 is パ. A mark with no matching base
                // becomes a standalone ゛ or ゜.
                if (c == 'ﾞ' && prev == 'ウ')
                    sb[sb.Length - 1] = 'ヴ';
                else if (c == 'ﾞ' && ("カキクケコサシスセソタチツテトハヒフヘホ".IndexOf(prev) >= 0))
                    sb[sb.Length - 1] = (char)(prev + 1);
                else if (c == 'ﾟ' && "ハヒフヘホ".IndexOf(prev) >= 0)
                    sb[sb.Length - 1] = (char)(prev + 2);
                else
                    sb.Append(zen);
            }
            return sb.ToString();
        }
    }
}
