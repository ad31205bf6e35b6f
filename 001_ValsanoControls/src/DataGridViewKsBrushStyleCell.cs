/*
 * Combo box that lists every KsBrushStyle value and draws each item as a black swatch of that
 * brush rather than as text. A grid editing control built on it marks the current cell dirty
 * whenever the selection changes. It exchanges its value with the grid as the enum member's name.
 * AddItems fills the list, but the base constructor calls it only when the control is sited
 * outside design mode. The editing control is created with no container, so it calls AddItems
 * itself.
 */
using System;
using System.Windows.Forms;
using Valsano.Drawing.Style;
using DevComponents.DotNetBar.Controls;
using System.Drawing;
namespace Valsano.Controls
{
    public class KsBrushStyleComboBox : ComboBoxEx
    {
        public KsBrushStyleComboBox(System.ComponentModel.IContainer container)
        {
            if (container != null) container.Add(this);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // With a null container, Site stays null and this is skipped, so such callers must
            // call AddItems themselves.
            if (this.Site != null && this.Site.DesignMode == false) 
            {
                this.AddItems();
            }
            this.IsDrawString = false;
        }

        protected void AddItems()
        {
            this.Items.Clear();

            // The Items.Contains check skips duplicates, which Enum.GetValues yields when two enum
            // names share one numeric value.
            foreach(KsBrushStyle s in Enum.GetValues(typeof(KsBrushStyle)))
            {
                if (this.Items.Contains(s) == false)
                {
                    this.Items.Add(s);
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            // Index is -1 when there is no item to draw, for example the empty edit area with
            // nothing selected.
            if (e.Index > -1)
            {
                KsBrushStyle style = (KsBrushStyle)this.Items[e.Index];
                KsBrush brush = new KsBrush();
                brush.BrushStyle = style;
                brush.Color = Color.Black;
      
                // The swatch is inset so its outline fits inside the item. Bounds of 100x16 at
                // (0,0) give the rectangle (1,1,97,13), and DrawRectangle then puts the right edge
                // at x=98, still inside the item.
                Rectangle rect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 3, e.Bounds.Height - 3);
                e.Graphics.FillRectangle(brush.Brush, rect);
                e.Graphics.DrawRectangle(Pens.Black, rect);
            }
        }
     
        /// <summary>
        /// 項目のコレクションを取得。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new System.Windows.Forms.ComboBox.ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }
    }

    public class DataGridViewKsBrushStyleEditingControl : KsBrushStyleComboBox, IDataGridViewEditingControl
    {
        private DataGridView EditingControlDataGridViewRec;
        private bool EditingControlValueChangedRec;
        private int EditingControlRowIndexRec;


        /// <summary>
        /// Passes no container, so the base constructor leaves the list empty and AddItems runs
        /// here instead.
        /// </summary>
        public DataGridViewKsBrushStyleEditingControl()
            : base(null)
        {
            this.AddItems();
        }

        #region イベント処理


        /// <summary>
        /// 注意。
        /// このイベントハンドラがないと、値の更新通知がない。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The changed flag and the dirty notice are set before base raises
            // SelectedIndexChanged. EditingControlDataGridView must already be assigned by the
            // grid at this point.
            this.EditingControlValueChanged = true;
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnSelectedIndexChanged(e);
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
                // Gives the enum member's name, such as the ToString of the selected KsBrushStyle,
                // or an empty string when nothing is selected.
                if (this.SelectedItem != null)
                {
                    return this.SelectedItem.ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Non-string values are ignored. A string must be a name or number that Enum.Parse
                // accepts for KsBrushStyle, otherwise Enum.Parse throws.
                string newValue = value as string;
                if (newValue != null)
                {
                    this.SelectedItem = Enum.Parse(typeof(KsBrushStyle), newValue);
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
            // Claims every key, including the arrows, so the grid does not use them for navigation
            // while the combo box is editing.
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
    }
}
