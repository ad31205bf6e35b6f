using System;
using Valsano.Utils;

namespace WarekiDates
{
	/// <summary>
	/// 年月日監理クラス
	/// </summary>
	internal class WarekiDatePicker
	{
		/// <summary>
		/// 値変更時
		/// </summary>
		private DateChangedHandler _dateChanged;

		/// <summary>
		/// 年
		/// </summary>
		private int _year = 2008;

		/// <summary>
		/// 月
		/// </summary>
		private int _month = 1;

		/// <summary>
		/// 日
		/// </summary>
		private int _day = 1;

		/// <summary>
		/// 取り扱い最大日付
		/// </summary>
		private System.DateTime _maxDate;

		/// <summary>
		/// 取り扱い最小日付
		/// </summary>
		private System.DateTime _minDate;

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="date">初期日付</param>
		internal WarekiDatePicker(System.DateTime date)
		{
			_maxDate = KsWarekiManager.Instance.LimitMaxDate;
			_minDate = EraStartDates.平成の開始日;
			_year = date.Year;
			_month = date.Month;
			_day = date.Day;
		}

		/// <summary>
		///値変更時
		/// </summary>
		internal event DateChangedHandler OnChangedDate
		{
			add
			{
				this._dateChanged += value;
			}
			remove
			{
				this._dateChanged -= value;
			}
		}

		/// <summary>
		/// 値変更イベント呼び出し
		/// </summary>
		private void RaiseDateChanged()
		{
			if (_dateChanged != null) {
				_dateChanged();
			}
		}

		/// <summary>
		/// 日付を取り扱い範囲内に補正
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		/// <param name="day">日</param>
		internal DateTime ClampDate(int year, int month, int day)
		{
			// Only month and day are clamped here; an out-of-range year throws from DaysInMonth or
			// the DateTime constructor.
			int y = year;
			int m;

			// 月の大小チェック
			if (month > 12)
			{
				m = 12;
			}
			else if (month < 1)
			{
				m = 1;
			}
			else
			{
				m = month;
			}
			int d;
			int daysInMonth;
			// A day below 1 becomes 1 without consulting the month length, e.g. (2010, 2, 0) gives
			// 2010-02-01.
			if (day < 1)
			{
				d = 1;
			}
			else
			{
				// Uses the already-clamped month, so (2011, 14, 31) becomes 2011-12-31 and (2011,
				// 2, 30) becomes 2011-02-28.
				daysInMonth = DateTime.DaysInMonth(y, m);
				if (daysInMonth < day)
				{
					d = daysInMonth;
				}
				else
				{
					d = day;
				}
			}
			System.DateTime date = new System.DateTime(y, m, d);
			// The range limits apply after the field clamping, so a date past _maxDate collapses
			// to _maxDate itself, not to the same day in an earlier year.
			if (date > _maxDate)
			{
				date = _maxDate;
			}
			else if (date < _minDate)
			{
				date = _minDate;
			}
			return date;
		}

		/// <summary>
		/// 年（和暦）
		/// </summary>
		internal 和暦年 和Year
		{
			get
			{
				return ToWarekiYear(_year);
			}
			set
			{
				// The clamped date is applied whole, so the month and day follow the new year.
				System.DateTime clamped = ClampDate(ToGregorianYear(value), _month, _day);
				if (clamped != Value)
				{
					Value = clamped;
				}
			}
		}

		/// <summary>
		/// 年
		/// </summary>
		internal int Year
		{
			get
			{
				return _year;
			}
			set
			{
				// Equal values raise no event, so a subscriber sees only real changes.
				if (_year == value) return;
				_year = value;
				// A 29 February becomes the 28th when the new year has no such day.
				_day = System.Math.Min(_day, System.DateTime.DaysInMonth(_year, _month));
				RaiseDateChanged();
			}
		}

		/// <summary>
		/// 月
		/// </summary>
		internal int Month
		{
			get
			{
				return _month;
			}
			set
			{
				if (_month == value) return;
				_month = value;
				RaiseDateChanged();
			}
		}

		/// <summary>
		/// 日
		/// </summary>
		internal int Day
		{
			get
			{
				return _day;
			}
			set
			{
				if (_day == value)
				{
					return;
				}
				_day = value;
				RaiseDateChanged();
			}
		}

		/// <summary>
		/// 日付値
		/// </summary>
		internal System.DateTime Value
		{
			get
			{
				// Built fresh on each read; an invalid field combination left by Month or Day
				// throws here.
				return new System.DateTime(_year, _month, _day);
			}
			set
			{
				// A value outside the range or equal to the current one is ignored, yet the event
				// is still raised in every case.
				if (Value != value
					&& _maxDate >= value 
					&& _minDate <= value)
				{
					_year = value.Year;
					_month = value.Month;
					_day = value.Day;
				}
				RaiseDateChanged();
			}
		}

		/// <summary>
		/// 最大日付
		/// </summary>
		internal System.DateTime MaxDate
		{
			get
			{
				return _maxDate;
			}
			set
			{
				if (_maxDate == value) return;
				_maxDate = value;
				System.DateTime clamped = ClampDate(_year, _month, _day);
				// Value is written only when the clamp actually moves the date, because its setter
				// raises the event even without a change.
				if (clamped != Value)
				{
					Value = clamped;
				}
			}
		}

		/// <summary>
		/// 最小日付
		/// </summary>
		internal System.DateTime MinDate
		{
			get
			{
				return _minDate;
			}
			set
			{
				if (_minDate == value) return;
				_minDate = value;
				System.DateTime clamped = ClampDate(_year, _month, _day);
				if (clamped != Value)
				{
					Value = clamped;
				}
			}
		}

		/// <summary>
		/// 和暦年から西暦年に変換
		/// </summary>
		/// <param name="warekiYear">和暦年</param>
		/// <returns>西暦年</returns>
		internal int ToGregorianYear(和暦年 warekiYear)
		{
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("ja-JP", true);
			culture.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
			// Counts the era year down until the parse succeeds, so a year beyond the era's last
			// year maps to the last valid one; if none parses, the current year is returned
			// unchanged.
			for (int year = warekiYear.Year; year > -1; year--)
			{
				System.DateTime date;
				int result;
				try
				{
					// The "gg" token reads the era name and "yy" the year within that era through
					// the Japanese calendar set on the culture above.
					date = System.DateTime.ParseExact(string.Format("{0}{1}年", warekiYear.元号, year), "ggyy年", culture);
					result = date.Year;
				}
				catch (System.FormatException)
				{
					continue;
				}
				return result;
			}
			return _year;
		}

		/// <summary>
		/// 西暦年から和暦年に変換
		/// </summary>
		/// <param name="year">西暦年</param>
		/// <returns>和暦年</returns>
		internal 和暦年 ToWarekiYear(int year)
		{
			// The current month and day are used, so converting a year near an era boundary
			// depends on the stored date, and a 29 February with a non-leap year throws.
			return ToWareki(new DateTime(year, Month, Day));
		}

		/// <summary>
		/// 日付から和暦年に変換
		/// </summary>
		/// <param name="date">日付</param>
		/// <returns>和暦年</returns>
		internal 和暦年 ToWareki(DateTime date)
		{
			return KsWarekiManager.Instance.GetWarekiYear(date);
		}

	}

	/// <summary>
	/// 元号の開始日
	/// </summary>
	internal static class EraStartDates
	{
		/// <summary>
		/// 静的プロパティ（昭和の開始日）
		/// @return 昭和の開始日（1926年12月25日）
		/// </summary>
		public static System.DateTime 昭和の開始日
		{
			get
			{
				return new System.DateTime(1926, 12, 25);
			}
		}

		/// <summary>
		/// 静的プロパティ（平成の開始日）
		/// @return 平成の開始日（1989年1月8日）
		/// </summary>
		public static System.DateTime 平成の開始日
		{
			get
			{
				return new System.DateTime(1989, 1, 8);
			}
		}
	}}
