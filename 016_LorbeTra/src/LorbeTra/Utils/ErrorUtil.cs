/*
 * Appends timestamped exception reports to a single UTF-8 error log under the user's local
 * application data folder. Log runs on one shared instance and holds a lock while it writes.
 * GetExeptionString flattens an exception and its chain of inner exceptions into text and can also
 * be called on its own.
 */
using System;
using System.IO;
using System.Text;

namespace LorbeTra.Utils
{
    /// <summary>
    /// エラーログ出力（LorbeTra とインストーラで共用）
    /// </summary>
    public class ErrorUtil
    {
        /// <summary>
        /// シングルトン
        /// </summary>
        public static ErrorUtil Instance { get; } = new ErrorUtil();

        /// <summary>
        /// ログファイル [LocalApplicationData]/Lormedor/Log/Error.log
        /// </summary>
        private readonly string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lormedor", "Log", "Error.log");

        private ErrorUtil() { }

        /// <summary>
        /// 発生箇所と例外をログファイルへ追記する（失敗しても処理を続ける）
        /// </summary>
        public void Log(string info, Exception ex)
        {
            try
            {
                // Locking the singleton stops concurrent Log calls in this process from
                // interleaving their text in the file.
                lock (this)
                {
                    // Creating the folder on every call covers the case where it was deleted in
                    // between; CreateDirectory does nothing when the folder exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    // Each entry is the timestamp and info on one line, a newline, the exception
                    // text and a closing newline; a null ex leaves an empty line.
                    File.AppendAllText(logFile, string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}{2}{3}{2}", DateTime.Now, info, Environment.NewLine, GetExeptionString(ex, true)), Encoding.UTF8);
                }
            }
            catch { }
        }

        /// <summary>
        /// 例外の種類とメッセージ（内部例外を含む）を文字列にする。null は空文字
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="withStackTrace">スタックトレースを付けるか</param>
        public static string GetExeptionString(Exception ex, bool withStackTrace)
        {
            var sb = new StringBuilder();
            // Walks from the outermost exception to the innermost, one "Type: Message" line each;
            // an InvalidOperationException wrapping an IOException gives two lines.
            for (var e = ex; e != null; e = e.InnerException)
            {
                sb.AppendFormat("{0}: {1}", e.GetType().FullName, e.Message).AppendLine();
            }
            if (withStackTrace && ex != null)
            {
                // Only the outermost stack trace is added; the traces of inner exceptions are left
                // out.
                sb.AppendLine(ex.StackTrace);
            }
            // TrimEnd drops the trailing newline so callers control the line breaks; a null ex
            // gives an empty string.
            return sb.ToString().TrimEnd();
        }
    }
}
