/*
 * Holds a list of distinct holiday dates: AddHoliday stores a copy of the date and throws if an
 * equal date is already present, and FindHoliday returns the stored entry equal to the argument,
 * or null when there is none.
 */
using System;
using System.Collections.Generic;
using Valsano.Data;

namespace Valsano.Utils.CKDM
{
    public class CKDMHolidays : ICKDMHolidays 
    {
        public CKDMHolidays()
        {
            _holidays = new List<KsDateData>();
        }
        internal void AddHoliday(KsDateData date)
        {
            if( FindHoliday(date) !=null)
            {
                throw new InvalidOperationException("既に追加済みです。");
            }

            _holidays.Add(new KsDateData(date));
        }
        internal KsDateData FindHoliday(KsDateData date)
        {
            return _holidays.Find(date.Equals);
        }
        public KsDateData this[int index]
        {
            get { return _holidays[index]; }
        }
        public int Count
        {
            get { return _holidays.Count; }
        }
        List<KsDateData> _holidays;


    }
}
