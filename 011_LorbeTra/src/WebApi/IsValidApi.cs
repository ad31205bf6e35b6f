/*
 * Checks whether the servers can be used. IsValid needs a reachable maintenance endpoint with no
 * maintenance, then asks the API to validate the user's credentials. IsAzureValid only needs both
 * endpoints to answer; it sends no credentials and ignores the maintenance flag.
 */
using LorbeTra.Models.Interfase;
using Valsano.Install.Common.Utils;

namespace LorbeTra.WebApi
{
    public class IsValidApi
    {
        public static bool IsValid(
            ILorbeTraDomains domain,
            string userId,
            string supportId,
            int timeout,
            bool silent = false)
        {
            // The maintenance check is sent without credentials here, unlike the other API
            // helpers.
            var maintenanceInfo = HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, null, timeout, silent);
            if (maintenanceInfo == null || maintenanceInfo.Result)
            {
                return false;
            }

            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";
            var res = HttpUtils.Request(
                string.Format(@"{0}/api/isvalid?isConnectable={1}", domain.Domain, false),
                @"GET",
                auth, @"application/json", null,
                timeout,
                silent);

            // The body is read as a JSON string and parsed with bool.Parse, which ignores case and
            // surrounding whitespace.
            var result = res == null ? false : bool.Parse(res.GetContent<string>());
            if (res != null)
            {
                res.Close();
            }
            return result;
        }

        public static bool IsAzureValid(
            ILorbeTraDomains domain,
            int timeout,
            bool silent = false)
        {
            // Only a parsed maintenance response is required; its Result flag is not checked.
            var maintenanceInfo = HttpUtils.GetMaintenanceInfo(domain.Domain_Maintenance, null, timeout, silent);
            if (maintenanceInfo == null)
            {
                return false;
            }

            var res = HttpUtils.Request(
                string.Format(@"{0}/api/isvalid", domain.Domain),
                @"GET",
                null, @"application/json", null,
                timeout,
                silent);

            // Any successful response counts as valid, and the body is not read.
            var result = res == null ? false : true;
            if(res != null)
            {
                res.Close();
            }

            return result;
        }
    }
}
