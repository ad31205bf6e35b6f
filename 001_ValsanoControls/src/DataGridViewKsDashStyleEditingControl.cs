/*
 * Dash-style drop-down used as the in-cell editor of a DataGridView. The grid assigns
 * EditingControlDataGridView and the row index; choosing an item marks the control changed and
 * reports the cell dirty, and the value travels between cell and editor as the DashStyle member
 * name.
 */
using System;
using System.Security.Permissions;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Valsano.Controls
{
    /// <summary>
    /// Summary DataGridViewKsDashStyle用コントロール
    /// </summary>
    public class DataGridViewKsDashStyleEditingControl : DashStyleComboBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Summary
        /// </summary>
        public DataGridViewKsDashStyleEditingControl() : 
            base(null)
        {
            // AddItems clears the list first, so running it again after the base constructor still
            // leaves one entry per style, not duplicates.
            this.AddItems();
        }

        /// <summary>
        /// Override to track changes to the selected item
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The flag and the dirty notice come before the base event so the grid knows it has a
            // value to commit; EditingControlDataGridView must already be set when the selection
            // changes.
            editingControlValueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnSelectedIndexChanged(e);
        }

        private DataGridView dataGridView;
        private bool editingControlValueChanged = false;
        private int editingControlRowIndex;

        
        /// <summary>
        /// 1セル分のスタイル(テキスト)
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                // Returns the member name, for example "Dash", or an empty string when nothing is
                // selected.
                if (SelectedItem != null)
                {
                    return SelectedItem.ToString();
                }
                return "";
            }

            set
            {
                // Only strings are used: "Dot" is parsed to DashStyle.Dot and selected. Non-string
                // values are ignored, and a name that is not a DashStyle member makes Enum.Parse
                // throw.
                string newValue = value as string;
                if (null != newValue)
                {
                    SelectedItem = Enum.Parse(typeof(DashStyle), newValue);
                }
            }
        }

        /// <summary>
        /// 対象セルの値(String)を取得
        /// </summary>
        /// <param name="context">エラー時の取得モード</param>
        /// <returns>取得文字列</returns>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        /// <summary>
        /// 引数のセルスタイルを反映
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font is taken from the cell style; colors and alignment are left as they
            // are.
            this.Font = dataGridViewCellStyle.Font;
        }

        /// <summary>
        /// 編集中の行番号
        /// </summary>
        public int EditingControlRowIndex
        {
            get
            {
                return editingControlRowIndex;
            }
            set
            {
                editingControlRowIndex = value;
            }
        }

        /// <summary>
        /// 対象キーが...
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Claims every key, so arrow keys and the like go to the drop-down instead of moving
            // the grid's current cell.
            return true;
        }

        /// <summary>
        /// 編集開始前の準備
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // No preparation needs to be done.
        }

        /// <summary>
        /// 値が変更された場合に再配置するか (再配置しない)
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        /// <summary>
        /// DataGridView
        /// </summary>
        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        /// <summary>
        /// 値変更検出結果
        /// </summary>
        public bool EditingControlValueChanged
        {
            get
            {
                return editingControlValueChanged;
            }
            set
            {
                editingControlValueChanged = value;
            }
        }

        /// <summary>
        /// マウスポインタ
        /// </summary>
        public Cursor EditingPanelCursor
        {
            get
            {
                // The editing panel uses the drop-down's own cursor.
                return base.Cursor;
            }
        }
    }
}
