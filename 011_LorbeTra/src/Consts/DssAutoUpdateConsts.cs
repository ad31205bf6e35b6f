/*
 * Holds a shared date-time format string, year first with 24-hour time.
 */
namespace LorbeTra.Consts
{
    public static class DssAutoUpdateConsts
    {
        public static readonly string DATE_TIME_FORMAT_STRING = "yyyy/MM/dd HH:mm:ss";
    }
}
