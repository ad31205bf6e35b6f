/*
 * Reads the user's record from the UserInfo endpoint, optionally asking for support information.
 * It throws a plain Exception when the request fails and returns null when the body does not
 * parse.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Models.Items;
using System;

namespace LorbeTra.WebApi
{
    public static class UserInfoApi
    {
        public static UserItem GetUserInfo(
            ILorbeTraDomains domain,
            string userId,
            string supportId,
            bool isSupportInfo,
            int timeout,
            bool silent = false)
        {
            var uri = string.Empty;

            if (isSupportInfo)
            {
                // The flag is added only when it is true, which gives supportInfo=True; otherwise
                // the query is left out.
                uri = string.Format(@"{0}/api/UserInfo?supportInfo={1}", domain.Domain, isSupportInfo);
            }
            else
            {
                uri = string.Format(@"{0}/api/UserInfo", domain.Domain);
            }

            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";
            var res = HttpUtils.Request(uri, @"GET", auth, @"application/json", null, timeout, silent);
            if (res == null)
            {
                throw new Exception();
            }

            // A body that does not parse yields null rather than an exception.
            var userItem = res.GetContent<UserItem>();
            res.Close();
            return userItem;
        }
    }
}
