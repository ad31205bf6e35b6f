using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;

namespace Valsano.Utils
{
	/// <summary>
	/// 日付操作アシスト クラス
	/// </summary>
	public class DatetimeUtility
	{
		#region メンバ変数

		/// <summary>
		/// 重複の状態
		/// </summary>
		public enum OverlapType 
		{
			/// <summary>
			/// 重複なし
			/// </summary>
			otNone = 0,
			/// <summary>
			/// 開始日が重複
			/// </summary>
			otStartOverlap = 1, 
			/// <summary>
			/// 終了日が重複
			/// </summary>
			otEndOverlap = 2,
			/// <summary>
			/// 内包される（日付２が日付１に内包）
			/// </summary>
			otInclud = 3,
			/// <summary>
			/// 内包している（日付１が日付２を内包）
			/// </summary>
			otIncluded = 4
		}
		#endregion

		#region public 共有関数

		/// <summary>
		/// 日時の比較をする。  DateTimeの比較では計算できない秒までの比較で。
		/// </summary>
		/// <param name="time_A">比較する１つ目のＤａｔｅＴｉｍｅ</param>
		/// <param name="time_B">比較する２つ目のＤａｔｅＴｉｍｅ</param>
		/// <returns>time_Aのほうが早い場合マイナス、同値の場合0、time_Bのほうが早い場合プラス</returns>
		public static int CompareOnTheSecond(DateTime time_A, DateTime time_B) {
			DateTime temp_A = new DateTime(time_A.Year, time_A.Month, time_A.Day, 
				time_A.Hour, time_A.Minute, time_A.Second);
			DateTime temp_B = new DateTime(time_B.Year, time_B.Month, time_B.Day, 
				time_B.Hour, time_B.Minute, time_B.Second);
			return DateTime.Compare(temp_A,temp_B);
		}

		/// <summary>
		/// 日時の比較をする。DateTimeの比較では計算できない秒までの比較で。
		/// </summary>
		/// <param name="time_A">比較する１つ目のＤａｔｅＴｉｍｅ</param>
		/// <param name="time_B">比較する２つ目のＤａｔｅＴｉｍｅ</param>
		/// <returns>比較した結果。同値であればtrue</returns>
		public static bool EqualsOnTheSecond(DateTime time_A, DateTime time_B) {
			DateTime temp_A = new DateTime(time_A.Year, time_A.Month, time_A.Day, 
				time_A.Hour, time_A.Minute, time_A.Second);
			DateTime temp_B = new DateTime(time_B.Year, time_B.Month, time_B.Day, 
				time_B.Hour, time_B.Minute, time_B.Second);
			return DateTime.Equals(temp_A, temp_B);
		}

		/// <summary>
		/// 月末日取得
		/// </summary>
		/// <param name="dt">日</param>
		/// <returns></returns>
		public static DateTime GetLastDay(DateTime dt)
		{
			string strDt = dt.Year.ToString() + "/" +
										 dt.Month.ToString() + "/" +
										 DateTime.DaysInMonth(dt.Year, dt.Month).ToString();
			return DateTime.Parse(strDt);
		}


		/// <summary>
		/// 指定された日付が期間に含まれるかどうかチェックする
		/// </summary>
		/// <param name="fromDate">開始日</param>
		/// <param name="toDate">終了日</param>
		/// <param name="progDate">比較する日付</param>
		/// <returns></returns>
		public static bool IncludeDateTime(DateTime fromDate, DateTime toDate, DateTime progDate)
		{
			return (fromDate.CompareTo(progDate) <= 0)
				&& (toDate.CompareTo(progDate) >= 0);
		}


		/// <summary>
		/// ２つの期間が重複するかどうかをチェックする
		/// </summary>
		/// <param name="fromDate1">１つ目の開始日</param>
		/// <param name="toDate1">１つ目の終了日</param>
		/// <param name="fromDate2">２つ目の開始日</param>
		/// <param name="toDate2">２つ目の終了日</param>
		/// <returns>重複の状態</returns>
		public static OverlapType OverlapDateTimeSpan(DateTime fromDate1, 
			DateTime toDate1, DateTime fromDate2, DateTime toDate2)
		{
			bool startOverlap = IncludeDateTime(fromDate1, toDate1, fromDate2);

			bool endOverlap = IncludeDateTime(fromDate1, toDate1, toDate2);

			if (startOverlap && endOverlap)
				return OverlapType.otIncluded;
			if (startOverlap)
				return OverlapType.otStartOverlap;
			if (endOverlap)
				return OverlapType.otEndOverlap;
			if (IncludeDateTime(fromDate2, toDate2, fromDate1))
				return OverlapType.otInclud;

			return OverlapType.otNone;
		}

    	/// <summary>
    	/// DateTimeの解析を、可能な範囲で行う
    	/// </summary>
    	/// <param name="s">日時を含む文字列</param>
    	/// <param name="result">変換出来たら、その日時。出来なかったら現在の日時が返る。</param>
    	/// <returns>変換出来たか</returns>
		public static bool TryParseFx( string s, out DateTime result )
		{
			try
			{
				result = DateTime.Parse( s );
				return true;
			}
			catch
			{
				result = DateTime.Now;
				return false;
			}
		}


		/// <summary>
		/// 指定された日時を和暦年月日に整形
		/// </summary>
		/// <param name="dt">日時</param>
		/// <returns>整形した文字列</returns>
		public static string FormatJapaneaseDate(DateTime dt)
		{
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP", true);
			ci.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
			try
			{
				return dt.ToString("gyy年MM月dd日", ci);
			}
			catch
			{
				return string.Empty;
			}
		}
	

		/// <summary>
		/// 指定したフォーマットを、InvariantInfo に設定されているカルチャで
		/// 整形して返す
		/// </summary>
		/// <param name="dt">日付</param>
		/// <param name="format">整形に使うフォーマットパターン</param>
		public static string FormatInvariant( DateTime dt, string format )
		{
			return dt.ToString( format, DateTimeFormatInfo.InvariantInfo );
		}


		/// <summary>
		/// 指定した日付を、年度表記に整形して返す。YYYY年で表す。
		/// </summary>
		/// <param name="dt">日付</param>
		/// <returns>整形した文字列</returns>
		public static string FormatFiscalYear( DateTime dt )
		{
			return FormatFiscalYear( dt, "y年 年度" );
		}


		/// <summary>
		/// 指定した日付を、年度表記に整形して返す。Number形式で表す。
		/// </summary>
		/// <param name="dt">日付</param>
		/// <returns>整形した文字列</returns>
		public static string FormatFiscalYearNum( DateTime dt )
		{
			return FormatFiscalYear( dt, "yyyy年" );
		}


		/// <summary>
		/// 指定した日付を、指定した形式の年度表記に整形して返す。
		/// </summary>
		/// <remarks>
		/// 外部からは際限に使用する形式が見えず、また使用例もないので private にしています。
		/// 外部に公開したい場合はメソッドの名前を考えてください。
		/// </remarks>
		/// <param name="dt">日付</param>
		/// <param name="format">
		/// 整形に使うフォーマットパターン。1～3月の日付は前年の年度として整形する。
		/// </param>
		/// <returns>整形した文字列</returns>
		private static string FormatFiscalYear( DateTime dt, string format )
		{
			DateTime dtClone = new DateTime( dt.Ticks );

			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP", true);
			ci.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
			if ( dtClone.Month < 4 )
			{
				dtClone = dtClone.AddYears( -1 );
			}
			try
			{
				return dtClone.ToString( format, ci );
			}
			catch
			{
				return string.Empty;
			}
		}
		#endregion
	}
}
