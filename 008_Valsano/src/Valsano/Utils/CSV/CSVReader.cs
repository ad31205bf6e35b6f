/*
 * Reads delimited text line by line from a file or a stream and splits each line into a list of
 * fields. Each constructor wraps its source in one StreamReader, and ReadFields, ReadLine, Peek
 * and EndOfData all share it. Mixing ReadLine and ReadFields therefore shares a single read
 * position. ReadFields passes each line to the static ReadCSVLine with the delimiter chosen at
 * construction, which is a comma unless one is given. Close releases the reader and any file the
 * reader opened, then clears both fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Valsano.Utils.CSV
{
    public class CSVReader : IDisposable{
        StreamReader sr;
        FileStream fstream;
        CSVReader() :this(""){
        }
		char delim = ',';

        /// <summary>
        /// ストリームに対して、CSVファイルとして開きます。
        /// </summary>
        /// <param name="stream">CSVデータのストリーム</param>
        public CSVReader(Stream stream) {
            // Stream input is always decoded as Shift_JIS, while the path constructors use
            // Encoding.Default.
            sr = new StreamReader(stream, System.Text.Encoding.GetEncoding("shift_jis"));
        }
        /// <summary>
        /// ファイルに対して、CSVファイルとして開きます。
        /// </summary>
        /// <param name="path">CSVファイルのパス</param>
        public CSVReader(string path){
            // FileShare.Read lets others read the file while it is open, but not write to it.
            fstream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            sr = new StreamReader(fstream,Encoding.Default);
        }
        /// <summary>
        /// ファイルに対して、CSVファイルとして開きます。
        /// </summary>
        /// <param name="path">CSVファイルのパス</param>
        /// <param name="divChar">区切り文字</param>
        public CSVReader(string path, char divChar)
        {
            fstream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            sr = new StreamReader(fstream, Encoding.Default);
            delim = divChar;
        }

        /// <summary>
        /// フィールドを区切り文字で分割して返す。
        /// </summary>
        /// <returns>分割して取得した各フィールド。</returns>
        public System.Collections.Generic.List<string> ReadFields() {
			// Reads exactly one physical line, so a quoted field that spans several lines is split
			// across calls.
			string line = sr.ReadLine();
			return ReadCSVLine(line,delim);
        }
        /// <summary>
        /// 1行分のラインを文字列として返す。
        /// </summary>
        /// <returns></returns>
        public string ReadLine(){
            return sr.ReadLine();
        }
        /// <summary>
        /// 読み込みを行わずに次に読み込む文字を取得する
        /// </summary>
        /// <returns>次に読み込まれる文字。次に読み込む文字がない場合は、-1。</returns>
        public int Peek(){
            return sr.Peek();
        }
        /// <summary>
        /// 開いているファイルを閉じます。
        /// </summary>
        public void Close() {
            if (sr != null)
            {
                sr.Close();
                sr = null;
            }
            if (fstream != null)
            {
                fstream.Close();
                fstream = null;
            }
        }
        public void Dispose() {
            if (fstream != null)
            {
                fstream.Dispose();
            }
            if (sr != null)
            {
                sr.Dispose();
            }
        }

        public bool EndOfData {
        get{ 
                    return sr.EndOfStream; 
                  }
} 

    /// /////////////////////////////////////////////////////////////////
    /// <summary>
    /// 1行をlist型データに分割する
    /// </summary>
    /// <param name="line">1行データをカンマごとに分割する</param>
    /// <returns></returns>
    public static List<string> ReadCSVLine(string line) {
        return ReadCSVLine(line, ',');
    }
    /// <summary>
    /// 1行をlist型データに分割する
    /// </summary>
    /// <param name="line">1行データをカンマごとに分割する</param>
    /// <param name="divChar">分割する区切り文字</param>
    /// <returns></returns>
    public static List<string> ReadCSVLine(string line, char divChar) {
        List<string> buf = new List<string>();
        string remains = line;
        // Each pass takes one field off the front of remains, and an empty line gives an empty
        // list. Example with delimiter ',': a,"b""c",d gives a, b"c and d.
        while (remains.Length > 0) {
            if (remains[0] == '"') { // 文字列の場合
                remains = remains.Remove(0, 1);
                int end=0;
                // The scan stops one short of the end, so remains[end + 1] is always in range. A
                // quote followed by the delimiter ends the field. For a doubled quote, one copy is
                // removed and end++ then steps over the kept one.
                for (end = 0; end < remains.Length - 1; end++) {
                    if (remains[end] == '"') {
                        if (remains[end + 1] == divChar) {
                            break;
                        }
                        else if (remains[end + 1] == '"') {
                            remains = remains.Remove(end, 1);
                        }
                    }
                }
                buf.Add(remains.Substring(0, end));
                // A quoted field followed by a delimiter that ends the line, as in "x", leaves end
                // + 2 equal to the length, so the trailing empty field is added here.
                if (end + 2 == remains.Length) {
                    buf.Add("");
                }
                // Math.Min covers a quoted field at the end of the line, where no delimiter
                // follows. For "x", end is 1 and remains is x" of length 2, so both characters are
                // dropped.
                remains = remains.Remove(0, Math.Min(end + 2, remains.Length));
            }
            else {
                int pos = remains.IndexOf(divChar);
                if (pos >= 0) {
                    buf.Add(remains.Substring(0, pos));
                    remains = remains.Remove(0, pos + 1);
                    // A line ending in a delimiter, such as a, gives the field a and then an empty
                    // string.
                    if (remains.Length <= 0) {
                        buf.Add("");
                    }
                }
                else {
                    if (remains.Length > 0) {
                        buf.Add(remains);
                        remains = "";
                    }
                }
            }
        }
        return buf;
    }
    }
}
