/*
 * Holds the same six fields as DsswebinsItem: version, file name, blob path, hash, integer release
 * and soft code.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class UpdateInfoItem
    {
        public string Version { get; set; }
        public string FileName { get; set; }
        public string BlobContainsPath { get; set; }
        public string FileHash { get; set; }
        public int Release { get; set; }
        public string SoftCode { get; set; }
    }
}
