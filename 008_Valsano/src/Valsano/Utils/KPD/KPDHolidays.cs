/*
 * Keeps a list of holiday dates with no duplicates. Add checks for an existing equal date through
 * FindHoliday, using KsDateData.Equals, and stores a new KsDateData built from the argument. The
 * indexer and Count give read access in insertion order.
 */
using System;
using System.Collections.Generic;
using Valsano.Data;

namespace Valsano.Utils.KPD
{
    public class KPDHolidays
    {
        private List<KsDateData> datelist;

        public KPDHolidays()
        {
            datelist = new List<KsDateData>();
        }

        // 休日日付の追加
        public void Add(KsDateData date)
        {
            // 既に同じ日付が登録されていれば例外送出
            if( FindHoliday( date ) != null )
                throw new InvalidOperationException( 
                    "既に追加済みです。" );

            // "日付"クラスに渡して登録させる
            datelist.Add( new KsDateData( date ));
        }

        // 休日データ検索
        internal KsDateData FindHoliday( KsDateData date )
        {
            // List.Find passes each stored date to date.Equals and returns the first match, or
            // null when none is equal.
            return datelist.Find( date.Equals );
        }

        // 休日データ取得
        public KsDateData this[ int index ]
        {
            get { 
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
                return datelist[ index ]; }
        }

        // 休日リスト数取得
        public int Count
        {
            get{
                return datelist.Count; }
        }
    }
}
