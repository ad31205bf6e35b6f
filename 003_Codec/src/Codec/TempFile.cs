/*
 * Creates temporary files with an optional prefix and extension, tracking them in a shared list
 * that a finalizer deletes, and encodes or decodes text as framed hex. EncodeText turns Shift_JIS
 * bytes into lowercase hex, masks each digit with a random key through HexDecoder.HexPairsToBytes,
 * and writes key-length digit, key, two-digit padding length, random padding and payload.
 * DecodeField reads that frame back and applies the same mask, which undoes itself.
 */
using System.Text;
using System.IO;
using System.Collections.Generic;
using Valsano.Install.Common.Utils;

/// <summary>
/// 一時ファイルユーティリティクラス.
/// NET4.0ではSystem.IO.Path.GetTempFileName()と
/// System.IO.Path.GetRandomFileName()は既に定義されている
/// </summary>
public static class TempFileUtil
{
    /// <summary>
    /// 一時ファイルの作成
    /// </summary>
    /// <returns>一時ディレクトリで作成されたすでに存在しているパス</returns>
    public static string CreateTempFile(
        string prefix = null,
        string extension = null,
        bool deleteAuto = true)
    {
        prefix = string.IsNullOrEmpty(prefix) ? "tmp" : prefix;
        extension = string.IsNullOrEmpty(extension) ? ".tmp" : extension;

        // Renaming happens only for a prefix other than "tmp" (any case) or an extension of three
        // or more characters not found in ".tmp"; ".txt" renames, ".TMP" does not.
        bool changeExt =
            (prefix.ToLower() != "tmp" ||
            (extension.Length >= 3 && ".tmp".IndexOf(extension.ToLower()) < 0));

        int n = 0;
        //1000回このチェックを行う
        while (n++ < 1000)
        {
            string path = System.IO.Path.GetTempFileName();
            string pathNew = path;
            try
            {
                //changeExtがfalseの場合は、変更をしない
                if (changeExt)
                {
                    // Drops the generated name's first three characters and adds the prefix and
                    // extension, so tmp1A2B.tmp with "log" and ".txt" becomes log1A2B.txt.
                    pathNew = System.IO.Path.GetDirectoryName(path) + "\\" +
                        prefix + System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(path).Substring(3),
                        extension);

                    File.Move(path, pathNew);
                }
                if (deleteAuto)
                {
                    AddTempFileList(pathNew);
                }
                return pathNew;
            }
            catch (IOException)
            {
                //変更できなかった場合、ゴミファイルが残るので追加する
                AddTempFileList(path);
                // The leftover file is tracked even when deleteAuto is false; after 1000 failed
                // attempts the method returns null.
                continue;
            }
        }
        return null;
    }
    /// <summary>
    /// 一時ファイルリストにフルパスを追加
    /// </summary>
    /// <param name="fileName">テンポラリフルパス指定</param>
    public static void AddTempFileList(string fileName)
    {
        // データがない場合はインスタンスを作成
        if (TempFileListInstance == null)
        {
            // One lazily created tracker serves all calls, and the static field keeps it
            // reachable.
            TempFileListInstance = new TempFileTracker();
        }
        TempFileListInstance.AddFile(fileName);
    }

    private static TempFileTracker TempFileListInstance;

    /// <summary>
    /// Entries are never removed; files are deleted only when the runtime finalizes the tracker.
    /// </summary>
    private class TempFileTracker
    {
        internal void AddFile(string path)
        {
            if (files == null)
            {
                files = new List<string>();
            }
            files.Add(path);
        }

        /// <summary>
        /// リスト内の一時ファイルの削除
        /// </summary>
        ~TempFileTracker()
        {
            if (files != null)
            {
                foreach (var file in files)
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                return;
            }
        }
        private List<string> files;
    }
}


namespace Codec
{
    internal class HexDecoder
    {
        public HexDecoder()
        {
        }
        internal static HexDecoder Instance()
        {
            return defaultInstance;
        }

        private readonly int keyXor = 0x9;
        private readonly int keyBaseLength = 0xB;
        internal int DecodeInt(string text)
        {
            return int.Parse(DecodeField(text));
        }

        internal string DecodeField(string text)
        {
            // The first digit d gives a key of 11 + d digits starting at index 1.
            int n = keyBaseLength + HexDigit(ref text, 0);
            string xtext = text.Substring(1, n++);
            // Left-to-right evaluation reads the two digits after the key as padding length; with
            // d = 3 and "0d", the payload starts at 17 + 13 = 30.
            var m = DecodeWithKey(text.Substring((HexDigit(ref text, n++) << 4 | HexDigit(ref text, n++)) + n), xtext);
            return m;
        }
        internal string DecodeWithKey(string text, string key)
        {
            return Encoding.GetEncoding("Shift_JIS").GetString(HexPairsToBytes(ref text, ref key));
        }
        internal byte[] HexPairsToBytes(ref string text, ref string key)
        {
            byte[] bytes = new byte[text.Length >> 1];

            try
            {
                // n advances in the call arguments and in the loop, and the index is taken first,
                // so digits 2k and 2k+1 fill byte k.
                for (int n = 0; n < text.Length; n++)
                {
                    bytes[n >> 1] = (byte)((DecodeNibble(ref text, ref key, n++) << 4 | DecodeNibble(ref text, ref key, n)));
                }
            }
            catch { }
            // Any exception, such as an odd length or an empty key, ends the loop and leaves later
            // bytes zero.
            return bytes;
        }
        private int DecodeNibble(ref string text, ref string key, int n)
        {
            // The mask's key position depends only on the key and n, so applying this twice
            // restores the digit.
            int num = HexDigit(ref key, n % key.Length) ^ keyXor;
            return (HexDigit(ref text, n) ^ HexDigit(ref key, (n + num) % key.Length));
        }
        private int HexDigit(ref string text, int n)
        {
            // Maps '0'-'9' to 0-9 and 'a'-'f' to 10-15; other characters give out-of-range values
            // without error.
            return text[n] - ((text[n] <= '9') ? '0' : 'W');
        }

        static HexDecoder defaultInstance = new HexDecoder();
    }

    /// <summary>
    /// テキスト暗号化
    /// </summary>
    internal static class HexEncoder
    {
        private static readonly int keyBaseLength = 0xB;
        private static readonly int minPadLength = 0xD;
        private static readonly int targetLength = 0x1F;
        private static readonly int hexRadix = 0x10;
        /// <summary>
        /// 同じ文字列でも違う値に暗号化する
        /// </summary>
        internal static string EncodeText(string text)
        {
            // HHmmssfff is at most 235959999, which fits an int.
            var r = new System.Random(int.Parse(System.DateTime.Now.ToString("HHmmssfff")));

            string text1 = ToHex(Encoding.GetEncoding("Shift_JIS").GetBytes(text));
            // Key of 11 to 26 digits, matching the decoder's 11 + first digit.
            string text2 = RandomHex(r, keyBaseLength + r.Next(hexRadix));
            string text3 = ToHex(HexDecoder.Instance().HexPairsToBytes(ref text1, ref text2));
            string text4 = RandomHex(r, System.Math.Max(targetLength - text3.Length, minPadLength));
            // For "A" (0x41) and a 14-digit key: "3", key, "1d", 29 padding digits, 2 payload
            // digits, 48 characters.
            return (text2.Length - keyBaseLength).ToString("x1") + text2 + text4.Length.ToString("x2") + text4 + text3;
        }
        private static string RandomHex(this System.Random r, int count)
        {
            string str = "";
            for (int n = 0; n < count; n++)
            {
                str += r.Next(hexRadix).ToString("x1");
            }
            return str;
        }
        private static string ToHex(this byte[] bytes)
        {
            string str = "";
            foreach (byte num2 in bytes)
            {
                str += num2.ToString("x2");
            }
            return str;
        }
    }
}
