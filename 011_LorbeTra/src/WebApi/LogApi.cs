/*
 * Posts a download log entry as JSON to the Log endpoint under a domain URL given as plain text,
 * and reports no outcome to the caller.
 */
namespace LorbeTra.WebApi
{
    public static class LogApi
    {
        public static void WriteDownLoadedLog(
            string domainUrl,
            string userId,
            string supportId,
            string content,
            int timeout,
            bool silent = false)
        {
            var uri = string.Format(@"{0}/api/Log", domainUrl);
            var auth = $@"Basic {HttpUtils.GetAuth(userId, supportId)}";
            // The response is closed without being read.
            var res = HttpUtils.Request(uri, @"POST", auth, @"application/json", content, timeout, silent);
            if(res != null)
            {
                res.Close();
            }
        }
    }
}
