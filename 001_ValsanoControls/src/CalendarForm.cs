/*
 * Hosts a MonthCalendarAdv in a borderless form with no taskbar entry, which the caller positions
 * and which closes by hiding itself. MaxDate, MinDate, SelectionDate and DisplayMonth pass
 * straight through to the calendar. When the user picks a date, the form hides with DialogResult
 * briefly set to OK and then raises SelectedDateChanged. Losing activation or pressing Escape
 * hides it without raising the event. Setting SelectionDate from code is kept from counting as a
 * user pick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.Editors.DateTimeAdv;

namespace Valsano.Controls
{
    public class CalendarForm : Form
    {
        private MonthCalendarAdv monthCalendar;
        /// <summary>
        /// True only while the SelectionDate setter writes to the calendar, so the DateSelected
        /// handler can ignore the change that write causes.
        /// </summary>
        private bool isInUpdate = false;

        EventHandler _entSelectedDateChanged;

        public CalendarForm()
        {
            InitializeComponent();
        }


        public DateTime MaxDate
        {
            get { return monthCalendar.MaxDate; }
            set { monthCalendar.MaxDate = value; }
        }

        public DateTime MinDate
        {
            get { return monthCalendar.MinDate; }
            set { monthCalendar.MinDate = value; }
        }

        public DateTime SelectionDate
        {
            get { return monthCalendar.SelectedDate; }
            set
            {
                // DateSelected の OK を出さないようにする
                isInUpdate = true;
                monthCalendar.SelectedDate = value;
                isInUpdate = false;
            }
        }

        public DateTime DisplayMonth
        {
            get { return monthCalendar.DisplayMonth; }
            set { monthCalendar.DisplayMonth = value; }
        }

        void MonthCalendarForm_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// The sender of DateSelected is passed through unchanged, so SelectedDateChanged
        /// subscribers receive the calendar control as sender, not this form.
        /// </summary>
        void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            if (isInUpdate) return;

            // DialogResult is OK only around the Hide call and is put back to None afterwards, so
            // the value is not left set for the next time the form is shown.
            this.DialogResult = DialogResult.OK;
            this.Hide();
            this.DialogResult = DialogResult.None;

            if (_entSelectedDateChanged != null)
            {
                _entSelectedDateChanged(sender, new EventArgs());
            }
        }

        void MonthCalendar_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                this.Hide();
            }
        }

        public event EventHandler SelectedDateChanged
        {
            add { _entSelectedDateChanged += value; }
            remove { _entSelectedDateChanged -= value; }
        }

        #region Windows フォーム デザイナで生成されたコード

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.monthCalendar = new DevComponents.Editors.DateTimeAdv.MonthCalendarAdv();
            this.SuspendLayout();

            // 
            // monthCalendar
            // 
            this.monthCalendar.AnnuallyMarkedDates = new DateTime[0];
            // 
            // 
            // 
            this.monthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.monthCalendar.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.monthCalendar.BackgroundStyle.BorderBottomWidth = 1;
            this.monthCalendar.BackgroundStyle.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.monthCalendar.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.monthCalendar.BackgroundStyle.BorderLeftWidth = 1;
            this.monthCalendar.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.monthCalendar.BackgroundStyle.BorderRightWidth = 1;
            this.monthCalendar.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.monthCalendar.BackgroundStyle.BorderTopWidth = 1;
            this.monthCalendar.DisplayMonth = new DateTime(2008, 3, 1, 0, 0, 0, 0);
            this.monthCalendar.Dock = DockStyle.Fill;
            this.monthCalendar.Location = new Point(0, 0);
            this.monthCalendar.MarkedDates = new DateTime[0];
            this.monthCalendar.MonthlyMarkedDates = new DateTime[0];
            this.monthCalendar.Name = "monthCalendar";
            // 
            // 
            // 
            this.monthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.monthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.monthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.monthCalendar.Size = new Size(171, 130);
            this.monthCalendar.TabIndex = 0;
            this.monthCalendar.Text = "monthCalendarAdv1";
            this.monthCalendar.DateSelected += new DateRangeEventHandler(this.monthCalendar_DateSelected);
            this.monthCalendar.KeyPress += new KeyPressEventHandler(this.MonthCalendar_KeyPress);

            // 
            // MonthCalendarForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(171, 130);
            this.Controls.Add(this.monthCalendar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MonthCalenderForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "MonthCalenderForm";
            this.Deactivate += new EventHandler(this.MonthCalendarForm_Deactivate);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
