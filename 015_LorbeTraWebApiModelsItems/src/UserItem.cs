/*
 * Describes a user with validity and reminder flags that default to false, string details, and a
 * nullable expiration date.
 */
using System;

namespace LorbeTra.WebApi.Models.Items
{
    public class UserItem
    {
        public bool IsValid { get; set; }
        /// <summary>
        /// Null here means no expiration date is held.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string SaleCode { get; set; }
        public string TransferType { get; set; }
        public bool IsRemindUser { get; set; }
        public string ProductCodes { get; set; }
    }
}
