using System;
using System.Windows.Forms;

using Valsano.Utils.Office.Excel.Interface;



#pragma warning disable 1591 // コメントが無い型またはメンバーの、XML コメントがないことに関する警告を非表示にする

namespace Valsano.Utils.Office.Excel.Control
{
    /// <summary>
    /// カスタムタスクペインに表示するユーザーコントロールを保持するフォームです。
    /// </summary>
    public class UserControlHolder
        : Form
    {

        #region 属性

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region 構築＆削除

        public UserControlHolder()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlHolder));
            this.SuspendLayout();
            // 
            // UserControlHolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(205, 469);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserControlHolder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UserControlHolder_FormClosing);
            this.ResumeLayout(false);
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// カスタムタスクペインのユーザーコントロールを表示する
        /// </summary>
        /// <param name="pane">カスタムタスクペインの情報とユーザーコントロールを持ったオブジェクト</param>
        public void ShowCustomPane(IExcelCustomTaskPane pane)
        {
            if (this.Controls.IndexOf(pane.UserControl) < 0)
            {
                this.Controls.Add(pane.UserControl);
            }
            pane.UserControl.Dock = DockStyle.Fill;
            this.Text = pane.Caption;

            if (!this.Visible)
            {
                this.Visible = true;
            }
        }

        /// <summary>
        /// カスタムタスクペインのユーザーコントロールを非表示にする
        /// </summary>
        /// <param name="pane">カスタムタスクペインの情報とユーザーコントロールを持ったオブジェクト</param>
        public void CloseCustomPane(IExcelCustomTaskPane pane)
        {
            if (this.Visible)
            {
                this.Visible = false;
            }
            //　ユーザーコントロールとの紐付きを解除
            if (this.Controls.IndexOf(pane.UserControl) >= 0)
            {
                this.Controls.Remove(pane.UserControl);
            }

        }
        /// <summary>
        /// カスタムタスクペインのユーザーコントロールを削除する
        /// </summary>
        /// <param name="pane">カスタムタスクペインの情報とユーザーコントロールを持ったオブジェクト</param>
        public void RemoveCustomPane(IExcelCustomTaskPane pane)
        {
            if (this.Controls.IndexOf(pane.UserControl) >= 0)
            {
                this.Controls.Remove(pane.UserControl);
            }
        }

        #endregion

        #region イベントハンドリング

        /// <summary>
        /// フォームを閉じる代わりに非表示にする
        /// </summary>
        private void UserControlHolder_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Visible = false;
        }

        #endregion
    }
}
