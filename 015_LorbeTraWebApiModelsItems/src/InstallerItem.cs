/*
 * Holds an installer record with every property of DssWebInsSettingItem plus a string Id, all
 * public and settable without any checks.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class InstallerItem
    {
        public string Id { get; set; }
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
