/*
 * FromIE is an alias of System, both equal to 1. Enum.ToString on that value may print either
 * name, and a switch cannot list both as cases.
 */
namespace Valsano.DekiSpart.x86 {
    public enum FTPProxySetType {
        fpcmNone = 0,
        fpcmUserSite = 1,
        fpcmSite = 2,
        fpcmOpen = 3,
        fpcmUserPass = 4,
        fpcmTransparent = 5,
        fpcmHttpProxyWithFtp = 6,
    }

    public enum HTTPProxySetType {
        NoSet = 0,
        System = 1,
        Manual = 2,
        /// <summary>
        /// システム(IE)の設定を使う。ネイティブの保存値 1 (System) と同じ
        /// </summary>
        FromIE = System,
    }
}
