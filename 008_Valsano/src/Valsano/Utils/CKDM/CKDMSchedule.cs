/*
 * Holds the schedule read from a CKDM file: the work period, the holiday set and the root of the
 * task tree. The period stays null until SetPeriod is called, which rejects an end before the
 * start and stores copies of both dates.
 */
using System;
using Valsano.Data;

namespace Valsano.Utils.CKDM
{
    public class CKDMSchedule
    {
        public CKDMSchedule()
        {
            _holidays = new CKDMHolidays();
            // The root starts with an empty name and ID 0 until the loader overwrites them.
            _rootTask = new CKDMRootTaskItem("", 0);
        }
        public KsDateData 工期開始日
        {
            get { return _工期開始日; }
        }
        public KsDateData 工期終了日
        {
            get { return _工期終了日; }
        }

        public CKDMHolidays Holidays
        {
            get { return _holidays; }
        }

        public CKDMRootTaskItem RootTask
        {
            get { return _rootTask; }
        }

        internal void SetPeriod(KsDateData work_start, KsDateData work_end)
        {
            if (work_start > work_end)
            {
                throw new InvalidOperationException("工期:開始日より終了日のほうが先です。");
            }

            _工期開始日 = new KsDateData(work_start);
            _工期終了日 = new KsDateData(work_end);
        }

        KsDateData _工期開始日 = null;
        KsDateData _工期終了日 = null;
        CKDMHolidays _holidays;

        CKDMRootTaskItem _rootTask;
    }

}
