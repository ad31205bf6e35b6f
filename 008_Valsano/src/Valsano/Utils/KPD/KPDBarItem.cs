/*
 * Models one schedule bar with a start and an end date, its own holiday list, its own progress
 * list and a 撤去 flag. It counts working days in a range as the calendar days minus the listed
 * holidays that fall inside it. KPDBarItems keeps bars in insertion order and exposes them by
 * index, which is how the file loader and saver walk them.
 */
using System;
using System.Collections.Generic;

using Valsano.Data;

namespace Valsano.Utils.KPD
{
    public class KPDBarItem
    {
        private KsDateData mStart;          // 開始日
        private KsDateData mEnd;            // 終了日
        private KPDHolidays mHolidays;      // 休日リスト
        private KPDProgressItems mProgress; // 進捗リスト
        private bool mTetsuyo;              // 撤去

        #region コンストラクタ
        public KPDBarItem(KsDateData 開始日, KsDateData 終了日)
            : this(開始日, 終了日, false) { }

        public KPDBarItem(KsDateData 開始日, KsDateData 終了日, bool Is撤去)
        {
            // Equal dates are allowed and give a one-day bar; only an end earlier than the start
            // is rejected, and that happens before any field is set.
            if (開始日 > 終了日)
            {
                throw new InvalidOperationException("バーデータ:開始日より終了日のほうが先です。");
            }

            // Stores KsDateData objects newly constructed from the arguments rather than the
            // argument references themselves.
            mStart = new KsDateData(開始日);
            mEnd = new KsDateData(終了日);
            mHolidays = new KPDHolidays();
            mProgress = new KPDProgressItems();
            mTetsuyo = Is撤去;
        }
        #endregion

        #region 公開プロパティ
        public KsDateData 開始日
        {
            get { return mStart; }
        }

        public KsDateData 終了日
        {
            get { return mEnd; }
        }

        public KPDHolidays 休日リスト
        {
            get { return mHolidays; }
        }

        public KPDProgressItems 出来高リスト
        {
            get { return mProgress; }
        }

        public bool Is撤去
        {
            get { return mTetsuyo; }
        }

        /// <summary>
        /// Counts over the bar's own span, so a bar whose start equals its end and is not a listed
        /// holiday yields 1.
        /// </summary>
        public int WorkCount
        {
            get
            {
                return GetWorkCount(mStart, mEnd);
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Gives the inclusive day count from start to end minus each holiday entry inside that
        /// range. For example, an end four days after the start with one listed holiday between
        /// them gives 4 + 1 - 1 = 4. Holidays outside the range don't count, and a date listed
        /// twice is subtracted twice. KsDateData values are passed here and compared with DateTime,
        /// so they convert to DateTime.
        /// </summary>
        public int GetWorkCount(DateTime start, DateTime end)
        {
            int holydays = 0;
            for (int i = 0; i < mHolidays.Count; i++)
            {
                KsDateData day = mHolidays[i];
                // Both ends of the range are inclusive.
                if (start <= day && day <= end)
                {
                    // 同じ日付、休日
                    holydays++;
                }
            }
            // TimeSpan.Days counts whole days only, and the +1 makes both the start and the end
            // day count.
            return (end - start).Days + 1 - holydays;
        }
        #endregion
    }

    /// <summary>
    /// An ordered list wrapper; the indexer throws ArgumentOutOfRangeException for any index
    /// outside 0..Count-1, as List does.
    /// </summary>
    public class KPDBarItems
    {
        private List<KPDBarItem> mList;

        #region コンストラクタ
        public KPDBarItems()
        {
            mList = new List<KPDBarItem>();
        }
        #endregion

        #region 公開メソッド
        public void Add(KPDBarItem item)
        {
            mList.Add(item);
        }

        public KPDBarItem this[int index]
        {
            get
            {
                return mList[index];
            }
        }

        public int Count
        {
            get { return mList.Count; }
        }
        #endregion
    }
}
