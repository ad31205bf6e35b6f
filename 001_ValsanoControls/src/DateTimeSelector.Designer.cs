using System;
using DevComponents.DotNetBar;
using System.Drawing;

namespace Valsano.Controls
{
    partial class DateTimeSelector
    {
        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private IntMovEdit 和年;
        private LabelX lbl月;
        private LabelX lbl年;
        private IntMovEdit 月;
        private LabelX lbl日;
        private IntMovEdit 日;
        private LabelX lbl和暦;
        private IntMovEdit 西暦;
        private BitButton カレンダー表示ボタン;
        private System.Windows.Forms.Panel 桁部;
        private System.Windows.Forms.Panel panel2;

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッド内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeSelector));
            this.桁部 = new System.Windows.Forms.Panel();
            this.月 = new IntMovEdit(this.components);
            this.日 = new IntMovEdit(this.components);
            this.lbl年 = new LabelX();
            this.カレンダー表示ボタン = new BitButton(this.components);
            this.lbl日 = new LabelX();
            this.lbl月 = new LabelX();
            this.西暦 = new IntMovEdit(this.components);
            this.和年 = new IntMovEdit(this.components);
            this.lbl和暦 = new LabelX();
            this.panel2 = new System.Windows.Forms.Panel();
            this.桁部.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.月)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.日)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.西暦)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.和年)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.桁部.Controls.Add(this.月);
            this.桁部.Controls.Add(this.lbl年);
            this.桁部.Controls.Add(this.日);
            this.桁部.Controls.Add(this.カレンダー表示ボタン);
            this.桁部.Controls.Add(this.lbl日);
            this.桁部.Controls.Add(this.lbl月);

            this.桁部.Location = new System.Drawing.Point(60, 0);
            this.桁部.Name = "panel1";
            this.桁部.Size = new System.Drawing.Size(142, 24);
            this.桁部.TabIndex = 3;

            // 
            // integerInput月
            // 
            this.月.ExitByDown = null;
            this.月.ExitByEnter = this.日;
            this.月.ExitByLeft = null;
            this.月.ExitByRight = null;
            this.月.ExitByUp = null;
            this.月.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.月.InputKeyMask = KeyMaskType.mkNumeric;
            this.月.Location = new System.Drawing.Point(21, 3);
            this.月.Maximum = 12;
            this.月.MaxLength = 2;
            this.月.Minimum = 1;
            this.月.Name = "integerInput月";
            this.月.Size = new System.Drawing.Size(25, 19);
            this.月.TabIndex = 1;
            this.月.Text = "1";
            this.月.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.月.Value = 1;
            this.月.Leave += new System.EventHandler(this.月_Leave);
            // 
            // integerInput日
            // 
            this.日.ExitByDown = null;
            this.日.ExitByEnter = null;
            this.日.ExitByLeft = null;
            this.日.ExitByRight = null;
            this.日.ExitByUp = null;
            this.日.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.日.InputKeyMask = KeyMaskType.mkNumeric;
            this.日.Location = new System.Drawing.Point(67, 3);
            this.日.Maximum = 31;
            this.日.MaxLength = 2;
            this.日.Minimum = 1;
            this.日.Name = "integerInput日";

            this.日.Size = new System.Drawing.Size(25, 19);
            this.日.TabIndex = 3;
            this.日.Text = "1";
            this.日.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.日.Value = 1;
            this.日.Leave += new System.EventHandler(this.日_Leave);
            // 
            // labelX2
            // 
            this.lbl年.AutoSize = true;
            this.lbl年.Location = new System.Drawing.Point(1, 5);
            this.lbl年.Name = "labelX2";
            this.lbl年.Size = new System.Drawing.Size(19, 16);
            this.lbl年.TabIndex = 0;
            this.lbl年.Text = "年";
            // 
            // カレンダー表示ボタン
            // 
            this.カレンダー表示ボタン.Image = ((System.Drawing.Image)(resources.GetObject("bitButton1.Image")));
            this.カレンダー表示ボタン.ImageButtonType = BitButton.BUTTON_TYPE.KS_BTN_NONE;
            this.カレンダー表示ボタン.Location = new System.Drawing.Point(112, -1);
            this.カレンダー表示ボタン.Name = "bitButton1";
            this.カレンダー表示ボタン.Size = new System.Drawing.Size(30, 25);
            this.カレンダー表示ボタン.TabIndex = 5;
            this.カレンダー表示ボタン.UseVisualStyleBackColor = true;
            this.カレンダー表示ボタン.Click += new System.EventHandler(this.カレンダー表示イベント);
            // 
            // labelX4
            // 
            this.lbl日.AutoSize = true;
            this.lbl日.Location = new System.Drawing.Point(93, 5);
            this.lbl日.Name = "labelX4";
            this.lbl日.Size = new System.Drawing.Size(19, 16);
            this.lbl日.TabIndex = 4;
            this.lbl日.Text = "日";
            // 
            // labelX3
            // 
            this.lbl月.AutoSize = true;
            this.lbl月.Location = new System.Drawing.Point(47, 5);
            this.lbl月.Name = "labelX3";
            this.lbl月.Size = new System.Drawing.Size(19, 16);
            this.lbl月.TabIndex = 2;
            this.lbl月.Text = "月";
            // 
            // integerInput西暦
            // 
            this.西暦.ExitByDown = null;
            this.西暦.ExitByEnter = this.月;
            this.西暦.ExitByLeft = null;
            this.西暦.ExitByRight = null;
            this.西暦.ExitByUp = null;
            this.西暦.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.西暦.InputKeyMask = KeyMaskType.mkNumeric;
            this.西暦.Location = new System.Drawing.Point(10, 3);
            this.西暦.Maximum = 2087;
            this.西暦.MaxLength = 4;
            this.西暦.Minimum = 1989;
            this.西暦.Name = "integerInput西暦";
            this.西暦.Size = new System.Drawing.Size(37, 19);
            this.西暦.TabIndex = 2;
            this.西暦.Text = "2008";
            this.西暦.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.西暦.Value = 2008;
            this.西暦.Leave += new System.EventHandler(this.西暦_Leave);
            // 
            // integerInput和暦
            // 
            this.和年.ExitByDown = null;
            this.和年.ExitByEnter = this.月;
            this.和年.ExitByLeft = null;
            this.和年.ExitByRight = null;
            this.和年.ExitByUp = null;
            this.和年.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.和年.InputKeyMask = KeyMaskType.mkNumeric;
            this.和年.Location = new System.Drawing.Point(32, 3);
            this.和年.Maximum = 99;
            this.和年.MaxLength = 3;
            this.和年.Minimum = 1;
            this.和年.Name = "integerInput和暦";
            this.和年.Size = new System.Drawing.Size(25, 19);
            this.和年.TabIndex = 1;
            this.和年.Text = "20";
            this.和年.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.和年.Value = 20;
            this.和年.Visible = false;
            this.和年.Leave += new System.EventHandler(this.和年_Leave);
            // 
            // lbl和暦
            // 
            this.lbl和暦.AutoSize = true;
            this.lbl和暦.Location = new System.Drawing.Point(0, 4);
            this.lbl和暦.Name = "lbl和暦";
            this.lbl和暦.Size = new System.Drawing.Size(31, 16);
            this.lbl和暦.TabIndex = 0;
            this.lbl和暦.Text = "平成";
            this.lbl和暦.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.西暦);
            this.panel2.Controls.Add(this.lbl和暦);
            this.panel2.Controls.Add(this.和年);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(60, 24);
            this.panel2.TabIndex = 0;
            // 
            // DateTimeSelecter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.桁部);
            this.Name = "DateTimeSelecter";
            this.Size = new System.Drawing.Size(202, 26);
            this.桁部.ResumeLayout(false);
            this.桁部.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.月)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.日)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.西暦)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.和年)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 日付入力タイプ
        /// </summary>
        public enum 日付入力タイプ
        {
            /// <summary>
            /// 西暦
            /// </summary>
            西暦,
            /// <summary>
            /// 和暦
            /// </summary>
            和暦
        }


        #endregion

        #endregion
    }
}
