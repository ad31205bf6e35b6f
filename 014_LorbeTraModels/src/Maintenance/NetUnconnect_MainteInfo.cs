/*
 * Holds a boolean Result plus Summary and Reason text, as plain settable properties with no logic
 * or validation.
 */
namespace LorbeTra.Models.Maintenance
{
    public class NetUnconnect_MainteInfo
    {
        public bool Result
        {
            get;
            set;
        }

        public string Summary
        {
            get;
            set;
        }

        public string Reason
        {
            get;
            set;
        }
    }
}
