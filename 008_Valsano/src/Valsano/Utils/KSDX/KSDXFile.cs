/*
 * Loads and saves task data trees in the KSDX format, and sends .KSD and CSV input to their own
 * readers. A file load copies the file to a temp path, decrypts it with an external KSDX utility
 * and parses the XML. A stream load decrypts in memory, trying each key read from a key file under
 * the common files folder until one yields parseable XML. Saving writes the given root item as
 * Shift_JIS-declared XML to a temp file and RC4-encrypts it with the MD5 hash of the UTF-8
 * password. Every load method first resets _Root through Initialize.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Valsano.Utils.KSDX
{
    /// <summary>
    /// KSDXフォーマットのファイルのロード・セーブを可能にするクラスです
    /// </summary>
    public class KSDXFile
    {
        //列挙型
        private enum ErrorCode
        {
            /// <summary>
            /// DecryptStream returns these values; the exception message in LoadXmlFromStream shows
            /// the member name, because string.Format renders an enum as its name.
            /// </summary>
            NOTHING_ERROR = 0,  //00:エラーなし
            SYSTEM_ERROR = 1,  //01:システムエラー
            KSDX_FILE_ERROR = 2//02:KSDXファイルエラー
        }

        /// <summary>
        /// Used both to create the root element when saving and to find it when loading.
        /// </summary>
        private const string RootElementName = "工種データ";		// ルート要素名

        //暗号化関連
        private const string EncodedKeyA = "Bfet[o{nmL@\u0080\u007FUA}fEmx洲IM";
        private const string EncodedKeyB = "Qcvw|uyl";
        /// <summary>
        /// Passed through DecodeString to get the name of the key file that GetKeys reads.
        /// </summary>
        private const string EncodedKeyFileName = "LUG\\Xk{|rxr:Xa_";

        /// <summary>
        /// All load methods fill this one instance; ルート工種 hands it out, so callers see the contents
        /// change with each load.
        /// </summary>
        private KSDXTaskItem _Root;

        /// <summary>
        /// ファイルの情報が記憶してあるKSDXFileオブジェクトを初期化します。
        /// </summary>
        public KSDXFile()
        {
            // The root item starts with an empty name.
            _Root = new KSDXTaskItem("");
        }
        /// <summary>
        /// ファイルの情報を初期状態にします
        /// </summary>
        public void CKDFileInitialize()
        {
            _Root.Initialize();
        }
        /// <summary>
        /// ルート工種を返します
        /// </summary>
        public KSDXTaskItem ルート工種 { get { return _Root; } }

        /// <summary>
        /// 指定した名前のファイルから情報を取り込みます
        /// </summary>
        public bool LoadFromFile(string filename)
        {
            // Reset comes before the existence check, so even a missing file clears the previous
            // contents and returns false.
            _Root.Initialize();
            if (!File.Exists(filename))
            {
                return false;
            }
            // The extension comparison ignores case because it is upper-cased; every other
            // extension goes to the encrypted XML path.
            if (Path.GetExtension(filename).ToUpper() == ".KSD")
            {
                return LoadFromKSDFile(filename);
            }
            else
            {
                // As written, LoadDecryptedXml returns a document or throws, so decryption
                // failures come out as exceptions, not as false.
                XmlDocument xdoc = LoadDecryptedXml(filename);
                if (xdoc == null)
                {
                    return false;
                }
                // A document whose root element has a different name still returns true, leaving
                // the freshly reset tree.
                XmlElement root = xdoc[RootElementName];
                if (root != null)
                {
                    _Root.DeserializeXML(root);
                }

                return true;
            }
        }

        private XmlDocument LoadDecryptedXml(string filename)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            xdoc.XmlResolver = null;

            //ファイルをテンポラリにコピーして作業
            string tempfile = LormedorEnvironmentWrapper.GetTempFileName();
            FileUtility.CopyFileWait(filename, tempfile,true);

            //復号化したデータを入れるテンポラリ
            string tempfile2 = LormedorEnvironmentWrapper.GetTempFileName();

            //復号化
            int nResult = KsdxClient.KsdxUtilsFactory.KSDXUtils.DecryptKSDXFile(tempfile, tempfile2);
            // DecryptKSDXFile signals success with 0; any other value is reported in the exception
            // message.
            if (nResult == 0)
            {
                xdoc.Load(tempfile2);
            }
            else
            {
                throw new System.Exception(string.Format("KSDXファイルの取込に失敗しました ({0})",nResult));
            }

            FileUtility.DeleteFile(tempfile);
            FileUtility.DeleteFile(tempfile2);

            return xdoc;
        }

        /// <summary>
        /// 指定したストリームから情報を取り込みます
        /// </summary>
        public bool LoadFromStream(Stream stream)
        {
            _Root.Initialize();
            XmlDocument xdoc = LoadXmlFromStream(stream);
            if (xdoc == null)
            {
                return false;
            }
            XmlElement root = xdoc[RootElementName];
            if (root != null)
            {
                _Root.DeserializeXML(root);
            }
            return true;
        }

        /// <summary>
        /// ストリームのバイト配列を取得する
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static byte[] GetByteBuffer(Stream stream)
        {
            // Rewinds to 0 so the whole stream is read whatever its current position; this needs a
            // seekable stream with a known Length.
            stream.Position = 0;
            byte[] bytes = new byte[stream.Length];
            int offset = 0;
            while (offset < stream.Length)
            {
                // Read may return fewer bytes than asked for, so the loop keeps reading until
                // offset reaches Length; a Length above int.MaxValue makes Convert.ToInt32 throw
                // OverflowException.
                offset += stream.Read(bytes, offset, Convert.ToInt32(stream.Length) - offset);
            }
            return bytes;
        }

        private XmlDocument LoadXmlFromStream(Stream stream)
        {
            XmlDocument xdoc = new XmlDocument();//復号化データを格納する
            xdoc.XmlResolver = null;

            Stream decrypted = null;

            // On success DecryptStream has already parsed the data once and rewound decrypted to
            // 0, so this second Load starts from the beginning.
            ErrorCode result = DecryptStream(stream, out decrypted);
            if (result == ErrorCode.NOTHING_ERROR)
            {
                xdoc.Load(decrypted);
            }
            else
            {
                throw new System.Exception(string.Format("KSDXファイルの取込に失敗しました ({0})", result));
            }
            return xdoc;
        }

        /// <summary>
        /// パスワードで暗号化/復号化をおこないます
        /// </summary>
        /// <param name="infile">暗号化/復号化 する元ファイルパス</param>
        /// <param name="outfile">暗号化/復号化 後のファイルパス</param>
        /// <param name="password">暗号化/復号化 のパスワード</param>
        /// <param name="bDecrypt">暗号化/復号化 指定</param>
        /// <returns>暗号化/復号化 に成功したらtrue</returns>
        internal static bool CryptFile(string infile, string outfile, string password, bool bDecrypt)
        {
            // The whole file is read into memory, and the output is written whatever Crypt
            // returns; Crypt returns true whenever it finishes without an exception.
            byte[] plainContents = File.ReadAllBytes(infile);
            byte[] encryptedContents = null;

            bool bResult = KSDXFile.Crypt(plainContents, out encryptedContents, password, bDecrypt);

            File.WriteAllBytes(outfile, encryptedContents);
            return bResult;
        }

        private static bool CryptStream(Stream i, out Stream o, string password, bool bDecrypt)
        {
            // GetByteBuffer rewinds the input, so each key tried by DecryptStream reads the
            // encrypted data from the start.
            byte[] plainContents = GetByteBuffer(i);
            byte[] encryptedContents = null;

            bool bResult = KSDXFile.Crypt(plainContents, out encryptedContents, password, bDecrypt);
            // The result is wrapped in a new MemoryStream positioned at 0.
            o = new MemoryStream(encryptedContents);
            return bResult;
        }

        // ファイル暗号化／復号化
        /// <summary>
        /// パスワードを指定してバイト配列を暗号化/復号化する
        /// </summary>
        /// <param name="byteContents"></param>
        /// <param name="decrypted"></param>
        /// <param name="password"></param>
        /// <param name="bDecrypt"></param>
        /// <returns></returns>
        public static bool Crypt(byte[] byteContents, out byte[] decrypted, string password, bool bDecrypt)
        {
            //パスワード文字列から共通鍵を作成
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // MD5 gives a 16-byte key, so the RC4 key schedule cycles through these bytes 16
                // times over its 256 steps.
                byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes(password));

                if (bDecrypt)
                {
                    // Both branches run the same RC4 transform; bDecrypt only chooses which method
                    // name is called.
                    decrypted = Cryptography.Rc4Cipher.DecryptBytes(key, byteContents);
                }
                else
                {
                    decrypted = Cryptography.Rc4Cipher.EncryptBytes(key, byteContents);
                }
            }
            // The only return value is true; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// 指定した名前のksdファイルから情報を取り込みます
        /// </summary>
        private bool LoadFromKSDFile(string filename)
        {
            _Root.Initialize();
            if (!File.Exists(filename))
            {
                return false;
            }

            // The reader is given this KSDXFile and its Load result is returned as the outcome.
            KSDX_KSDReader reader = new KSDX_KSDReader(this);
            return reader.Load(filename);
        }

        /// <summary>
        /// 指定した名前のCSVファイルから情報を取り込みます
        /// </summary>
        public bool LoadFromCSVFile(string filename, string[] csvFieldItems, int[] csvExceptList)
        {
            _Root.Initialize();
            if (!File.Exists(filename))
            {
                return false;
            }

            // The field list and exception list go to the CSV reader unchanged.
            KSDX_CSVReader reader = new KSDX_CSVReader(this);
            return reader.Load(filename, csvFieldItems, csvExceptList);
        }


        /// <summary>
        /// 指定した名前のファイルに情報を保存します
        /// </summary>
        public bool SaveToFile(string filename)
        {
            return false;
        }

        /// <summary>
        /// 指定した工種データの情報を指定した名前のファイルに情報を保存します
        /// </summary>
        /// <remarks>
        ///	LormedorUtilsのMultiパッケージ用に暗号化処理を行うように修正
        /// </remarks>
        public bool SaveToFile(string filename, KSDXTaskItem rootitem)
        {
            XmlDocument xdoc = new XmlDocument();
            XmlDeclaration xdecl = xdoc.CreateXmlDeclaration("1.0", "Shift_JIS", null);
            xdoc.AppendChild(xdecl);
            XmlElement root = xdoc.CreateElement(RootElementName);
            // The given rootitem is written, not _Root, so a tree other than the loaded one can be
            // saved.
            rootitem.SerializeXML(root);
            xdoc.AppendChild(root);

            string tempfile = LormedorEnvironmentWrapper.GetTempFileName();
            // Removes whatever sits at the temp path so Save starts from a fresh file.
            FileUtility.DeleteFile(tempfile);
            bool rval = false;

            // The finally block removes the plain-text XML temp file even when saving or
            // encrypting throws.
            try
            {
                xdoc.Save(tempfile);

                string pw = "KSDX_FILE_PASSWORD_PLACEHOLDER";

                // CryptFile encrypts the temp file into the target path, overwriting it.
                rval = KSDXFile.CryptFile(tempfile, filename, pw, false);
            }
            finally
            {
                FileUtility.DeleteFile(tempfile);
            }

            return rval;
        }

        /// <summary>
        /// 実数に変換可能なら、実数を返す
        /// </summary>
        /// <param name="s">変換する文字列</param>
        internal static double? ParseNullableDouble(string s)
        {
            // Surrounding whitespace is removed first; a null string throws NullReferenceException
            // here.
            s = s.Trim();

            double value;
            if(StringUtility.StringToDouble(s, out value))
            {
                return value;
            }
            // Text that StringUtility.StringToDouble rejects gives null instead of an exception.
            return null;
        }

        /// <summary>
        /// 整数に変換可能なら、整数を返す
        /// </summary>
        /// <param name="s">変換する文字列</param>
        internal static int? ParseNullableInt(string s)
        {
            s = s.Trim();

            int value;
            if (StringUtility.StringToInt(s, out value))
            {
                return value;
            }
            // Text that StringUtility.StringToInt rejects gives null.
            return null;
        }

        /// <summary>
        /// データファイルの復号化
        /// </summary>
        /// <param name="i">暗号化されたストリーム</param>
        /// <param name="o">復号化したストリーム</param>
        /// <returns></returns>
        private ErrorCode DecryptStream(Stream i, out Stream o)
        {
            //鍵のリストを取得する
            string[] keys = GetKeys();

            // o stays null when no keys are available.
            o = null;

            if (keys.Length == 0)
            {
                return ErrorCode.SYSTEM_ERROR;
            }

            XmlDocument doc = new XmlDocument();//復号化データを格納する
            doc.XmlResolver = null;
            {
                // A wrong key produces meaningless bytes that fail to parse, so an XmlException is
                // taken to mean "wrong key" and the next key is tried; any other exception leaves
                // this method.
                foreach (string k in keys)
                {
                    //復号化
                    if (KSDXFile.CryptStream(i, out o, k, true))
                    {
                        try
                        {
                            doc.Load(o );
                            // doc.Load has consumed the stream, so it is rewound for the caller,
                            // which parses it again.
                            o.Position = 0;
                            return ErrorCode.NOTHING_ERROR;
                        }
                        catch (XmlException)
                        {
                            //この鍵で復号化したものは認識できなかったので他の鍵を試してみる
                            continue;
                        }
                    }
                }
            }
            //全ての鍵で認識できなかったらしい。
            return ErrorCode.KSDX_FILE_ERROR;
        }

        /// <summary>
        /// KSDXファイルの鍵のリストを取得する
        /// </summary>
        private string[] GetKeys()
        {
            // Keys are collected in document order, which is the order DecryptStream tries them.
            List<string> arr = new List<string>();

            //KSDXファイルの鍵
            string keyfile = LormedorEnvironmentWrapper.GetCommonFilesPath() + "KSDX\\" + DecodeString(EncodedKeyFileName);

            // File.ReadAllBytes throws if the key file does not exist, so a missing key file ends
            // the load with an exception rather than SYSTEM_ERROR.
            byte[] encrypted = File.ReadAllBytes(keyfile);
            byte[] decrypted = null;

            // Crypt always returns true, so this block runs whenever decryption does not throw.
            if (KSDXFile.Crypt(encrypted, out decrypted, DecodeString(""), true))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (MemoryStream ms = new MemoryStream(decrypted))
                {
                    doc.Load(ms);
                }

                // GetElementsByTagName searches all descendants of the root, not only its direct
                // children; elements without the attribute are skipped.
                foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("企業情報"))
                {
                    string uuid = DecodeString("");
                    if (e.HasAttribute(uuid))
                    {
                        arr.Add(e.GetAttribute(uuid));
                    }
                }
            }
            return arr.ToArray();
        }

        private string DecodeString(string s)
        {
            // Each Shift_JIS byte is shifted down by its 1-based position and cast to a char;
            // positions count bytes, so a two-byte character uses two positions. Example: bytes
            // 0x42, 0x43 give 0x41, 0x41, which is "AA".
            byte[] srcset = Encoding.GetEncoding("SHIFT-JIS").GetBytes(s);

            string rval = "";
            for (int i=1; i <= srcset.Length; i++)
            {
                rval += ((char)(((int)srcset[i - 1]) - i));
            }

            return rval;
        }
    }
}
