/*
 * Carries the fields of one downloaded-log record as plain settable strings with no validation, so
 * any property left unset stays null.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class DownloadedLogParams
    {
        public string UserId { get; set; }
        public string SupportId { get; set; }
        public string UpdateResults { get; set; }
        public string SoftCode { get; set; }
        public string Version { get; set; }
        public string FileName { get; set; }
        public string DownloadTime { get; set; }
        public string ExceptionMsg { get; set; }
    }
}
