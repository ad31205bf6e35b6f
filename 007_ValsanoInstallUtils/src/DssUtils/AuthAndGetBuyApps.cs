/*
 * Validates a user and support ID pair against server commands and hands out a fixed root ID pair
 * that is computed once when the class is first used. Auth makes only the maintenance check.
 * ValidateAndSetUserSupportID runs three checks in order (validity, maintenance, then the ID pair)
 * and stores the pair in UserSetting only when every check passes. UseGene and GetGENE give out
 * the root pair. The static UseGENEValue, set through SetGeneUsage, decides whether UseGene also
 * replaces IDs that have the expected lengths.
 */
using LorbeTra.Command;
using Valsano.Install.Utils.Common;
using Valsano.Install.Utils.Properties;
using Valsano.Install.Common.Utils;
using LorbeTra.Common.Library;

namespace Valsano.Install.Utils.DssUtils
{
    public static class AuthAndGetBuyApps
    {
        /// <summary>
        /// Each of these fields is computed through TextUtility when the type is initialised, so a
        /// failure in any of them surfaces as a TypeInitializationException on first use of the
        /// class.
        /// </summary>
        private static readonly string ArietiGENE = TextUtility.ToStr("bca0b35aaf1669813bc21e60d0aac49d524d45100a727879d0e58242c33e7c24696274d6ffbf45c630270c7378");
        private static readonly string EtolPhiGENE = TextUtility.ToStr("a18b6919ff0193c6bbb1d20db7a57c0430943b8fef2f2047af5b2737d70964aacb467fd6de2a5d08ff4");
        private static readonly string PddolsGENE = TextUtility.ToStr("13404703b53720d4aad631654dda33485e1d3e54046e5e153418255455010843115355");
        private static readonly string ElioPhiGENE = TextUtility.ToStr("3c289bc19bf24340de10901df5f27280f67ca747f1c78af774a60dd1dca7fc");
        private static readonly string TurdusPhiGENE = TextUtility.ToStr("18a502074be8b0d4d70b3e02a2e8e32875d7ebd9c32c6cd4ecf3cc3e6a94d1d5c42c46d4e6dfd1");
        private static readonly string LathyrusArietisPhiGENE = TextUtility.ToStr("6541825c90bc854a900dfdf1a49d6a4981783dcc70cd0d5184bef6c");
        private static readonly string DGSGENE_UID = TextUtility.ToStr("fa0f4ecb1049fb4b0d07c18c19811d467df21155e6d89c1a58ba4349c3e9");
        private static readonly string DGSGENE_SID = TextUtility.ToStr("f01afbe4887519b1d9a6654b00113b8b1afecdd2669cf9e43aa2042a35e4");
        private static readonly string KPIGENE_UID = TextUtility.ToStr("aaac469ce6a63d7ba00ea2177cdf91f8b8c50f10f340c683393c05f");
        private static readonly string KPIGENE_SID = TextUtility.ToStr("fe02f5384a0aa2ac05dc7f082071728d3d596e1280adac28cbe439d0392b");
        private static readonly string INS_UID = TextUtility.ToStr("9e23c84f610936eccc73717e259318b23e67ae31414d97050e2706");
        private static readonly string DefaultGENE_UID = TextUtility.ToStr("19be98cedf86317acb7d6afa81eaf340740ed4f4e6a2d6");
        private static readonly string INS_SID = TextUtility.ToStr("b3e0be23b4155d292ddf5f9170310cb93e27c252a0c0e34915070999");
        private static readonly string DefaultGENE_SID = TextUtility.ToStr("f5e236b66cbd03bf84c6278f2a5171f55e873ff1a1c60aae4f887deb76dc");
        private static readonly string USERID_ROOT = TextUtility.ToStr("262ac7e45c0c740f02b66def9980c0f94dcd5765e947a7e");
        private static readonly string SUPPORTID_ROOT = TextUtility.ToStr("24c4afd28cb473153ca6fa8c7f2824c8fc79871737fce74");
        private static readonly int USERSUPPORT_SWITCH = TextUtility.ToInt("bfc46b7d678b0e7dd7522ab1b49719b3fa2df2afc96f6d528368eee0");
        /// <summary>
        /// This process-wide setting starts as Any, so UseGene swaps IDs only when their lengths
        /// are wrong, until SetGeneUsage(UseGENE.Force) is called.
        /// </summary>
        private static UseGENE UseGENEValue = UseGENE.Any;

        /// <summary>
        /// Maintenance is returned whenever the maintenance check answers true, before any ID check
        /// runs, so it never overlaps with Fail.
        /// </summary>
        public enum AuthState
        {
            Fail,
            Success,
            Maintenance
        }

        public enum UseGENE
        {
            Any,
            Force
        }

        public static void SetGeneUsage(UseGENE value)
        {
            UseGENEValue = value;
        }

        /// <summary>
        /// Any result other than a positive maintenance answer yields Success. The ID pair is not
        /// checked or stored, and retCode and message are discarded.
        /// </summary>
        public static AuthState Auth(string url, string userId, string supportId)
        {
            string retCode;
            string message;
            if (new MaintenanceCommand().IsMaintenance(userId, supportId, HostSelector.IsDevMode(), out retCode, out message, true))
            {
                return AuthState.Maintenance;
            }

            return AuthState.Success;
        }

        /// <summary>
        /// Both IDs are replaced when either length is off or Force is set. For example, a
        /// 7-character user ID with a valid 5-character support ID still swaps both. A null userId
        /// throws here, because Length is read first.
        /// </summary>
        internal static void UseGene(ref string userId, ref string supportId)
        {
            if (userId.Length != 8 || supportId.Length != 5 || UseGENEValue == UseGENE.Force)
            {
                userId = USERID_ROOT;
                supportId = SUPPORTID_ROOT;
            }
        }

        /// <summary>
        /// Always returns the root pair, whatever UseGENEValue holds; DssWebInsDownloader uses it
        /// for its server downloads.
        /// </summary>
        public static void GetGENE(out string uId, out string sId)
        {
            uId = USERID_ROOT;
            sId = SUPPORTID_ROOT;
        }

        /// <summary>
        /// A failed validity check returns Fail without any message, maintenance returns before the
        /// IDs are examined, and UserSetting is written only on success, so a failed call leaves
        /// previously stored IDs untouched.
        /// </summary>
        public static AuthState ValidateAndSetUserSupportID(string Appname, string userID, string supportID, bool showMsg)
        {
            // 有効日付チェック
            string retCode;
            string message;
            if(! new ValidCommand().IsValid(true, out retCode, out message)) return AuthState.Fail;

            // メンテナンス
            if (new MaintenanceCommand().IsMaintenance(userID, supportID, HostSelector.IsDevMode(), out retCode, out message, true))
            {
                if (showMsg)
                {
                    // Appname is passed only with the maintenance warning, not with the ID failure
                    // warning below.
                    MsgBox.ShowWrn(Resources.MSG_SERVER_MAINTENANCE, Appname);
                }
                return AuthState.Maintenance;
            }

            // ユーザーID・サポートIDチェック
            if (new UserSupportInfoCommand().IsValid(
                 userID
                , supportID
                , true
                , HostSelector.IsDevMode()))
            {
                UserSetting.UserID = userID;
                UserSetting.SupportID = supportID;
                return AuthState.Success;
            }
            if (showMsg)
            {
                MsgBox.ShowWrn(Resources.MSG_NG_SUPPORTID_OR_EXPIRED);
            }
            return AuthState.Fail;
        }
    }
}
