/*
 * Asks the server for the latest update-info entries of one release and returns them as a list. It
 * returns null when the request fails or the body does not parse as a JSON list.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Models.Items;
using System.Collections.Generic;

namespace LorbeTra.WebApi
{
    public class GetLatestVerUpdateInfoListApi
    {
        public static List<GetLatestVerUpdateInfoItem> GetLatestVerUpdateInfoList(
            ILorbeTraDomains domain,
            string userId,
            string supportId,
            int release,
            int timeout,
            bool silent = false)
        {
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // No maintenance check is made first; release is formatted as a plain integer, so
            // release 2 gives "?release=2".
            var res = HttpUtils.Request(
                string.Format(@"{0}/api/GetLatestVerUpdateInfoList?release={1}", domain.Domain, release),
                @"GET", auth, @"application/json", null,
                timeout,
                silent);

            if (res == null)
            {
                return null;
            }
            return res.GetContent <List<GetLatestVerUpdateInfoItem>>();
        }
    }
}
