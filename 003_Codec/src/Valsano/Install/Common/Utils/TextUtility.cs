using Codec;

namespace Valsano.Install.Common.Utils
{
    /// <summary>
    /// テキスト暗号処理用
    /// </summary>
    public static class TextUtility
    {
        /// <summary>
        /// 暗号化したテキストを整数に変換する
        /// </summary>
        public static int ToInt(this string text) { return HexDecoder.Instance().DecodeInt(text); }

        /// <summary>
        /// 暗号化したテキストを文字列に変換する
        /// </summary>
        public static string ToStr(this string text) { return HexDecoder.Instance().DecodeField(text); }

        /// <summary>
        /// 暗号化したテキストを文字列に変換する
        /// </summary>
        /// <param name="text">変換テキスト</param>
        /// <param name="xtext">キー文字列</param>
        public static string ToStr(this string text, string xtext) { return HexDecoder.Instance().DecodeWithKey(text, xtext); }

        /// <summary>
        /// 文字列を暗号化テキストに変換する
        /// </summary>
        /// <param name="text">変換テキスト</param>
        /// <returns>暗号化テキスト</returns>
        public static string GetEncText(string text) { return HexEncoder.EncodeText(text); }


    }
}
