/*
 * Carries a single error message string, with no other state or behavior.
 */
namespace LorbeTra.Models.Maintenance
{
    public class ErrorContent
    {
        public string Message
        {
            get;
            set;
        }
    }
}
