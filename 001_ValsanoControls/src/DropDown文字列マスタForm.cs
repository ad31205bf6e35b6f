/*
 * Popup list for picking a string from a master list. The constructor copies the master's items
 * into the list box and preselects the given value. A click or Return hides the form as a pick,
 * and losing activation hides it as a dismissal. Delete removes the selected string from both the
 * master and the list, and the button reinitializes the master and reloads. The height follows the
 * item count, up to ten rows plus the bottom bar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Valsano.Controls {
    public class DropDown文字列マスタForm : Form {
        private const int VIS_ITEM_COUNT = 10;
        /// <summary>
        /// Scales the button height for the bottom bar, e.g. 20 × 1.2 = 24 pixels.
        /// </summary>
        private const double BTN_ADJ = 1.2;

        private IComboBoxItemマスタ 文字列マスタ;

        private int currentWidth;

        /// <summary>
        /// Set by a click or Return; Deactivate reads it to keep or clear the selection and then
        /// resets it.
        /// </summary>
        private bool picked;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.ListBox listBox;
        private BitButton btnInitialize;
        private LabelGrip labelGrip;

        public DropDown文字列マスタForm(IComboBoxItemマスタ 文字列マスタ, string value): this(文字列マスタ, value, -1) { }
        /// <summary>
        /// A width smaller than the designed width, such as the -1 from the shorter overload, is
        /// ignored. The value is looked up in the master's items, which SetItems copied in the same
        /// order. No match selects the first row, and an empty list leaves nothing selected.
        /// </summary>
        public DropDown文字列マスタForm(IComboBoxItemマスタ 文字列マスタ, string value, int width) {
            InitializeComponent();
            if (this.Width < width) {
                this.Width = width;
            }
            currentWidth = this.Width;
            this.文字列マスタ = 文字列マスタ;
            SetItems();
            if (listBox.Items.Count > 0) {
                int idx = this.文字列マスタ.Items.FindIndex(p => p == value);
                if (idx != -1) {
                    listBox.SelectedIndex = idx;
                    return;
                }
                listBox.SelectedIndex = 0;
            }
        }

        internal int SelectedIndex {
            get {
                return listBox.SelectedIndex;
            }
        }

        internal object SelectedItem {
            get {
                return listBox.SelectedItem;
            }
        }

        /// <summary>
        /// Losing activation without a pick clears the selection before hiding, so a caller reading SelectedIndex
        /// after the form closes sees -1 and can tell a dismissal from a pick.
        /// </summary>
        private void DropDown文字列マスタForm_Deactivate(object sender, EventArgs e) {
            if (!picked) {
                listBox.SelectedIndex = -1;
            }
            picked = false;
            this.Hide();
        }

        private void DropDown文字列マスタForm_Load(object sender, EventArgs e) {
            // Reapplies the width chosen in the constructor, then scrolls the selected row to the
            // top.
            this.Width = currentWidth;
            listBox.TopIndex = listBox.SelectedIndex;
            AdjustDropDownSize();
        }
        private void listBox_Click(object sender, EventArgs e) {
            picked = true;
            this.Hide();
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Return:
                    picked = true;
                    this.Hide();
                    break;
                case Keys.Delete:
                    if (listBox.SelectedItem == null) {
                        return;
                    }
                    // Index and scroll position are taken before removal, and the index is then
                    // clamped to the new last row: deleting index 4 of five rows selects index 3,
                    // and an emptied list gets -1. The top row is restored, or pulled back so the
                    // last page stays full; 12 rows left with top 5 gives top 2.
                    int idx = listBox.SelectedIndex;
                    int topIdx = listBox.TopIndex;
                    文字列マスタ.Items.Remove(listBox.SelectedItem.ToString());
                    listBox.BeginUpdate();
                    listBox.Items.Remove(listBox.SelectedItem);
                    if (listBox.Items.Count - 1 < idx) {
                        idx = listBox.Items.Count - 1;
                    }
                    listBox.SelectedIndex = idx;
                    if (topIdx > listBox.TopIndex) {
                        listBox.TopIndex = topIdx;
                    } else if (listBox.TopIndex + VIS_ITEM_COUNT > listBox.Items.Count) {
                        listBox.TopIndex = Math.Max(listBox.Items.Count - VIS_ITEM_COUNT, 0);
                    }
                    AdjustDropDownSize();
                    listBox.EndUpdate();
                    break;
            }

        }

        private void btnInitialize_Click(object sender, EventArgs e) {
            this.文字列マスタ.Initialize();
            SetItems();
            if (listBox.Items.Count > 0) {
                listBox.SelectedIndex = 0;
            }
            AdjustDropDownSize();
        }

        /// <summary>
        /// Replaces the list contents with a snapshot of the master's items, so the designer's
        /// placeholder entries are gone after the first call.
        /// </summary>
        private void SetItems() {
            listBox.BeginUpdate();
            listBox.Items.Clear();
            listBox.Items.AddRange(文字列マスタ.Items.ToArray());
            listBox.EndUpdate();
        }

        private void AdjustDropDownSize() {
            // BottomBarを表示しており、ボタンに高さがないので計算式に使用してしまうと
            // リストボックスの下にBottomBar分の空白ができてしまうのでボタンの高さを仮定する。
            int btnHeight = (int)(btnInitialize.Height * BTN_ADJ);
            // With ItemHeight 12 and a 24-pixel button allowance, ten or more items give 144 and
            // three items give 60.
            if (listBox.Items.Count >= VIS_ITEM_COUNT) {
                this.Height = listBox.ItemHeight * VIS_ITEM_COUNT + btnHeight;
            } else {
                this.Height = listBox.ItemHeight * listBox.Items.Count + btnHeight;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.labelGrip = new LabelGrip();
            this.btnInitialize = new BitButton(this.components);
            this.listBox = new System.Windows.Forms.ListBox();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.labelGrip);
            this.pnlBottom.Controls.Add(this.btnInitialize);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 124);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(76, 20);
            this.pnlBottom.TabIndex = 1;
            // 
            // labelGrip
            // 
            this.labelGrip.BackColor = System.Drawing.Color.Transparent;
            this.labelGrip.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.labelGrip.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelGrip.Location = new System.Drawing.Point(66, 0);
            this.labelGrip.Name = "labelGrip";
            this.labelGrip.Size = new System.Drawing.Size(10, 20);
            this.labelGrip.TabIndex = 0;
            // 
            // btnInitialize
            // 
            this.btnInitialize.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnInitialize.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnInitialize.Image = null;
            this.btnInitialize.ImageButtonType = BitButton.BUTTON_TYPE.KS_BTN_NONE;
            this.btnInitialize.IsSelectable = false;
            this.btnInitialize.Location = new System.Drawing.Point(0, 0);
            this.btnInitialize.Name = "btnInitialize";
            this.btnInitialize.Size = new System.Drawing.Size(66, 20);
            this.btnInitialize.TabIndex = 0;
            this.btnInitialize.Text = "初期化";
            this.btnInitialize.UseVisualStyleBackColor = true;
            this.btnInitialize.Click += new System.EventHandler(this.btnInitialize_Click);
            // 
            // listBox
            // 
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.ItemHeight = 12;
            this.listBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(76, 124);
            this.listBox.TabIndex = 0;
            this.listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_KeyDown);
            this.listBox.Click += new System.EventHandler(this.listBox_Click);
            // 
            // DropDown文字列マスタForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(76, 144);
            this.ControlBox = false;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(76, 0);
            this.Name = "DropDown文字列マスタForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Deactivate += new System.EventHandler(this.DropDown文字列マスタForm_Deactivate);
            this.Load += new System.EventHandler(this.DropDown文字列マスタForm_Load);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
