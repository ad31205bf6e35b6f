/*
 * Turns an optional membership limit date into the whole days remaining from today, and formats
 * that count either as a comma-separated pair or as a small UserInfo XML fragment. Both formatters
 * call GetLimitDays, so they always agree on the day count.
 */
using System;
using System.Xml.Linq;

namespace LorbeTra.Utils
{
    /// <summary>
    /// 会員情報（有効期限）の文字列化
    /// </summary>
    public static class UserInfoUtils
    {
        /// <summary>
        /// 有効期限までの残り日数。期限日当日は 0、期限切れは負。期限が無いときは null
        /// </summary>
        internal static int? GetLimitDays(DateTime? limitDate)
        {
            // Both dates are cut to midnight, so the time of day is ignored; a limit three days
            // ahead gives 3 at any hour today.
            return limitDate.HasValue ? (int?)(limitDate.Value.Date - DateTime.Today).Days : null;
        }

        /// <summary>
        /// 残り日数の文字列「残り日数,リマインド対象(1/0)」。期限が無いときは空文字
        /// </summary>
        public static string GetLimitDateResultString(DateTime? limitDate, bool isRemindUser)
        {
            var days = GetLimitDays(limitDate);
            // Five days left for a user to be reminded gives "5,1"; two days overdue for a user
            // not reminded gives "-2,0".
            return days.HasValue ? string.Format("{0},{1}", days.Value, isRemindUser ? 1 : 0) : string.Empty;
        }

        /// <summary>
        /// 会員情報XML（住所 ＋ 有効期限 ＋ 残り日数）
        /// </summary>
        public static string GetUserInfoXml(DateTime? limitDate, string address, bool isRemindUser)
        {
            // A null day count gives an empty LimitDays element because XElement skips null
            // content; the bool becomes "true" or "false".
            return new XElement("UserInfo",
                new XElement("Address", address ?? string.Empty),
                new XElement("LimitDate", limitDate.HasValue ? limitDate.Value.ToString("yyyy/MM/dd") : string.Empty),
                new XElement("LimitDays", GetLimitDays(limitDate)),
                new XElement("IsRemindUser", isRemindUser)).ToString(SaveOptions.DisableFormatting);
        }
    }
}
