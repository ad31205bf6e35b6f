/*
 * Maps Gregorian dates to Japanese era names and years through a ja-JP culture whose calendar is
 * JapaneseCalendar, backed by a table of era start and end dates. The single shared instance
 * builds that table once, from the Windows registry list of Japanese eras, or from four built-in
 * eras when reading fails. GetNameList and GetStartEnd search the table. GetWarekiYear and
 * ConvertName ask the culture, and GetWarekiYear falls back to the table when the culture returns
 * the placeholder name. 和暦年 carries the era name and year that GetWarekiYear returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Utils
{
    public class 和暦年
    {
        public 和暦年(string gengou, int year)
        {
            this.元号 = gengou;
            this.Year = year;
        }
        public string 元号 { get; private set; }
        public int Year { get; private set; }
    }

    public class KsWarekiManager
    {
        /// <summary>
        /// Compared against the era names the culture returns; a match is treated as a name that
        /// cannot be used, and the code then steps to another era.
        /// </summary>
        private const string dummyStrings = "？？";

        /// <summary>
        /// Created on the first access of Instance and reused afterwards.
        /// </summary>
        private static KsWarekiManager instance = null;
        public static KsWarekiManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KsWarekiManager();
                }
                return instance;
            }
        }

        private System.Globalization.CultureInfo cultureInfo;
        /// <summary>
        /// Era entries keyed by start date, so enumerating Values runs from the oldest era to the
        /// newest.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<System.DateTime, EraEntry> warekiData;

        /// <summary>
        /// Cached in a static field after the first read of LimitMaxDate.
        /// </summary>
        private static DateTime? limitMaxDate = null;
        /// <summary>
        /// Stays December 31 of year 9999 unless the newest era overlapping today can be found by
        /// name in the table. In that case it becomes December 31 of that era's start year plus 98,
        /// so an era starting in year N gives a limit at the end of year N + 98.
        /// </summary>
        public DateTime LimitMaxDate
        {
            get
            {
                if (!limitMaxDate.HasValue)
                {
                    limitMaxDate = new DateTime(9999, 12, 31);
                    var nameList = GetNameList(DateTime.Today, (DateTime)limitMaxDate);
                    if (nameList.Count > 0)
                    {
                        string name = nameList[nameList.Count - 1];
                        DateTime minDate, maxDate;
                        if (GetStartEnd(name, out minDate, out maxDate))
                        {
                            limitMaxDate = new DateTime(minDate.Year + 98, 12, 31);
                        }
                    }
                }
                return (DateTime)limitMaxDate;
            }
        }

        private KsWarekiManager()
        {
            cultureInfo = new System.Globalization.CultureInfo("ja-JP", true);
            // Needed so that GetEra, GetEraName and GetYear work in Japanese eras rather than
            // Gregorian years.
            cultureInfo.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();

            init();
        }


        /// <summary>
        /// Any exception, such as a missing registry key or a duplicate start date, replaces the
        /// whole table with the built-in eras.
        /// </summary>
        private void init()
        {
            Microsoft.Win32.RegistryKey ekey = null;
            try
            {
                System.DateTime? tempDate = null;
                warekiData = new System.Collections.Generic.SortedDictionary<System.DateTime, EraEntry>();

                var key = @"System\CurrentControlSet\Control\Nls\Calendars\Japanese\Eras";
                using (ekey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    foreach (string skey in ekey.GetValueNames())
                    {
                        System.DateTime sdate, edate;
                        // Value names that do not parse as dates are skipped.
                        if (System.DateTime.TryParse(skey, out sdate))
                        {
                            if (sdate < cultureInfo.DateTimeFormat.Calendar.MinSupportedDateTime)
                            {
                                sdate = cultureInfo.DateTimeFormat.Calendar.MinSupportedDateTime;
                            }
                            edate = cultureInfo.DateTimeFormat.Calendar.MaxSupportedDateTime;

                            // Each era closes the one read just before it at the day before its
                            // own start, so the registry names must come in ascending date order;
                            // the newest era keeps the calendar's maximum date.
                            if (tempDate != null)
                            {
                                warekiData[(DateTime)tempDate].MaxDate = sdate.AddDays(-1);
                            }
                            tempDate = new DateTime(sdate.Year, sdate.Month, sdate.Day);

                            // A missing or empty registry value becomes an empty string, which no
                            // non-empty search in GetStartEnd or GetWarekiYear can match.
                            var value = ekey.GetValue(skey) as string;
                            if (string.IsNullOrEmpty(value))
                            {
                                value = string.Empty;
                            }
                            warekiData.Add(sdate,
                                new EraEntry() { MinDate = sdate, MaxDate = edate, Value = value});
                        }
                    }
                }
            }
            catch (Exception)
            {
                warekiData.Clear();
                // The built-in table has four eras, the last one open up to the calendar's maximum
                // date; each Value holds underscore-separated forms of the era's name.
                warekiData.Add(new DateTime(1868, 9, 8), new EraEntry()
                    { MinDate = new DateTime(1868, 9, 8), MaxDate = new DateTime(1912, 7, 29), Value = "明治_明_Meiji_M" });
                warekiData.Add(new DateTime(1912, 7, 30), new EraEntry()
                    { MinDate = new DateTime(1912, 7, 30), MaxDate = new DateTime(1926, 12, 24), Value = "大正_大_Taisho_T" });
                warekiData.Add(new DateTime(1926, 12, 25), new EraEntry()
                    { MinDate = new DateTime(1926, 12, 25), MaxDate = new DateTime(1989, 1, 7), Value = "昭和_昭_Showa_S" });
                warekiData.Add(new DateTime(1989, 1, 8), new EraEntry()
                    { MinDate = new DateTime(1989, 1, 8), MaxDate = cultureInfo.DateTimeFormat.Calendar.MaxSupportedDateTime, Value = "平成_平_Heisei_H" });
            }
        }

        /// <param name="minDate">元号範囲(開始)</param>
        /// <param name="maxDate">元号範囲(終了)</param>
        /// <param name="isShortName">元号を略称で取得する</param>
        /// <returns></returns>
        public List<string> GetNameList(DateTime minDate, DateTime maxDate, bool isShortName = false)
        {
            // Returns one name per era whose range overlaps minDate to maxDate, bounds inclusive,
            // oldest first and without duplicates. The era number comes from each era's start
            // date. With isShortName, the letter from convertShortName is returned instead, or an
            // empty string when no letter maps to that era.
            List<string> list = new List<string>();
            foreach (EraEntry data in warekiData.Values)
            {
                if (data.MinDate <= maxDate
                    && minDate <= data.MaxDate)
                {
                    int no = cultureInfo.DateTimeFormat.Calendar.GetEra(data.MinDate);
                    string name = cultureInfo.DateTimeFormat.GetEraName(no);
                    while (name == dummyStrings)
                    {
                        no--;//昭和→大正 以前の元号の略称が取得できないため値を調整
                        name = cultureInfo.DateTimeFormat.GetEraName(no);
                    }
                    if (isShortName)
                    {
                        name = this.convertShortName(no);
                    }
                    if (!list.Contains(name))
                    {
                        list.Add(name);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Tries the letters A to Z in order and returns the first one the culture maps to the era
        /// number, or an empty string when none does.
        /// </summary>
        private string convertShortName(int targetEra)
        {
            for (char alpha = 'A'; alpha <= 'Z'; alpha++)
            {
                if (cultureInfo.DateTimeFormat.GetEra(alpha.ToString()) == targetEra)
                {
                    return alpha.ToString();
                }
            }
            return string.Empty;
        }

        public 和暦年 GetWarekiYear(DateTime dateTime)
        {
            // Dates before the calendar's earliest supported date are treated as that date.
            if (dateTime < cultureInfo.DateTimeFormat.Calendar.MinSupportedDateTime)
            {
                dateTime = cultureInfo.DateTimeFormat.Calendar.MinSupportedDateTime;
            }
            int no = cultureInfo.DateTimeFormat.Calendar.GetEra(dateTime);
            string name = cultureInfo.DateTimeFormat.GetEraName(no);
            int year = cultureInfo.DateTimeFormat.Calendar.GetYear(dateTime);

            // For a placeholder name, the first table entry whose Value contains it marks an era.
            // The day before that entry's start lies in the previous era, whose name is used and
            // whose year count is carried on in Gregorian years. For example, if that day is year
            // 5 of its era and dateTime falls two Gregorian years later, the result is year 7. If
            // no entry matches, the placeholder name is returned.
            if (name == dummyStrings)
            {
                DateTime? tdate = null;
                foreach (EraEntry data in warekiData.Values)
                {
                    if (data.Value.IndexOf(dummyStrings) != -1)
                    {
                        tdate = data.MinDate.AddDays(-1);
                        break;
                    }
                }
                if (tdate.HasValue)
                {
                    no = cultureInfo.DateTimeFormat.Calendar.GetEra((DateTime)tdate);
                    name = cultureInfo.DateTimeFormat.GetEraName(no);
                    year = cultureInfo.DateTimeFormat.Calendar.GetYear((DateTime)tdate);
                    year = year + (dateTime.Year - ((DateTime)tdate).Year);
                }
            }

            return new 和暦年(name, year);
        }

        /// <summary> 指定した元号名から変換された元号の取得(略称可)
        /// </summary>
        /// <param name="targetName"></param>
        /// <param name="isShort"></param>
        /// <returns>和暦の値は取得できない場合は""</returns>
        public string ConvertName(string targetName, bool isShort = false)
        {
            // Accepts any form the culture's GetEra recognises; an unknown name gives a negative
            // number and so an empty result.
            int no = cultureInfo.DateTimeFormat.GetEra(targetName);
            if (no < 0)
            {
                return string.Empty;
            }
            else
            {
                if (isShort)
                {
                    return convertShortName(no);
                }
                else
                {
                    return cultureInfo.DateTimeFormat.GetEraName(no);
                }
            }
        }

        /// <summary> 元号、和暦の指定による開始、終了を取得する
        /// </summary>
        /// <param name="targetName">元号or和暦</param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public bool GetStartEnd(string targetName, out DateTime startDate, out DateTime endDate)
        {
            // Both outputs keep these extremes whenever false is returned.
            startDate = DateTime.MinValue;
            endDate = DateTime.MaxValue;

            if (string.IsNullOrEmpty(targetName))
            {
                return false;
            }

            // Matches by substring of the stored Value, so exactly one era must contain
            // targetName; a name found in none or in several gives false.
            var items = warekiData.Values.Where(q => 0 <= q.Value.IndexOf(targetName)).ToArray();
            if (items.Length != 1)
            {
                return false;
            }
            startDate = new DateTime(items[0].MinDate.Ticks);
            endDate = new DateTime(items[0].MaxDate.Ticks);

            return true;
        }

        /// <summary>
        /// One era: inclusive start and end dates, plus the raw text read for it.
        /// </summary>
        private class EraEntry
        {
            public DateTime MinDate { get; set; }
            public DateTime MaxDate { get; set; }
            public string Value { get; set; }
        }
    }
}
