/*
 * Two check modes numbered 1 and 2; the default value 0 names neither.
 */
namespace Valsano.DekiSpart.Protect {
    public enum HASPCHECK_TYPE {
        KEYCODE = 1,
        PROTECT = 2
    }
}
