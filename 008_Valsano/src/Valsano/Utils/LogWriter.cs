/*
 * Opens one append-mode UTF-8 log file and lets any caller write lines to it through a static
 * method. The writer sits in a single static field shared by all instances. Constructing a new
 * LogWriter closes the previous file first, and disposing any instance closes whichever file is
 * currently open.
 */
using System;
using System.IO;
using System.Text;

namespace Valsano.Utils
{
    /// <summary>
    /// ログを書くためのクラス
    /// </summary>
    public class LogWriter : IDisposable
    {
        private static StreamWriter m_sw;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path"></param>
        public LogWriter(string path)
        {
            Close();
            m_sw = new StreamWriter(path, true, Encoding.UTF8);
        }
        //Dispose
        public void Dispose()
        {
            Close();
        }
        //ファイルクローズ
        private void Close()
        {
            if (m_sw != null)
            {
                m_sw.Dispose();
            }
            m_sw = null;
        }
        /// <summary>
        /// テキスト書き込み
        /// </summary>
        /// <param name="line">テキスト</param>
        /// <returns></returns>
        public static bool WriteLine(string line)
        {
            // Returns false and writes nothing when no writer is open, for example before the
            // first construction or after any Dispose.
            if (m_sw != null)
            {
                m_sw.WriteLine(line);
                return true;
            }
            return false;
        }
    }
}
