/*
 * Writes lists of strings to a file as comma-separated lines, overwriting any existing file and
 * encoding with Encoding.Default. Both WriteLine overloads end in TransrateCSVLine, which builds
 * the text passed to the underlying StreamWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Valsano.Utils.CSV
{
    public class CSVWriter : IDisposable {
        StreamWriter sw;
        CSVWriter() :this(""){
        }
        /// <summary>
        /// ファイルパスを指定して、CSVWriterを初期化する。
        /// </summary>
        /// <param name="path">CSVファイルのパス。</param>
        public CSVWriter(string path) {
            // The false argument truncates an existing file instead of appending to it.
            sw = new StreamWriter(path, false, Encoding.Default);
        }
        /// <summary>
        /// 1行の書き込み。
        /// 必要な区切り、引用符の付加を行う。
        /// </summary>
        /// <param name="data"></param>
        public void WriteLine(string[] data) {
            // The array is copied into a list only so that the list overload can do the
            // formatting.
            List<string> buf = new List<string>();
            foreach (string str in data) {
                buf.Add(str);
            }
            WriteLine(buf);
        }
        /// <summary>
        /// 1行の書き込み。
        /// 必要な区切り、引用符の付加を行う。
        /// </summary>
        /// <param name="data"></param>
        public void WriteLine(System.Collections.Generic.List<string> data) {
            sw.WriteLine(TransrateCSVLine(data));
        }

        /// <summary>
        /// 開いているファイルを閉じます。
        /// </summary>
        public void Close() {
            sw.Close();
        }

        public void Dispose() {
            sw.Dispose();
        }
        /// <summary>
        /// 書き込みに使用可能な形式に変形。  例:  abc","def","ghi　→　"abc"","def"","ghi」
        /// </summary>
        /// <param name="data">書き込もうとしているデータ</param>
        /// <returns>csvの一行にそのまま書き込める形式。</returns>
        public static string TransrateCSVLine(List<string> data) {
            // A field is wrapped in quotes only when it contains a double quote or a comma, and
            // each double quote inside it is doubled. Fields are always joined by commas. Example:
            // ab, c,d and e"f become ab,"c,d","e""f".
            string str = "";
            for (int i = 0; i < data.Count; i++) {
                bool isQuoted = false;
                string strQuoted = "";
                string item = data[i];

                foreach (Char ch in item) {
                    if (ch == '\"') {
                        strQuoted += "\"\"";    //２重に変形
                        isQuoted = true;
                    }
                    else {
                        strQuoted += ch;
                        if (ch == ',') {
                            isQuoted = true;
                        }
                    }
                }

                //必要に応じて全体を囲う
                if (isQuoted) {
                    strQuoted = "\"" + strQuoted + "\"";
                }

                //区切りを付加
                if (i > 0) {
                    strQuoted = "," + strQuoted;
                }

                str += strQuoted;
            }

            return str;
        }
    }
}
