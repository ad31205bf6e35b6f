/*
 * Records one update-info entry on the server by posting its version, file name, storage path,
 * hash, release and software code as JSON, and returns the server's boolean answer.
 */
using LorbeTra.Models.Interfase;
using LorbeTra.WebApi.Models.Items;
using Newtonsoft.Json;

namespace LorbeTra.WebApi
{
    public class UpdateInfoApi
    {
        public static bool WriteUpdateInfo(
            ILorbeTraDomains domain,
            string version,
            string fileName,
            string blobPath,
            string hash,
            int release,
            string softcode,
            int timeout,
            bool silent = false)
        {
            var writeUpdateInfoItem = new UpdateInfoItem()
            {
                Version = version,
                FileName = fileName,
                BlobContainsPath = blobPath,
                FileHash = hash,
                Release = release,
                SoftCode = softcode,
            };

            // The request is sent without credentials. A failed request returns false, and so does
            // a body that does not parse as a JSON boolean.
            var res = HttpUtils.Request(
                string.Format(@"{0}/api/WriteUpdateInfo", domain.Domain), @"POST",
                null, @"application/json",
                JsonConvert.SerializeObject(writeUpdateInfoItem),
                timeout,
                silent);


            if (res == null)
            {
                return false;
            }

            return res.GetContent<bool>();
        }
    }
}
