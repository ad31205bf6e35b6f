/*
 * Reversible hex scrambling of Shift_JIS text. Encrypt writes one hex digit giving the key length
 * beyond 11, then the random key digits, a two-digit padding length, the random padding and
 * finally the scrambled data. DecodeText reads the same layout back. Both directions go through
 * XorHexBytes, which undoes itself because each data nibble is XORed with a key nibble picked only
 * from the key and the position.
 */
using System.Security.Cryptography;
using System.Text;
using Codec;

namespace Valsano.Install.Common.Utils
{
    /// <summary>
    /// テキストに関する各種拡張
    /// </summary>
    public static class TextUtility
    {
        /// <summary>
        /// 数値文字列付数字表記文字列の数値取得
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>数値文字列部分の数値を返す</returns>
        public static int ToInt(this string text)
        {
            return ShiftJisHexDecoder.Instance().DecodeInt(text);
        }

        /// <summary>
        /// 数値文字列付数字表記文字列の数字部分(既定値0)
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>数値表記部分の文字列を返す</returns>
        public static string ToStr(this string text)
        {
            return ShiftJisHexDecoder.Instance().DecodeText(text);
        }

        /// <summary>
        /// 数値文字列付数字表記文字列の数字部分(漢字指定)
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="xtext">数字に用いる任意文字列</param>
        /// <returns>任意文字列表記部分の文字列を返す</returns>
        public static string ToStr(this string text, string xtext)
        {
            return ShiftJisHexDecoder.Instance().DecodeShiftJis(text, xtext);
        }

        /// <summary>
        /// KeyDL認証サーバへ送信するキー文字列を暗号化した文字列を取得する。
        /// </summary>
        /// <param name="text">暗号化する文字列</param>
        /// <returns>暗号化された文字列</returns>
        public static string GetEncText(string text)
        {
            return TextEncryptor.Encrypt(text);
        }
    }
}

namespace Codec
{
    /// <summary>
    /// 内部実装ユーティリティクラス
    /// </summary>
    internal class ShiftJisHexDecoder
    {
        /// <summary>
        /// 文字列数値変換結果初期値
        /// </summary>
        private readonly int nibbleKey = 9;
        /// <summary>
        /// 文字列変換用乱数先頭文字数
        /// </summary>
        private readonly int randomPrefixLength = 11;

        /// <summary>
        /// 当法人使用の処理ユーティリティのインスタンスを取得する。
        /// </summary>
        /// <returns>インスタンス</returns>
        internal static ShiftJisHexDecoder Instance()
        {
            // A single shared instance; its fields are readonly, so calls share no changing state.
            return instance;
        }

        /// <summary>
        /// 数値文字列付数字表記文字列の数値取得
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>数値文字列部分の数値を返す</returns>
        internal int DecodeInt(string text)
        {
            // int.Parse throws if the decoded text is not an integer.
            return int.Parse(this.DecodeText(text));
        }

        /// <summary>
        /// 数値文字列付数字表記文字列の数字部分(既定値0)
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>数値表記部分の文字列を返す</returns>
        internal string DecodeText(string text)
        {
            // Digit 0 gives n, and the key is 11 + n digits long starting at index 1.
            int ofs = randomPrefixLength + this.HexNibble(ref text, 0);
            string sKey = text.Substring(1, ofs++);
            // The two digits after the key give the padding length p, and the data starts at 14 +
            // n + p. For n = 2 and p = 18 that is index 34, which matches Encrypt's 1 + 13 + 2 +
            // 18.
            return this.DecodeShiftJis(text.Substring(((this.HexNibble(ref text, ofs++) << 4) | this.HexNibble(ref text, ofs++)) + ofs), sKey);
        }

        /// <summary>
        /// 数値文字列付数字表記文字列の数字部分(漢字指定)
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="xtext">数字に用いる任意文字列</param>
        /// <returns>任意文字列表記部分の文字列を返す</returns>
        internal string DecodeShiftJis(string text, string xtext)
        {
            return Encoding.GetEncoding("Shift_JIS").GetString(this.XorHexBytes(ref text, ref xtext));
        }

        /// <summary>
        /// 16進数文字列からByte型配列を取得する。
        /// </summary>
        /// <param name="text">変換する16進数文字列</param>
        /// <param name="xtext">置き換え文字列</param>
        /// <returns>Byte型配列</returns>
        internal byte[] XorHexBytes(ref string text, ref string xtext)
        {
            // Each pair of hex digits becomes one byte, so 8 digits give 4 bytes.
            byte[] bytes = new byte[text.Length >> 1];
            try
            {
                // i moves two places per pass: once inside the expression and once in the loop
                // header.
                for (int i = 0; i < text.Length; i++)
                {
                    bytes[i >> 1] = (byte)((this.XorNibble(ref text, ref xtext, i++) << 4) | this.XorNibble(ref text, ref xtext, i));
                }
            }
            catch
            {
            }
            return bytes;
        }

        /// <summary>
        /// データストレージを１桁の16進数数値へ置き換える
        /// </summary>
        /// <param name="text">変換する16進数文字列</param>
        /// <param name="xtext">置き換え文字列</param>
        /// <param name="ofs">オフセット数値</param>
        /// <returns>16進変換した数</returns>
        private int XorNibble(ref string text, ref string xtext, int ofs)
        {
            // The key digit at ofs XORed with 9 gives a jump, so a key digit 3 selects the key
            // digit 10 places further on, wrapping at the key length.
            int ckey = this.HexNibble(ref xtext, ofs % xtext.Length) ^ this.nibbleKey;
            return this.HexNibble(ref text, ofs) ^ this.HexNibble(ref xtext, (ofs + ckey) % xtext.Length);
        }

        /// <summary>
        /// データストレージを１桁の16進数数値へ置き換える
        /// </summary>
        /// <param name="text">変換する16進数文字列</param>
        /// <param name="ofs">オフセット数値</param>
        /// <returns>16進変換した数</returns>
        private int HexNibble(ref string text, int ofs)
        {
             // Only lowercase hex is read: '0'-'9' map to 0-9 and 'a'-'f' to 10-15, which is what
             // the "x1" and "x2" formatting here produces.
             return text[ofs] - (text[ofs] <= '9' ? 0x30 : 0x57);
        }

        /// <summary>
        /// インナークラス静的インスタンス
        /// </summary>
        private static ShiftJisHexDecoder instance = new ShiftJisHexDecoder();

    }

    /// <summary>
    /// 認証用トークン作成拡張
    /// </summary>
    internal static class TextEncryptor
    {

        /// <summary>
        /// 乱数文字数
        /// </summary>
        private static readonly int RANDOM_LENGTH = 11;
        /// <summary>
        /// 最小識別数
        /// </summary>
        private static readonly int MIN_LENGTH = 13;
        /// <summary>
        /// 最大識別数
        /// </summary>
        private static readonly int MAX_LENGTH = 31;
        /// <summary>
        /// 識別文字数
        /// </summary>
        private static readonly int HEX_RADIX = 16;

        /// <summary>
        /// 文字列を暗号化して取得する
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>暗号化された文字列</returns>
        internal static string Encrypt(string text)
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                string plainHex = ToHex(Encoding.GetEncoding("Shift_JIS").GetBytes(text));
                // The key gets 11 to 26 random digits, decided by one random nibble.
                string keyHex = RandomHex(rng, RANDOM_LENGTH + NextNibble(rng));
                string cipherHex = ToHex(ShiftJisHexDecoder.Instance().XorHexBytes(ref plainHex, ref keyHex));
                // The padding is 31 minus the data length, but at least 13: 4 ASCII characters
                // give 8 data digits and 23 padding digits, while 20 characters give 40 data
                // digits and 13 padding digits.
                string paddingHex = RandomHex(rng, System.Math.Max(MAX_LENGTH - cipherHex.Length, MIN_LENGTH));
                // The key excess (0-15) fits in one digit and the padding length (13-31) in two,
                // which is the width DecodeText reads.
                return (keyHex.Length - RANDOM_LENGTH).ToString("x1") + keyHex + paddingHex.Length.ToString("x2") + paddingHex + cipherHex;
            }
        }

        /// <summary>
        /// 乱数を取得する
        /// </summary>
        /// <param name="rdm">乱数生成器</param>
        /// <param name="cnt">文字数</param>
        /// <returns>16進数文字列</returns>
        private static string RandomHex(this RandomNumberGenerator rdm, int cnt)
        {
            string src = "";
            for (int i = 0; i < cnt; i++)
            {
                src += NextNibble(rdm).ToString("x1");
            }
            return src;
        }

        /// <summary>
        /// 0から識別文字数未満の乱数を取得する
        /// </summary>
        /// <param name="rdm">乱数生成器</param>
        /// <returns>乱数</returns>
        private static int NextNibble(RandomNumberGenerator rdm)
        {
            byte[] buffer = new byte[1];
            rdm.GetBytes(buffer);
            // 256 is a multiple of 16, so every nibble value 0-15 is equally likely.
            return buffer[0] % HEX_RADIX;
        }

        /// <summary>
        /// バイナリ配列を16進数文字列に置き換える
        /// </summary>
        /// <param name="enc">配列</param>
        /// <returns>16進数文字列</returns>
        private static string ToHex(this byte[] enc)
        {
            string src = "";
            foreach (var b in enc)
            {
                // Each byte becomes two lowercase digits, so 0x0A becomes "0a".
                src += b.ToString("x2");
            }
            return src;
        }
    }
}
