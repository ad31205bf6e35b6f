/*
 * Date property base that opens a calendar popup from the side button and writes the picked day
 * back as a yyyy/MM/dd string through the editor's ITextCommitable. Typed text is parsed and
 * stored through SetDate only when it lies between MinDate and MaxDate; empty text passes null to
 * SetDate.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.IO;

using Valsano.Data;
using Valsano.Data.UndoRedo;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Utils;

namespace Valsano.Controls.PropertyGrid
{
    public abstract class BaseUseTextBoxAndCalenderProperty : BaseUseTextBoxAndButtonProperty
    {
        /// <summary>
        /// Holds the committer from the most recent button click; the popup's close handler uses
        /// it.
        /// </summary>
        private ITextCommitable m_Commitable;

        public BaseUseTextBoxAndCalenderProperty()
        {
        }

        #region BaseUseTextBoxAndButtonProperty メンバー

        public override void OnButtonClick(Control editControl, String text, ITextCommitable commitable)
        {
            CalendarForm form = new CalendarForm();

            this.SetDialogBoundsFix(form, editControl);

            //テキストからカレンダーに設定できる値を作る
            form.MinDate = MinDate;
            form.MaxDate = MaxDate;

            DateTime dt;
            // Text that cannot be parsed shows the current month with no day preselected;
            // parseable text is both selected and displayed.
            if (DatetimeUtility.TryParseFx(text, out dt) == false)
            {
                dt = DateTime.Now;
            }
            else
            {
                form.SelectionDate = dt;
            }

            form.DisplayMonth = dt;

            // The popup is modeless, so its result is read when it becomes hidden rather than
            // after Show returns.
            form.VisibleChanged += new EventHandler(m_Form_VisibleChanged);

            form.Show();
            form.BringToFront();

            m_Commitable = commitable;
        }

        protected virtual DateTime MinDate
        {
            get { return new DateTime(1989, 1, 1); }
        }

        protected virtual DateTime MaxDate
        {
            get { return (DateTime)new KsDateData(KsWarekiManager.Instance.LimitMaxDate); }
        }

        public override void SetText(string text, IUndoRedoBlock block)
        {
            if (String.IsNullOrEmpty(text))
            {
                //NULLの入力を受け付けないデータはここで弾かれる
                SetDate(null, block);
            }

            DateTime dt;
            // Text that is out of range or cannot be parsed leads to no SetDate call here.
            if (DatetimeUtility.TryParseFx(text, out dt) &&
                 MinDate <= dt && dt <= MaxDate)
            {
                SetDate(dt, block);
            }
        }

        void m_Form_VisibleChanged(object sender, EventArgs e)
        {
            CalendarForm f = sender as CalendarForm;

            if (f.Visible == true)
            {
                return;
            }

            if (f.DialogResult == DialogResult.OK)
            {
                // Only the year, month and day are kept, dropping any time part before formatting.
                DateTime dt = new DateTime(
                    f.SelectionDate.Year,
                    f.SelectionDate.Month,
                    f.SelectionDate.Day);
                m_Commitable.CommitText(dt.ToString("yyyy/MM/dd"));
            }
        }

        public override Image ButtonImage
        {
            get
            {
                // The icon is read from an embedded resource on every access; if the resource is
                // missing, this returns null.
                Assembly me = Assembly.GetExecutingAssembly();

                Stream stream = me.GetManifestResourceStream("Valsano.Controls.PropertyGrid.Image.CalenderIcon.bmp");

                if (stream == null)
                {
                    return null;
                }

                return Image.FromStream(stream);
            }
        }

        protected abstract void SetDate(DateTime? date, IUndoRedoBlock block);

        #endregion
    }
}
