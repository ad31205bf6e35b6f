/*
 * Reads a SIMA file line by line and splits each line into fields with the CSV line parser,
 * dropping one trailing empty field. The file is opened read-only with read sharing; callers loop
 * while EndOfData is false, call ReadFields for each line, and finish with Close or Dispose, after
 * which the reader can no longer be used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Valsano.Utils.SIMA
{
    #region SIMAのファイルから各項目（文字列＋行全体）を取り出します
    /// <summary>
    /// SIMAのファイルから各項目（文字列＋行全体）を取り出します
    /// </summary>
    public class SIMAReader : IDisposable
    {
        private StreamReader the_reader;
        private FileStream the_stream;

        private SIMAReader() : this("")
        {

        }

        /// <summary>
        /// SIMAファイルのオープン
        /// </summary>
        /// <param name="path">SIMAファイルのパス</param>
        public SIMAReader(string path)
        {
            // FileShare.Read lets other readers open the file meanwhile but blocks writers; a
            // missing file makes FileStream throw here.
            the_stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Encoding.Default means the decoding follows the runtime and system settings rather
            // than a fixed code page.
            the_reader = new StreamReader(the_stream, Encoding.Default); // 日本語が正しく読めるように
        }

        /// <summary>
        /// ファイルをクローズ
        /// </summary>
        public void Dispose()
        {
            // Dispose checks for null, so calling it after Close does nothing.
            the_stream?.Dispose();
            the_reader?.Dispose();
        }

        /// <summary>
        /// SIMAファイルを1行分読み込み、項目に分割して保存する
        /// </summary>
        /// <returns>項目の配列</returns>
        public List<string> ReadFields()
        {
            // Past the end, ReadLine returns null and that null goes straight to ParseLine, so
            // check EndOfData before each call.
            string line = the_reader.ReadLine();
            return ParseLine(line);
        }

        /// <summary>
        /// ファイルをクローズ
        /// </summary>
        public void Close()
        {
            if (the_reader != null)
            {
                // Both fields are nulled after closing, so a later ReadFields or EndOfData throws
                // NullReferenceException.
                the_reader.Close();
                the_reader = null;
            }
            if (the_stream != null)
            {
                the_stream.Close();
                the_stream = null;
            }
        }

        /// <summary>
        /// SIMAファイルの終わりかどうか判定する
        /// </summary>
        public bool EndOfData
        {
            get { return the_reader.EndOfStream; }
        }

        /// <summary>
        /// 1行分の文字列を項目に分割する（末尾の空項目は除く）
        /// </summary>
        /// <param name="line">1行分の文字列</param>
        /// <returns>項目の配列</returns>
        internal static List<string> ParseLine(string line)
        {
            List<string> fields = CSV.CSVReader.ReadCSVLine(line);
            // Only the last entry is dropped, and only when empty: ["A","",""] becomes ["A",""].
            if (fields.Count > 0 && fields[fields.Count - 1] == "")
            {
                fields.RemoveAt(fields.Count - 1);
            }
            return fields;
        }

    }
    #endregion
}
