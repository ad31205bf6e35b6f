/*
 * Exception thrown by Load when the file's user_version is newer than the version this code
 * writes.
 */
using System;

namespace Valsano.SQL.Thumbnail
{
    /// <summary>
    /// DB ファイルがこのプログラムより新しい形式で書かれているときに Load が投げる例外
    /// </summary>
    public class KsThumbSQLController_FutureVersionException : Exception
    {
        public KsThumbSQLController_FutureVersionException(int version)
            : base("サムネイルキャッシュの形式 (" + version + ") に対応していません。")
        {
        }
    }
}
