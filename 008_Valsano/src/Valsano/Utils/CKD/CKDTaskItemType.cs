/*
 * Two-value enum telling which of two kinds a CKD task item is.
 */
namespace Valsano.Utils.CKD
{
    public enum CKDTaskItemType { 工種, 代価 }
}
