/*
 * Replaces an incomplete pair of user ID and maintenance support ID with a fixed general pair,
 * following the installer's rule. The two general IDs are built once, on first use of the class,
 * by passing stored strings through TextUtility.ToStr.
 */
using Valsano.Install.Common.Utils;

namespace LorbeTra.Utils
{
    /// <summary>
    /// 汎用ID（GENE）への切り替え。インストーラの Valsano.Install.Utils.DssUtils.AuthAndGetBuyApps と同じ規則・同じ汎用ID
    /// （そちらは LorbeTra.Command を使うため、ここからは参照できない）
    /// </summary>
    public static class AuthAndGetBuyApps
    {
        private static readonly string USERID_ROOT = TextUtility.ToStr("262ac7e45c0c740f02b66def9980c0f94dcd5765e947a7e");
        private static readonly string SUPPORTID_ROOT = TextUtility.ToStr("24c4afd28cb473153ca6fa8c7f2824c8fc79871737fce74");

        /// <summary>
        /// ユーザーID（8桁）・保守サポートID（5桁）が揃っていないときは汎用IDに切り替える
        /// </summary>
        public static void SwitchGeneralUSID(ref string userId, ref string supportId)
        {
            // Both values are replaced together even when only one is wrong; for example, an
            // 8-character user ID with a 4-character support ID gets the general pair for both.
            if (userId == null || supportId == null || userId.Length != 8 || supportId.Length != 5)
            {
                userId = USERID_ROOT;
                supportId = SUPPORTID_ROOT;
            }
        }
    }
}
