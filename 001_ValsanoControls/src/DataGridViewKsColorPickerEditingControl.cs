/*
 * Color picker button that serves as the grid's editing control for DataGridViewKsColorPickerCell.
 * When the selected color changes, it marks the current cell dirty so the grid learns of the edit.
 * It exchanges its value with the grid as the color's ARGB integer written in decimal. Releasing
 * the mouse opens the picker if it is closed, and CloseColorPickerDropDown lets outside code close
 * it.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using System.Drawing;
using DevComponents.DotNetBar;

namespace Valsano.Controls
{
    public class DataGridViewKsColorPickerEditingControl : ColorPickerButton, IDataGridViewEditingControl
    {
        private DataGridView EditingControlDataGridViewRec;
        private bool EditingControlValueChangedRec;
        private int EditingControlRowIndexRec;


        #region イベント処理


        /// <summary>
        /// 注意。
        /// このイベントハンドラがないと、値の更新通知がない。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedColorChanged(EventArgs e)
        {
            // The changed flag and the dirty notice are set before base raises the event.
            // EditingControlDataGridView must already be assigned.
            this.EditingControlValueChanged = true;
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnSelectedColorChanged(e);
        }

        #endregion



        #region IDataGridViewEditingControl インターフェイスの実装

        /// <summary>
        /// このコントロールのフォーマット済み値をデータグリッドビューから取得。
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                // Color.Red gives "-65536" and Color.Empty gives "0".
                return this.SelectedColor.ToArgb().ToString();
            }
            set
            {
                string newValue = value as string;
                if (newValue != null)
                {
                    // Non-string values are ignored; a string that is not an integer makes
                    // int.Parse throw.
                    this.SelectedColor = Color.FromArgb(int.Parse(newValue));
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
        }


        public int EditingControlRowIndex
        {
            get
            {
                return this.EditingControlRowIndexRec;
            }
            set
            {
                this.EditingControlRowIndexRec = value;
            }
        }



        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Claims every key, so the grid does not navigate away while the picker has focus.
            return true;
        }
      

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            
        }


        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }


        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.EditingControlDataGridViewRec;
            }
            set
            {
                this.EditingControlDataGridViewRec = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return this.EditingControlValueChangedRec;
            }
            set
            {
                this.EditingControlValueChangedRec = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }
        #endregion

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Opens the picker on mouse-up only when it is not already expanded.
            if (Expanded == false) Expanded = true;
        }

        public void CloseColorPickerDropDown()
        {
            this.GetColorPickerDropDown().ClosePopup();
        }
    }
}
