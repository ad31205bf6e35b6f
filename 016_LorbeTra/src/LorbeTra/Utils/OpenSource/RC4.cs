/*
 * Applies the RC4 stream cipher to a byte array with a UTF-8 string key. Because the keystream is
 * XORed into the data, Encrypt and Decrypt run the same Transform, and applying it twice with the
 * same key returns the input. The state is rebuilt on every call, so each call starts its
 * keystream from the beginning.
 */
using System.Text;

namespace LorbeTra.Utils.OpenSource
{
    /// <summary>
    /// RC4 暗号（暗号化と復号は同じ変換）
    /// </summary>
    public static class RC4
    {
        /// <summary>
        /// 暗号化する（キーは UTF-8 のバイト列）
        /// </summary>
        public static byte[] Encrypt(string key, byte[] data)
        {
            return Transform(Encoding.UTF8.GetBytes(key), data);
        }

        /// <summary>
        /// 復号する
        /// </summary>
        public static byte[] Decrypt(string key, byte[] data)
        {
            return Transform(Encoding.UTF8.GetBytes(key), data);
        }

        private static byte[] Transform(byte[] key, byte[] data)
        {
            var s = new byte[256];
            for (int n = 0; n < 256; n++)
            {
                s[n] = (byte)n;
            }
            // Key scheduling reuses the key bytes cyclically over 256 steps; a 5-byte key is read
            // at n % 5.
            for (int n = 0, j = 0; n < 256; n++)
            {
                j = (j + key[n % key.Length] + s[n]) & 255;
                Swap(s, n, j);
            }
            var result = new byte[data.Length];
            // The output has the same length as the input, so an empty data array gives an empty
            // result.
            for (int k = 0, i = 0, j = 0; k < data.Length; k++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                Swap(s, i, j);
                // The keystream byte is s[(s[i] + s[j]) mod 256], read after the swap.
                result[k] = (byte)(data[k] ^ s[(s[i] + s[j]) & 255]);
            }
            return result;
        }

        private static void Swap(byte[] s, int i, int j)
        {
            var t = s[i];
            s[i] = s[j];
            s[j] = t;
        }
    }
}
