// Stand-in for the commercial DotNetBar control library (DevComponents): the month calendar is the WinForms
// MonthCalendar, with DotNetBar's property names mapped onto it.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.Editors.DateTimeAdv
{
    /// <summary>
    /// 月のカレンダー。選択、範囲、印を付けた日は MonthCalendar のもの
    /// </summary>
    public class MonthCalendarAdv : MonthCalendar
    {
        /// <summary>背景スタイル（保持するだけ）</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>月送りの部分の背景スタイル（保持するだけ）</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle NavigationBackgroundStyle { get; } = new ElementStyle();

        /// <summary>毎年印を付ける日（太字で表示）</summary>
        public DateTime[] AnnuallyMarkedDates
        {
            get { return AnnuallyBoldedDates; }
            set { AnnuallyBoldedDates = value; }
        }

        /// <summary>印を付ける日（太字で表示）</summary>
        public DateTime[] MarkedDates
        {
            get { return BoldedDates; }
            set { BoldedDates = value; }
        }

        /// <summary>毎月印を付ける日（太字で表示）</summary>
        public DateTime[] MonthlyMarkedDates
        {
            get { return MonthlyBoldedDates; }
            set { MonthlyBoldedDates = value; }
        }

        /// <summary>選ばれている日</summary>
        public DateTime SelectedDate
        {
            get { return SelectionStart; }
            set { SetDate(value); }
        }

        /// <summary>
        /// 表示している月。MonthCalendar は選択中の日の月を表示するので、
        /// 選択中の日がその月の外なら選択をその日へ移す
        /// </summary>
        public DateTime DisplayMonth
        {
            get { return GetDisplayRange(true).Start; }
            set
            {
                DateTime current = SelectionStart;
                if (current.Year != value.Year || current.Month != value.Month)
                    SetDate(value);
            }
        }
    }
}
