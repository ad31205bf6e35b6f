/*
 * Holds a version record with file name, blob path, hash, integer release and soft code, all
 * settable without checks.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class DsswebinsItem
    {
        public string Version { get; set; }
        public string FileName { get; set; }
        public string BlobContainsPath { get; set; }
        public string FileHash { get; set; }
        public int Release { get; set; }
        public string SoftCode { get; set; }
    }
}
