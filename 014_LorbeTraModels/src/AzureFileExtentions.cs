/*
 * Saves any object as DataContract XML, optionally run through RC4 with the fixed COMMON_KEY, and
 * restores it into an existing instance. Save serializes in memory, encrypts or not, then writes
 * the file. Load prefers a plain sibling .TestSetting.xml file over the encrypted one.
 * LoadFromEncryptFile reads the bytes, decrypts if asked, deserializes a new T and copies it into
 * the caller's object through ILorbeTraFile.CopyTo.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.Utils.OpenSource;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace LorbeTra.Models
{
    /// <summary>
    /// ファイルロード・セーブの拡張メソッドクラス
    /// </summary>
    public static class AzureFileExtentions
    {
        /// <summary>
        /// 元になる文字列
        /// </summary>
        public const string COMMON_KEY = "DssAutoUpdate";

        /// <summary>
        /// 指定した xml ファイルから、T に値をコピーします。
        /// </summary>
        /// <typeparam name="T">コピー可能な ILorbeTraFile クラス</typeparam>
        /// <param name="source">コピー先</param>
        /// <param name="path">ロードファイルパス</param>
        public static void Load<T>(this T source, string path)
            where T : ILorbeTraFile<T>
        {
            string dir = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);

            // For "C:\app\Config.xml" this gives "C:\app\Config.TestSetting.xml"; the original
            // extension is dropped.
            string testSettingPath = Path.Combine(dir, fileName + ".TestSetting.xml");

            // When the sibling exists it wins and is read without decryption; if neither file
            // exists, source keeps its current values and no error is raised.
            if (File.Exists(testSettingPath))
            {
                source.LoadFromEncryptFile(testSettingPath, false);
            }
            else if (File.Exists(path))
            {
                source.LoadFromEncryptFile(path);
            }
        }

        /// <summary>
        /// 暗号化されたファイルから読み込む
        /// </summary>
        private static void LoadFromEncryptFile<T>(this T b, string openFile, bool encrypt = true)
            where T : ILorbeTraFile<T>
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));

            byte[] bytes, xmlArray;

            using (FileStream fs = new FileStream(openFile, FileMode.Open, FileAccess.Read))
            {
                bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
            }

            if (encrypt)
                xmlArray = RC4.Decrypt(COMMON_KEY, bytes);
            else
                xmlArray = bytes;

            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(xmlArray, 0, xmlArray.Length);
                // Rewind after writing, or the reader would start at the end and find no XML.
                ms.Seek(0, SeekOrigin.Begin);
                XmlReaderSettings settings = new XmlReaderSettings();
                // Allows characters outside the XML character range, matching the writer settings
                // in Save.
                settings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(ms, settings))
                {
                    var sourceObject = ((T)serializer.ReadObject(reader));
                    // An extension method cannot replace the caller's reference, so the loaded
                    // values are copied into b instead.
                    sourceObject.CopyTo(b);
                }
            }
        }

        /// <summary>
        /// 指定したパスに source をシリアライズします。
        /// encrypt が true の場合、ファイルは暗号化されます。
        /// </summary>
        /// <typeparam name="T">シリアライズ可能クラス</typeparam>
        /// <param name="source">シリアライズする対象</param>
        /// <param name="path">シリアライズ先ファイルパス</param>
        public static void Save<T>(this T source, string path, bool encrypt = true)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            byte[] bytes;
            byte[] xmlArray;

            using (MemoryStream ms = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.CheckCharacters = false;
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    serializer.WriteObject(writer, source);
                }
                // The writer was disposed first, so its buffered output is flushed into ms before
                // the length is taken.
                bytes = new byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(bytes, 0, bytes.Length);
            }

            if (encrypt)
                xmlArray = RC4.Encrypt(COMMON_KEY, bytes);
            else
                xmlArray = bytes;

            // FileMode.Create replaces any existing file at path.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(xmlArray, 0, xmlArray.Length);
            }
        }
    }
}
