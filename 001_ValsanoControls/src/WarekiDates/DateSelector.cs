/*
 * Holds a year, month and day and keeps changes within a minimum and maximum date. The bounds
 * default to 1989-01-01 and 2087-12-31 and can be replaced through MinDate and MaxDate. The
 * checkValid methods return -1 below the range, 0 inside it and 1 above it; the setters reject a
 * field that fails its check and clamp dependent fields. Year and Month pull the day, and the
 * month, back into range. Each accepted change raises OnChangedDate. 和Year converts through a
 * native calendar call that maps a year of the 平成 era to a Western year.
 */
using System;
using System.Windows.Forms;
using Valsano.Data;
using Valsano.DekiSpart.x86;


namespace WarekiDates
{
    internal class DateSelector
    {
        private KsDateData ksDateDataMax;
        private KsDateData ksDateDataMin;
        /// <summary>
        /// These defaults remain when the constructor's year, month or day is rejected by the range
        /// checks.
        /// </summary>
        private int fYear = 2008;
        private int fMonth = 1;
        private int fDay = 1;
        /// <summary>
        /// コンストラクタです(1)。
        /// </summary>
        internal DateSelector(KsDateData ksDateData)
        {
            ksDateDataMax = new KsDateData(2087, 12, 31);
            ksDateDataMin = new KsDateData(1989, 1, 1);
            // The fields are set in the order year, month, day, so that each check sees the fields
            // already applied. For example, 2012-02-29 passes because the month is already 2 when
            // day 29 is checked.
            this.Year = ksDateData.Year;
            this.Month = ksDateData.Month;
            this.Day = ksDateData.Day;
        }

        internal event DateChangedHandler2 OnChangedDate;

        /// <summary>
        /// OnChangedDate carries no arguments; listeners read the new date back through the
        /// properties.
        /// </summary>
        private void runCallback()
        {
            if (this.OnChangedDate != null)
            {
                OnChangedDate();
            }
        }


        /// <summary>
        /// 年を和暦で取得または設定します。
        /// </summary>
        internal int 和Year
        {
            get
            {
                // The Western year of era year 1 is subtracted. For example, if that year is 1989,
                // a year of 2008 reads as 20.
                return fYear - this.getSeirekiYear(1) + 1;
            }
            set
            {
                this.Year = this.getSeirekiYear(value);
            }
        }
        /// <summary>
        /// 年を取得または設定します。
        /// </summary>
        internal int Year
        {
            get
            {
                return fYear;
            }
            set
            {
                if (fYear != value && this.checkValidYear(value) == 0)
                {
                    fYear = value;
                    // The day is clamped to the length of the new year's month. For example,
                    // 2012-02-29 changed to 2013 becomes 2013-02-28.
                    int vDays = System.DateTime.DaysInMonth(fYear, fMonth);
                    if (fDay > vDays)
                    {
                        fDay = vDays;
                    }

                    KsDateData newValue = Value;
                    // After a year change, a date past a bound takes that bound's month and day.
                    // For example, with a maximum of 2020-06-30, 2019-08-15 moved to 2020 becomes
                    // 2020-06-30.
                    if (newValue > ksDateDataMax)
                    {
                        fMonth = ksDateDataMax.Month;
                        fDay = ksDateDataMax.Day;
                    }
                    else if (newValue < ksDateDataMin)
                    {
                        fMonth = ksDateDataMin.Month;
                        fDay = ksDateDataMin.Day;
                    }
                    this.runCallback();
                }
            }
        }

        /// <summary>
        /// 月を取得または設定します。
        /// </summary>
        internal int Month
        {
            get
            {
                return fMonth;
            }
            set
            {
                if (fMonth != value && this.checkValidMonth(value) == 0)
                {
                    fMonth = value;
                    // The existing day is checked against the new month. Above the range it is
                    // clamped to the month's length and to the maximum's day; below the range it
                    // becomes the minimum's day. For example, 2012-01-31 changed to month 2
                    // becomes 2012-02-29.
                    int dayStatus = this.checkValidDay(fDay);
                    if (dayStatus > 0)
                    {
                        int vDays = System.DateTime.DaysInMonth(fYear, fMonth);
                        if (fDay > vDays)
                        {
                            fDay = vDays;
                        }
                        if (fYear == ksDateDataMax.Year && fMonth == ksDateDataMax.Month && fDay > ksDateDataMax.Day)
                        {
                            fDay = ksDateDataMax.Day;
                        }
                    }
                    else if (dayStatus < 0)
                    {
                        fDay = ksDateDataMin.Day;
                    }
                    this.runCallback();
                }
            }
        }

        /// <summary>
        /// 日を取得または設定します。
        /// </summary>
        internal int Day
        {
            get
            {
                return fDay;
            }
            set
            {
                if (fDay != value && this.checkValidDay(value) == 0)
                {
                    fDay = value;
                    this.runCallback();
                }
            }
        }

        /// <summary>
        /// KsDateData型のオブジェクトとして、年、月、日を同時に取得または設定します。
        /// </summary>
        internal KsDateData Value
        {
            get
            {
                return new KsDateData(fYear, fMonth, fDay);
            }
            set
            {
                // Whole-date assignment is accepted only within the bounds and does no clamping.
                // Out-of-range or unchanged values are ignored without a callback.
                if (this.Value != value
                    && ksDateDataMax >= value
                    && ksDateDataMin <= value)
                {
                    fYear = value.Year;
                    fMonth = value.Month;
                    fDay = value.Day;
                    this.runCallback();
                }
            }
        }

        /// <summary>
        /// 指定可能な時間の最大値を取得または設定します。
        /// </summary>
        internal KsDateData MaxDate
        {
            get
            {
                return ksDateDataMax;
            }
            set
            {
                ksDateDataMax = value;
                bool isChanged = false;
                // After the bound is replaced, the first field that fails its check, whether year,
                // month or day, is snapped together with the finer fields to the new maximum. For
                // example, 2087-12-31 with a maximum of 2050-06-15 becomes 2050-06-15.
                if (this.checkValidYear(fYear) != 0)
                {
                    fYear = ksDateDataMax.Year;
                    fMonth = ksDateDataMax.Month;
                    fDay = ksDateDataMax.Day;
                    isChanged = true;
                }
                else if (this.checkValidMonth(fMonth) != 0)
                {
                    fMonth = ksDateDataMax.Month;
                    fDay = ksDateDataMax.Day;
                    isChanged = true;
                }
                else if (this.checkValidDay(fDay) != 0)
                {
                    fDay = ksDateDataMax.Day;
                    isChanged = true;
                }
                if (isChanged)
                {
                    this.runCallback();
                }
            }
        }
        /// <summary>
        /// 指定可能な時間の最小値を取得または設定します。
        /// </summary>
        internal KsDateData MinDate
        {
            get
            {
                return ksDateDataMin;
            }
            set
            {
                ksDateDataMin = value;
                bool isChanged = false;
                // The same snapping is done against the new minimum.
                if (this.checkValidYear(fYear) != 0)
                {
                    fYear = ksDateDataMin.Year;
                    fMonth = ksDateDataMin.Month;
                    fDay = ksDateDataMin.Day;
                    isChanged = true;
                }
                else if (this.checkValidMonth(fMonth) != 0)
                {
                    fMonth = ksDateDataMin.Month;
                    fDay = ksDateDataMin.Day;
                    isChanged = true;
                }
                else if (this.checkValidDay(fDay) != 0)
                {
                    fDay = ksDateDataMin.Day;
                    isChanged = true;
                }
                if (isChanged)
                {
                    this.runCallback();
                }
            }
        }

        /// <summary>
        /// 指定の年が指定可能な年の範囲内かどうかを検査します。
        /// </summary>
        private int checkValidYear(int newYear)
        {
            if (ksDateDataMax.Year < newYear)
            {
                return 1;
            }
            if (ksDateDataMin.Year > newYear)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// 指定の月が指定可能な月の範囲内かどうかを検査します。
        /// </summary>
        private int checkValidMonth(int newMonth)
        {
            // 月は、年¨月を検査しきる
            if (newMonth > 12)
            {
                return 1;
            }
            if (newMonth < 1)
            {
                return -1;
            }
            // The month limits of the bounds apply only when the current year is the bound's own
            // year.
            if (ksDateDataMax.Year == fYear && ksDateDataMax.Month < newMonth)
            {
                return 1;
            }
            if (ksDateDataMin.Year == fYear && ksDateDataMin.Month > newMonth)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// 指定の日が指定可能な日の範囲内かどうかを検査します。
        /// </summary>
        private int checkValidDay(int newDay)
        {
            // 日は、年。月。日を検査しきる
            if (newDay < 1)
            {
                return -1;
            }
            // Day validity depends on the current year and month. For example, day 29 in 2009-02
            // returns 1.
            if (System.DateTime.DaysInMonth(fYear, fMonth) < newDay)
            {
                return 1;
            }
            if (ksDateDataMax.Year == fYear && ksDateDataMax.Month == fMonth && ksDateDataMax.Day < newDay)
            {
                return 1;
            }
            if (ksDateDataMin.Year == fYear && ksDateDataMin.Month == fMonth && ksDateDataMin.Day > newDay)
            {
                return -1;
            }
            return 0;
        }

        private int getSeirekiYear(int warekiYear)
        {
            Valsano.DekiSpart.KojiData.WAREKI_RECORD record;
            record.Gengou = "平成";
            record.Year = warekiYear;
            record.Month = 1;
            record.Day = 1;
            Valsano.DekiSpart.KojiData.SEIREKI_RECORD destRecord = new Valsano.DekiSpart.KojiData.SEIREKI_RECORD();
            // A nonzero return from the native conversion counts as success. Zero throws, so 和Year
            // assignments can fail with InvalidOperationException.
            if (x86Wrapper.KojiData.WarekiToSeireki(record, ref destRecord) != 0)
            {
                return destRecord.Year;
            }
            throw new InvalidOperationException("変換できない和暦年です。");
        }
        private int getWarekiYear(int seirekiYear)
        {
            Valsano.DekiSpart.KojiData.SEIREKI_RECORD record;
            record.Year = seirekiYear;
            record.Month = 1;
            record.Day = 1;
            Valsano.DekiSpart.KojiData.WAREKI_RECORD destRecord = new Valsano.DekiSpart.KojiData.WAREKI_RECORD();
            // Reverses getSeirekiYear with the same nonzero-success rule, fixing month and day to
            // 1.
            if (x86Wrapper.KojiData.SeirekiToWareki(record, ref destRecord) != 0)
            {
                return destRecord.Year;
            }
            throw new InvalidOperationException("変換できない西暦年です。");
        }
    }
}
