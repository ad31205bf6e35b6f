/*
 * Serializes the outcome of one download into the JSON body for the download log API, using
 * Newtonsoft.Json with DownloadedLogParams.
 */
using System;
using LorbeTra.Utils.Enum;
using LorbeTra.WebApi.Models.Items;
using Newtonsoft.Json;

namespace LorbeTra.Utils
{
    /// <summary>
    /// ダウンロードログ
    /// </summary>
    public static class LogUtils
    {
        /// <summary>
        /// ダウンロードログ API（/api/Log）へ送る JSON を作る
        /// </summary>
        public static string GetDownLoadedLogApiParams(string userId, string supportId, UtilesEnums.UpdateResults result, string fileName, string softCode, string version, DateTime startTime, DateTime endTime, string message)
        {
            // UpdateResults is sent as the enum's number in text, so InvalidHash becomes "3".
            // DownloadTime is one string holding the start and end times joined by a hyphen.
            return JsonConvert.SerializeObject(new DownloadedLogParams()
            {
                UserId = userId,
                SupportId = supportId,
                UpdateResults = ((int)result).ToString(),
                SoftCode = softCode,
                Version = version,
                FileName = fileName,
                DownloadTime = string.Format("{0:yyyy/MM/dd HH:mm:ss}-{1:yyyy/MM/dd HH:mm:ss}", startTime, endTime),
                ExceptionMsg = message,
            });
        }
    }
}
