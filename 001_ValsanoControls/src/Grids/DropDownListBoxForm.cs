/*
 * Borderless popup form that lets the user pick one string from a list box. The three-argument
 * constructor widens the form if asked, fills the list and preselects the matching item. On Load
 * the selected item is scrolled to the top and the height is fitted to at most ten items. A click
 * or Enter hides the form and keeps the selection; a deactivation at any other time hides it with
 * SelectedIndex set to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// ドロップダウン内に表示するリストボックスフォーム
    /// </summary>
    public partial class DropDownListBoxForm : Form
    {
        /// <summary>
        /// Initial width, 76 from the designer; SetWidth never makes the form narrower than this.
        /// </summary>
        int initWidth = 76;
        /// <summary>
        /// クリックまたはEnterで閉じている間はtrue
        /// </summary>
        bool closingBySelection = false;
        /// <summary>
        /// 初期化
        /// </summary>
        public DropDownListBoxForm()
        {
            InitializeComponent();
            initWidth = this.Width;
            // The default list starts with a single empty item in place of the designer's sample
            // items.
            listBox.Items.Clear();
            listBox.Items.Add("");
        }
        /// <summary>
        /// リストボックスアイテム、幅、値を指定して初期化するコンストラクタ
        /// </summary>
        /// <param name="items">リストボックスアイテム</param>
        /// <param name="value">初期表示アイテム</param>
        /// <param name="width">幅</param>
        public DropDownListBoxForm(List<string> items, string value, int width)
        {
            InitializeComponent();
            SetWidth(width);
            SetListBoxItems(items);
            SetValue(value);
        }
        /// <summary>
        /// リストボックスの幅を変更する
        /// </summary>
        /// <param name="width">リストボックスの幅</param>
        public void SetWidth(int width)
        {
            // Only widening is applied; a width at or below the initial one is ignored.
            if (initWidth < width)
            {
                base.Width = width;
            }
        }
        /// <summary>
        /// リストボックスの初期値を変更する
        /// </summary>
        /// <param name="value">リストボックスの初期値</param>
        public void SetValue(string value)
        {
            if (listBox.Items.Count > 0)
            {
                //listBox値をセット
                listBox.SelectedIndex = 0;
                // The first item is selected as a fallback and then replaced by the first item
                // whose text equals value; an empty list selects nothing.
                int selec = GetItemValuesIndex(value);
                if (selec != -1)
                {
                    listBox.SelectedIndex = selec;
                }
            }
        }
        /// <summary>
        /// リストボックスの値を変更する
        /// </summary>
        /// <param name="items">リストボックスの値</param>
        public void SetListBoxItems(List<string> items)
        {
            listBox.Items.Clear();
            // A null list leaves the list box empty.
            if (items == null)
            {
                return;           
            }
            foreach (string v in items)
            {
                listBox.Items.Add(v);
            }
        }
        /// <summary>
        /// リストボックスの非アクティブ時処理登録、実体
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnDeactivate(object sender, EventArgs e)
        {
            // Deactivation by dismissal clears the selection before hiding; a selection made by
            // click or Enter is kept.
            if (!closingBySelection)
            {
                listBox.SelectedIndex = -1;
            }
            // The form is only hidden, not closed, so it can be shown again with the same items.
            this.Hide();
        }
        /// <summary>
        /// フォームのロード時処理登録、実体
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnActivated(object sender, EventArgs e)
        {
            // The selected item is scrolled to the top before the height is fitted.
            listBox.TopIndex = listBox.SelectedIndex;
            this.AdjustVisibleItems();
        }
        /// <summary>
        /// リストボックスクリック時処理登録、実体
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnListBoxClick(object sender, EventArgs e)
        {
            //マウスのクリックではポップアップウインドウを閉じるように設定
            closingBySelection = true;
            // closingBySelection is true only while Hide runs, so a Deactivate raised during
            // hiding keeps the selection.
            this.Hide();
            closingBySelection = false;
        }
        /// <summary>
        /// リストボックスのキー押下処理登録、実体
        /// </summary>
        /// <param name="sender">送る元</param>
        /// <param name="e">イベント引数</param>
        private void OnListBoxKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    // Enter ends the popup like a click; other keys are left to the list box.
                    closingBySelection = true;
                    this.Hide();
                    closingBySelection = false;
                    break;
            }
        }
        /// <summary>
        /// 値のリストボックスのインデックスを取得する
        /// </summary>
        /// <param name="istValue">リストボックスのインデックスを探す値</param>
        /// <returns>-1もしくは探した値のインデックス</returns>
        private int GetItemValuesIndex(string istValue)
        {
            int ret = -1;

            for (int index = 0; index < listBox.Items.Count; index++)
            {
                // Compares each item's text by ordinal string equality and stops at the first
                // match.
                if (listBox.Items[index].ToString() == istValue)
                {
                    ret = index;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 可視アイテムを整える
        /// </summary>
        private void AdjustVisibleItems()
        {
            // Height fits at most ten items plus 4 pixels. For example, with an item height of 12,
            // three items give 40 and fifteen give 124.
            if (this.listBox.Items.Count >= 10)
            {
                this.Height = listBox.ItemHeight * 10 + 4;
            }

            if (this.listBox.Items.Count < 10)
            {
                this.Height = listBox.ItemHeight * this.listBox.Items.Count + 4;
            }
        }
    }
}
