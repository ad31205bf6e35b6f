/*
 * Groups BranchId, HaspId, AccKeyChkCode, Seeds and Products as plain strings that stay null until
 * set.
 */
namespace LorbeTra.WebApi.Models.Items
{
    public class KeydlParams
    {
        public string BranchId { get; set; }
        public string HaspId { get; set; }
        public string AccKeyChkCode { get; set; }
        public string Seeds { get; set; }
        public string Products { get; set; }
    }
}
