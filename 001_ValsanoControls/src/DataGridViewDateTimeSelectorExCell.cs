/*
 * Grid cell that holds a nullable date and edits it with
 * DataGridViewDateTimeSelectorExEditingControl. The cell keeps its own default date, selectable
 * range and display format. Clone carries these to copies, InitializeEditingControl pushes them
 * into the editor each time editing starts, and GetFormattedValue renders the stored value as a
 * western or Japanese-era date. New rows hold null rather than a date.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Valsano.Controls;
using static Valsano.Controls.Grids.DataGridViewEx;
using Valsano.Data;
using Valsano.Utils;

namespace Valsano.Controls
{
    /// <summary>
    /// SampleCell 日付を格納できるセル
    /// </summary>
    public class DataGridViewDateTimeSelectorExCell : DataGridViewTextBoxCell, IDataGridViewExCell
    {

        /// <summary>
        /// クローンを作りたい
        /// </summary>
        public override object Clone()
        {
            // base.Clone only copies what DataGridViewTextBoxCell knows about, so each
            // cell-specific setting is assigned here; otherwise cells the grid builds from a
            // column's template would lose them.
            var tmp = (DataGridViewDateTimeSelectorExCell)base.Clone();

            tmp.DefaultDate = DefaultDate;
            tmp.m_MaxDate = m_MaxDate;
            tmp.m_MinDate = m_MinDate;
            tmp.日付表示形式 = 日付表示形式;

            return tmp;
        }

        /// <summary>
        /// When this is null and the cell is empty, the editor's Value is set to null.
        /// </summary>
        private DateTime? m_DefaultDate = null;

        /// <summary>
        /// デフォルト値を独自に構築し設定できるクラス
        /// クラス所持内容を変更した場合は、 DataGridView.Refresh() 等を実行し再描画を促してください。
        /// </summary>
        public DateTime? DefaultDate
        {
            set
            {
                m_DefaultDate = value;
            }
            get
            {
                return m_DefaultDate;
            }
        }

        /// <summary>
        /// 編集時に最初に現れる従順
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The grid creates or reuses the editor of the type returned by EditType, so
            // EditingControl is cast to that type.
            DataGridViewDateTimeSelectorExEditingControl ctl =
                DataGridView.EditingControl as DataGridViewDateTimeSelectorExEditingControl;

            // The grid reuses one editor across cells, so the mode and flags are written again on
            // every edit.
            ctl.日付モード = m_EditType;
            ctl.IsShort = true;
            ctl.空白モード = true;
            // A stored value always wins; DefaultDate is used only for an empty cell.
            if (Value != null)
            {
                ctl.Value = (DateTime?)Value;
            }//以上
            else
            {
                ctl.Value = DefaultDate;
            }

            //選択可能な範囲指定
            ctl.MaxDate = (DateTime)m_MaxDate;
            // Unless MaxDate or MinDate has been set, the range runs from 1989-01-08 up to
            // KsWarekiManager.Instance.LimitMaxDate.
            ctl.MinDate = (DateTime)m_MinDate;
        }

        /// <summary>
        /// Override to return the type of SampleEditingControl
        /// </summary>
        public override Type EditType
        {
            get { return typeof(DataGridViewDateTimeSelectorExEditingControl); }
        }

        /// <summary>
        /// Value の型を取得
        /// </summary>
        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }

        /// <summary>
        /// 空行のデフォルト値で使用される最高範囲
        /// </summary>
        KsDateData m_MaxDate = new KsDateData(KsWarekiManager.Instance.LimitMaxDate);
        /// <summary>
        /// 空行のデフォルト値で使用される最小範囲
        /// </summary>
        KsDateData m_MinDate = new KsDateData(1989, 1, 8);

        /// <summary>
        /// Sets and gets the string to display for empty rows by default.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return null; //日付であるとIsEmptyの認識が狂うので、使用禁止!!!
            }
        }

        /// <summary>
        /// データを削除する場合の独自処理 (処理しない)
        /// </summary>
        /// <returns></returns>
        public bool OnDeleteValue()
        {
            return false;
        }

        /// <summary>
        /// クリップボードの内容を強制的に置き換えます。
        /// </summary>
        public bool OnPasteFromClipboard(string value, bool addRow)
        {
            // Returns true for every call without reading value or addRow.
            return true;
        }

        public ImeMode ImeMode
        {
            get { return System.Windows.Forms.ImeMode.Disable; }
        }

        /// <summary>
        /// 表示書式
        /// </summary>
        DateTimeSelectorEx.日付入力タイプ m_EditType =
            DateTimeSelectorEx.日付入力タイプ.西暦;
        /// <summary>
        /// 日付表示書式
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Null stays null, so empty and new rows draw blank; any other value must be a
            // DateTime or the cast throws.
            if (value == null) return null;
            if (m_EditType == DateTimeSelectorEx.日付入力タイプ.和暦)
            {
                // In 和暦 mode the utility formats the era date; any other mode uses the current
                // culture's short date pattern.
                return DatetimeUtility.FormatJapaneaseDate((DateTime)value);
            }//以上
            else
            {
                return ((DateTime)value).ToShortDateString();
            }
        }

        /// <summary>
        /// Write-only; a new range takes effect the next time editing starts in this cell, and
        /// Clone passes it on to copies.
        /// </summary>
        public KsDateData MaxDate
        {
            set
            {
                m_MaxDate = value;
            }
        }

        public KsDateData MinDate
        {
            set
            {
                m_MinDate = value;
            }
        }


        /// <summary>
        /// Controls both how GetFormattedValue renders the value and the mode given to the editor.
        /// </summary>
        public DateTimeSelectorEx.日付入力タイプ 日付表示形式
        {
            get { return m_EditType; }
            set { m_EditType = value; }
        }
    }
}
