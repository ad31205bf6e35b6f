/*
 * Holds the same four fields as GetLatestVerDsswebinsItem: version, file name, release and soft
 * code.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class GetLatestVerUpdateInfoItem
    {
        public string Version { get; set; }
        public string FileName { get; set; }
        public int Release { get; set; }
        public string SoftCode { get; set; }
    }
}
