/*
 * Exception for a construction-info file whose version major is too high. It stores the text the
 * thrower passes, which ConstructionInfoFiles builds as a message prefix joined with the file's
 * version.
 */
using System;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事情報ファイルバージョンエラー例外クラスです。
    /// </summary>
    public class KojiBasalAttrFileVersionErrorException: Exception 
    {
        /// <summary>
        /// Kept only in this field; the constructor does not pass it on as the base exception's
        /// message.
        /// </summary>
        private string errorFileVersion;

        /// <summary>
        /// バージョンエラーのファイルを指定します。
        /// </summary>
        /// <param name="errorFileVersion">エラーのある工事情報ファイルバージョン。</param>
        public KojiBasalAttrFileVersionErrorException(string errorFileVersion)
        {
            this.errorFileVersion = errorFileVersion;
        }

        /// <summary>
        /// バージョンエラーのファイルを取得します。
        /// </summary>
        public string ErrorFileVersion
        {
            get
            {
                return errorFileVersion;
            }
        }
    }
}
