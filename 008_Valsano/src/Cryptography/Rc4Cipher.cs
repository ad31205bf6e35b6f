/*
 * Implements the RC4 stream cipher over byte arrays, plus string helpers that convert text with
 * UTF-16 (Encoding.Unicode) and return or read Base64. CreateKeySchedule turns a key into a
 * 256-byte permutation, and Transform runs the keystream generator over that permutation, XORing
 * each data byte with one keystream byte. XOR with the same keystream undoes itself, so
 * EncryptBytes and DecryptBytes do identical work and differ only in name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cryptography
{
    internal static class Rc4Cipher
    {
        /// <summary>
        /// 文字列の暗号化
        /// </summary>
        /// <param name="text"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static string Encrypt(string text, string password)
        {
            Encoding enc = Encoding.Unicode;
            //暗号化
            return Convert.ToBase64String(EncryptBytes(enc.GetBytes(text), enc.GetBytes(password)));
        }

        /// <summary>
        /// 文字列の復号化
        /// </summary>
        /// <param name="text"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static string Decrypt(string text, string password)
        {
            Encoding enc = Encoding.Unicode;
            //復号化
            return enc.GetString(EncryptBytes(enc.GetBytes(text), Convert.FromBase64String(password)));
        }


        /// <summary>
        /// バイト配列の暗号化
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static byte[] EncryptBytes(byte[] data, byte[] password)
        {
            // Transform takes the key first and the data second, so this method's first argument
            // becomes the key and its second the bytes that are XORed; ToArray forces the lazy
            // sequence so the keystream runs exactly once.
            return Transform(data, password).ToArray();
        }

        /// <summary>
        /// バイト配列の復号化
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        internal static byte[] DecryptBytes(byte[] data, byte[] password)
        {
            return Transform(data, password).ToArray();
        }

        /// <summary>
        /// RC4暗号を生成して返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static byte[] CreateKeySchedule(byte[] key)
        {
            // Starts from the identity permutation 0..255 before the key is mixed in.
            byte[] s = Enumerable.Range(0, 256).Select((i) => (byte)i).ToArray();
            for (int i = 0, j = 0; i < 256; i++)
            {
                // The key repeats cyclically through i % key.Length, so a zero-length key throws
                // DivideByZeroException; & 255 keeps j in 0..255. Example: with key {1}, the first
                // step gives j = (0 + 1 + 0) & 255 = 1, so s[0] and s[1] swap.
                j = (j + key[i % key.Length] + s[i]) & 255;
                Swap(s, i, j);
            }
            return s;
        }

        /// <summary>
        /// RC4暗号化/復号化
        /// </summary>
        private static IEnumerable<byte> Transform(byte[] key, IEnumerable<byte> data)
        {
            var s = CreateKeySchedule(key);

            int i = 0;
            int j = 0;

            // The lambda captures i, j and s and changes them on every element, so the output is
            // correct only when the sequence is enumerated once, from the start; a second
            // enumeration would continue from the already advanced state.
            return data.Select((c) =>
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                Swap(s, i, j);
                // Each output byte is the input XOR s[(s[i] + s[j]) mod 256], taken after the
                // swap.
                return (byte)(c ^ s[(s[i] + s[j]) & 255]);
            });
        }

        /// <summary>
        /// 配列の指定されたインデックス同士で入れ替え
        /// </summary>
        private static void Swap(byte[] array, int i, int j)
        {
            byte temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }
}
