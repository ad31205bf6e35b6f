/*
 * Posts a caller-built JSON body to the Keydl endpoint and returns the server's XML text. During
 * maintenance it does not call the server and returns a locally built maintenance XML passed
 * through GetEncText instead. It throws a plain Exception when the maintenance check or the
 * request fails, so callers have to catch it rather than test for null.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Utils;
using System;
using Valsano.Install.Common.Utils;

namespace LorbeTra.WebApi
{
    public class KeydlApi
    {
        public static string GetCustomerInfo(
            ILorbeTraDomains domain,
            string userId,
            string supportId,
            string content,
            int timeout,
            bool silent = false)
        {
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";

            // メンテナンスチェック
            var unconect_Info = LorbeTra.HttpUtils.GetNetworkStateInfo(domain.Domain_Maintenance, auth, timeout, silent);
            if (unconect_Info == null)
            {
                throw new Exception();
            }

            // メンテナンス中は特別版
            if (unconect_Info.Result)
            {
                // The maintenance result is returned without contacting the Keydl endpoint.
                return TextUtility.GetEncText(KeydlUtils.GetCustomerInfoMaintenanceXml());
            }

            var res = HttpUtils.Request(
                string.Format(@"{0}/api/Keydl", domain.Domain),
                @"POST",
                auth, @"application/json",
                content,
                timeout,
                silent);

            if (res == null)
            {
                throw new Exception();
            }

            // The XML arrives as a JSON string; a body that is not one yields null, which is
            // returned as it is.
            var xml = res.GetContent<string>();
            res.Close();

            return xml;
        }
    }
}
