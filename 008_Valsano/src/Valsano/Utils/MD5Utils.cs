/*
 * Computes MD5 digests of strings, files, byte arrays and streams and returns them as lowercase
 * hex text, or as Base64 for a single file. Every hex-returning method passes its 16-byte digest
 * through toHexString, which gives 32 characters. The overloads differ in how they handle failure:
 * the single-file hex overload turns any exception into an empty string, while the file-array,
 * Base64, byte-array and stream overloads let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Valsano.Utils
{
    /// <summary>
    /// MD5ハッシュ関係のユーティリティクラス
    /// </summary>
    public static class MD5Utils
    {

        /// <summary>
        /// 文字列からMD5ハッシュを計算して返す
        /// </summary>
        /// <param name="source">ソース文字列(ASCII)</param>
        /// <returns>ソース文字列のMD5ハッシュ値</returns>
        public static string ComputeHashFromString(string source)
        {
            byte[] hash = null;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // ASCII encoding replaces each non-ASCII character with '?', so every such character
            // adds the same byte to the digest.
            hash = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(source));
            return toHexString(hash);
        }

        /// <summary>
        /// ファイルのMD5ハッシュを計算して返す
        /// </summary>
        /// <param name="filename">対象ファイル名</param>
        /// <returns>ソース文字列のMD5ハッシュ値</returns>
        public static string ComputeHash(string filename)
        {
            byte[] hash = null;
            try
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

                    hash = md5.ComputeHash(fs);
                }
                return toHexString(hash);
            }
            catch (Exception)
            {
                // Any failure, such as a missing or locked file, yields an empty string instead of
                // an exception, so callers have to treat an empty result as "no hash".
                return string.Empty;
            }
        }

        /// <summary>
        /// ファイルのMD5ハッシュを計算して返す
        /// </summary>
        /// <param name="filenames">対象ファイル名(配列)</param>
        /// <returns>ソース文字列のMD5ハッシュ値</returns>
        public static string ComputeHash(string[] filenames)
        {
            byte[] hash = null;
            // Each file is read in full and appended, in array order, to one buffer, and a single
            // digest is taken at the end. The result therefore equals the MD5 of the files
            // concatenated, and it changes if the order changes. The array needs at least one
            // name, because the buffer starts as null.
            foreach (string name in filenames)
            {
                using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        if (hash != null)
                        {
                            // Concat followed by ToArray builds a new array holding everything
                            // read so far plus this file.
                            hash = hash.Concat(br.ReadBytes((int)fs.Length)).ToArray();
                        }
                        else
                        {
                            hash = br.ReadBytes((int)fs.Length);
                        }
                        br.Close();
                        fs.Close();
                    }
                }
            }
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                hash = md5.ComputeHash(hash);
                return toHexString(hash);
            }
        }

        /// <summary>
        /// バイナリデータのMD5ハッシュを計算して返す
        /// </summary>
        /// <param name="binary">対象バイナリデータ</param>
        /// <returns>ソース文字列のMD5ハッシュ値</returns>
        public static string ComputeHash(byte[] binary)
        {
            MD5CryptoServiceProvider sCrypt = new MD5CryptoServiceProvider();

            byte[] bytData = sCrypt.ComputeHash(binary);

            return toHexString(bytData);
        }

        /// <summary>
        /// ストリームのMD5ハッシュを計算して返す
        /// </summary>
        /// <param name="inputStream">対象ストリーム</param>
        /// <returns>ソース文字列のMD5ハッシュ値</returns>
        public static string ComputeHash(Stream inputStream)
        {
            // Hashes from the stream's current position to its end; the stream is neither rewound
            // nor closed here.
            var md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(inputStream);
            return toHexString(retVal);
        }

        /// <summary>
        /// ファイルのMD5ハッシュ(base64)を計算して返す
        /// </summary>
        /// <param name="filename">対象ファイル名(配列)</param>
        /// <returns>ソース文字列のMD5ハッシュ(Base64)値</returns>
        public static string ComputeHashBase64(string filename)
        {
            byte[] hash = null;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

                hash = md5.ComputeHash(fs);
            }
            // Base64 of a 16-byte digest is 24 characters ending in "==".
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// 16進数表示に変換
        /// </summary>
        /// <param name="bytDigest"></param>
        /// <returns></returns>
        private static string toHexString(byte[] bytDigest)
        {
            //Hexコードに置き換え
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytDigest)
            {
                // Format x2 writes each byte as two lowercase hex digits with a leading zero, so
                // 0x0A becomes "0a".
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
