/*
 * Looks up installer metadata and an installer download URI on the server. When isUpdateInfo is
 * false, both methods first query the maintenance endpoint and return null if it is unreachable or
 * reports maintenance; update-info lookups skip that check. InstallerDownload uses
 * GetInstallerInfoUri to get the address it downloads from.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Models.Items;

namespace LorbeTra.WebApi
{
    public class InstallerApi
    {
        /// <summary>
        /// Here timeout comes before isUpdateInfo, while GetInstallerInfoUri takes them in the
        /// opposite order, so positional calls have to match each method.
        /// </summary>
        public static InstallerItem GetInstallerInfo(
            ILorbeTraDomains domain,
            string filename,
            string release,
            string userId,
            string supportId,
            int timeout,
            bool isUpdateInfo,
            bool silent = false)
        {

            // Basic認証はサポートID
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // インストーラの場合はメンテナンスチェック処理
            if (isUpdateInfo == false)
            {
                var unconect_Info = HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, auth, timeout, silent);
                if (unconect_Info == null || unconect_Info.Result)
                {
                    return null;
                }
            }

            var res = HttpUtils.Request(
                string.Format(@"{0}/api/InstallerInfo?filename={1}&release={2}", domain.Domain, filename, release),
                 @"GET",
                 auth, null, null,
                 timeout,
                 silent);

            if (res == null)
            {
                return null;
            }

            // A body that does not parse as an InstallerItem yields null.
            InstallerItem rt = res.GetContent<InstallerItem>();
            res.Close();
            return rt;
        }

        public static string GetInstallerInfoUri(
            ILorbeTraDomains domain, 
            string path,
            string filename,
            string userId,
            string supportId,
            bool isUpdateInfo,
            int timeout,
            bool silent = false)
        {
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // インストーラの場合はメンテナンスチェック処理
            if (isUpdateInfo == false)
            {
                var unconect_Info = HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, auth, timeout, silent);
                if (unconect_Info == null || unconect_Info.Result)
                {
                    return null;
                }
            }

            var res = HttpUtils.Request(
                string.Format(@"{0}/api/InstallerInfoUri?path={1}&filename={2}&updinfo={3}", domain.Domain, path, filename, isUpdateInfo),
                 @"GET",
                 auth, null, null,
                 timeout,
                 silent);

            if (res == null)
            {
                return null;
            }

            // Returns null when the body is not a JSON string.
            var rt = res.GetContent<string>();
            res.Close();
            return rt;
        }
    }
}
