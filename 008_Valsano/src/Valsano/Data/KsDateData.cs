/*
 * Holds a calendar date and strips the time part at construction, so values from the same day
 * compare and hash equal. Implicit conversions to and from DateTime, comparison operators and day
 * arithmetic let it stand in for DateTime. Every arithmetic result is a new instance, so existing
 * instances never change.
 */
using System;

namespace Valsano.Data
{
    /// <summary>
    /// 日付（年月日）を保持するデータクラス。
    /// 時刻は持たず、DateTime とは暗黙に相互変換できる。
    /// </summary>
    [Serializable]
    public class KsDateData : IComparable<KsDateData>
    {
        #region フィールド変数
        /// <summary>
        /// Always midnight, because every constructor passes through date.Date.
        /// </summary>
        private DateTime m_Date;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// DateTime の日付部分から作成する。
        /// </summary>
        public KsDateData(DateTime date)
        {
            // Dropping the time is what makes Equals and == treat 10:00 and 18:00 of the same day
            // as one date.
            m_Date = date.Date;
        }

        /// <summary>
        /// 他の日付データの複製を作成する。
        /// </summary>
        public KsDateData(KsDateData date)
            : this(date.m_Date)
        {
        }

        /// <summary>
        /// 年、月、日から作成する。
        /// </summary>
        public KsDateData(int year, int month, int day)
            : this(new DateTime(year, month, day))
        {
        }
        #endregion

        #region プロパティ
        /// <summary>年</summary>
        public int Year { get { return m_Date.Year; } }

        /// <summary>月</summary>
        public int Month { get { return m_Date.Month; } }

        /// <summary>日</summary>
        public int Day { get { return m_Date.Day; } }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 自身が from から to までの範囲（両端を含む）にあるかどうかを返す。
        /// </summary>
        public bool InRenge(KsDateData from, KsDateData to)
        {
            // Both ends count, so day 10 lies in the range from day 1 to day 10.
            return from <= this && this <= to;
        }

        /// <summary>
        /// 日付が同じかどうかを返す。
        /// </summary>
        public bool Equals(KsDateData other)
        {
            // A null other gives false instead of throwing.
            return !ReferenceEquals(other, null) && m_Date == other.m_Date;
        }

        public override bool Equals(object obj)
        {
            // Objects of any other type become null through the as-cast and compare unequal.
            return Equals(obj as KsDateData);
        }

        public override int GetHashCode()
        {
            // Hashes the date alone, consistent with Equals.
            return m_Date.GetHashCode();
        }

        public int CompareTo(KsDateData other)
        {
            return m_Date.CompareTo(other.m_Date);
        }

        public override string ToString()
        {
            // In .NET custom formats the slash is the culture's date separator, so some cultures
            // print a different character.
            return m_Date.ToString("yyyy/MM/dd");
        }
        #endregion

        #region 演算子
        public static implicit operator DateTime(KsDateData date) { return date.m_Date; }
        /// <summary>
        /// Converting from DateTime also drops the time of day.
        /// </summary>
        public static implicit operator KsDateData(DateTime date) { return new KsDateData(date); }

        /// <summary>
        /// Two nulls are equal and a null never equals a non-null; otherwise the result comes from
        /// Equals.
        /// </summary>
        public static bool operator ==(KsDateData a, KsDateData b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(KsDateData a, KsDateData b) { return !(a == b); }
        public static bool operator <(KsDateData a, KsDateData b) { return a.m_Date < b.m_Date; }
        public static bool operator >(KsDateData a, KsDateData b) { return a.m_Date > b.m_Date; }
        public static bool operator <=(KsDateData a, KsDateData b) { return a.m_Date <= b.m_Date; }
        public static bool operator >=(KsDateData a, KsDateData b) { return a.m_Date >= b.m_Date; }

        // DateTime と並べて比較されるとき（DateTime &lt;= KsDateData）の組み合わせ
        public static bool operator <=(DateTime a, KsDateData b) { return a <= b.m_Date; }
        /// <summary>
        /// These mixed overloads compare against the stored midnight value, so noon on a given day
        /// is &gt;= that day's KsDateData but not &lt;=.
        /// </summary>
        public static bool operator >=(DateTime a, KsDateData b) { return a >= b.m_Date; }
        public static bool operator <=(KsDateData a, DateTime b) { return a.m_Date <= b; }
        public static bool operator >=(KsDateData a, DateTime b) { return a.m_Date >= b; }

        /// <summary>日数の差</summary>
        public static int operator -(KsDateData a, KsDateData b) { return (a.m_Date - b.m_Date).Days; }
        /// <summary>日数を加える</summary>
        public static KsDateData operator +(KsDateData a, int days) { return new KsDateData(a.m_Date.AddDays(days)); }
        /// <summary>日数を引く</summary>
        public static KsDateData operator -(KsDateData a, int days) { return new KsDateData(a.m_Date.AddDays(-days)); }
        #endregion
    }
}
