/*
 * Fetches web installer settings and a settings file URI from the Domain server. Each runs only
 * after the maintenance endpoint answers and reports no maintenance. Both send Basic credentials
 * built from the user and support ids, return null if any step fails, and close the response after
 * reading its JSON body.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Models.Items;

namespace LorbeTra.WebApi
{
    public class DssWebInsSettingApi
    {
        public static DssWebInsSettingItem GetDssWebInsSetting(
            ILorbeTraDomains domain,
            string filename,
            string release,
            string userId,
            string supportId,
            int timeout,
            bool silent = false)
        {
            // The same credential is sent to both the maintenance check and the main request.
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // メンテナンスチェック処理
            var unconect_Info = HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, auth, timeout, silent);
            // Null means the maintenance endpoint could not be reached or parsed, and a true
            // Result means maintenance; either case stops before the main request.
            if (unconect_Info == null || unconect_Info.Result)
            {
                return null;
            }

            // filename and release are inserted as given, so they must already be safe inside a
            // query string; an "&" in them would start a new parameter.
            var res = HttpUtils.Request(
                string.Format(@"{0}/api/DssWebInsSetting?filename={1}&release={2}", domain.Domain, filename, release),
                 @"GET",
                 auth, null, null,
                 timeout,
                 silent);

            if (res == null)
            {
                return null;
            }

            DssWebInsSettingItem rt = res.GetContent<DssWebInsSettingItem>();
            res.Close();
            return rt;
        }

        public static string GetDssWebInsSettingUri(
            ILorbeTraDomains domain, 
            string path, 
            string filename, 
            string userId,
            string supportId,
            int timeout,
            bool silent = false)
        {
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // メンテナンスチェック処理
            var unconect_Info = HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, auth, timeout, silent);
            if (unconect_Info == null || unconect_Info.Result)
            {
                return null;
            }

            // path and filename are inserted into the query without encoding, just as in
            // GetDssWebInsSetting.
            var res = HttpUtils.Request(
                string.Format(@"{0}/api/DssWebInsSettingUri?path={1}&filename={2}", domain.Domain, path, filename),
                 @"GET",
                 auth, null, null,
                 timeout,
                 silent);

            if (res == null)
            {
                return null;
            }

            // The body is read as a JSON string, so a body that does not parse yields null.
            string rt = res.GetContent<string>();
            res.Close();
            return rt;
        }
    }
}
