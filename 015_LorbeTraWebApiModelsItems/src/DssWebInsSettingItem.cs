/*
 * Holds one installer setting record as public settable properties; strings default to null, both
 * Guid properties to the Guid default, and Release to zero.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class DssWebInsSettingItem
    {
        public string SoftCode { get; set; }
        public string FileName { get; set; }
        public Guid InstallerGuid { get; set; }
        public string Version { get; set; }
        public string FileHash { get; set; }
        public string BlobContainsPath { get; set; }
        public int Release { get; set; }
        public string Url { get; set; }
        public Guid LogGuid { get; set; }
    }
}
