namespace Valsano.DekiSpart.DNS
{
    /// <summary>
    /// DNSの添付ファイル選択で有効化/無効化されるオプションを表します。
    /// </summary>
    public enum DNSOptionType
    {
        /// <summary>
        /// 土木出来形管理図に使われます
        /// </summary>
        土木 = 0,
        /// <summary>
        /// キーチェッカー（添付書類の種類 DocType を持つ）
        /// </summary>
        KeyChecker = 1
    }

    /// <summary>
    /// 添付対象にできるDNSのファイルの種類を表します。
    /// </summary>
    public enum DNSDocumentType
    {
        /// <summary>
        /// 無効な値
        /// </summary>
        dtNone,
        /// <summary>
        /// 目次
        /// </summary>
        dtIndexC,
        /// <summary>
        /// 施工図
        /// </summary>
        dtDrawingS,
        /// <summary>
        /// 仕様書
        /// </summary>
        dtSpec,
        /// <summary>
        /// 工事打合せ簿
        /// </summary>
        dtMeet,
        /// <summary>
        /// 施工計画書
        /// </summary>
        dtPlan,
        /// <summary>
        /// 施工要領図
        /// </summary>
        dtDrawingF,
        /// <summary>
        /// そのほか
        /// </summary>
        dtOthrs,
        /// <summary>
        /// 施設台帳
        /// </summary>
        dtFacility,
        /// <summary>
        /// 工事写真
        /// </summary>
        dtPhoto,
        /// <summary>
        /// 任意
        /// </summary>
        dtAny,
        /// <summary>
        /// 柱状図
        /// </summary>
        dtBoring
    }

    /// <summary>
    /// DNSシェルで使用するSENDフォルダーのアイコンの種類を表します。
    /// </summary>
    public enum DNSSENDFolderIconType
    {
        /// <summary>
        /// Explicit values fix each icon type's number so reordering members does not change it.
        /// </summary>
        工事フォルダ    = 0,
        フォルダ        = 1,
        バインダ        = 2,
    }

}
