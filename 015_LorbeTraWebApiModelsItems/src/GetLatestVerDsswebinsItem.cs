/*
 * Carries version, file name, release number and soft code, a subset of the fields in
 * DsswebinsItem.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class GetLatestVerDsswebinsItem
    {
        public string Version { get; set; }
        public string FileName { get; set; }
        public int Release { get; set; }
        public string SoftCode { get; set; }
    }
}
