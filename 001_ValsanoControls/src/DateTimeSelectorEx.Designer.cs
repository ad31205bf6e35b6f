using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls {
	public partial class DateTimeSelectorEx {

		protected override void Dispose( bool disposing ) {
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}
		
		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。 
		/// </summary> 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeSelectorEx));
            this.panel月日 = new System.Windows.Forms.Panel();
            this.integerInput日 = new IntMovEditEx(this.components);
            this.integerInput月 = new IntMovEditEx(this.components);
            this.label年 = new DevComponents.DotNetBar.LabelX();
            this.bitButton1 = new BitButton(this.components);
            this.label日 = new DevComponents.DotNetBar.LabelX();
            this.label月 = new DevComponents.DotNetBar.LabelX();
            this.cbx元号 = new System.Windows.Forms.ComboBox();
            this.panel年 = new System.Windows.Forms.Panel();
            this.lbl平成 = new DevComponents.DotNetBar.LabelX();
            this.integerInput西暦 = new IntMovEditEx(this.components);
            this.integerInput和暦 = new IntMovEditEx(this.components);
            this.panel月日.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput日)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput月)).BeginInit();
            this.panel年.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput西暦)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput和暦)).BeginInit();
            this.SuspendLayout();
            // 
            // panel月日
            // 
            this.panel月日.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel月日.Controls.Add(this.integerInput日);
            this.panel月日.Controls.Add(this.integerInput月);
            this.panel月日.Controls.Add(this.label年);
            this.panel月日.Controls.Add(this.bitButton1);
            this.panel月日.Controls.Add(this.label日);
            this.panel月日.Controls.Add(this.label月);
            this.panel月日.Location = new System.Drawing.Point(78, 0);
            this.panel月日.Name = "panel月日";
            this.panel月日.Size = new System.Drawing.Size(142, 26);
            this.panel月日.TabIndex = 1;
            // 
            // integerInput日
            // 
            this.integerInput日.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.integerInput日.ExitByDown = null;
            this.integerInput日.ExitByEnter = null;
            this.integerInput日.ExitByLeft = null;
            this.integerInput日.ExitByRight = null;
            this.integerInput日.ExitByUp = null;
            this.integerInput日.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.integerInput日.InputKeyMask = Valsano.Controls.KeyMaskType.mkNumeric;
            this.integerInput日.Location = new System.Drawing.Point(68, 3);
            this.integerInput日.Maximum = 31;
            this.integerInput日.MaxLength = 2;
            this.integerInput日.Minimum = 1;
            this.integerInput日.Name = "integerInput日";
            this.integerInput日.Size = new System.Drawing.Size(19, 19);
            this.integerInput日.TabIndex = 3;
            this.integerInput日.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.integerInput日.Value = null;
            this.integerInput日.空白モード = false;
            this.integerInput日.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.integerInput日.Leave += new System.EventHandler(this.commonLeave);
            // 
            // integerInput月
            // 
            this.integerInput月.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.integerInput月.ExitByDown = null;
            this.integerInput月.ExitByEnter = this.integerInput日;
            this.integerInput月.ExitByLeft = null;
            this.integerInput月.ExitByRight = null;
            this.integerInput月.ExitByUp = null;
            this.integerInput月.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.integerInput月.InputKeyMask = Valsano.Controls.KeyMaskType.mkNumeric;
            this.integerInput月.Location = new System.Drawing.Point(22, 3);
            this.integerInput月.Maximum = 12;
            this.integerInput月.MaxLength = 2;
            this.integerInput月.Minimum = 1;
            this.integerInput月.Name = "integerInput月";
            this.integerInput月.Size = new System.Drawing.Size(19, 19);
            this.integerInput月.TabIndex = 2;
            this.integerInput月.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.integerInput月.Value = null;
            this.integerInput月.空白モード = false;
            this.integerInput月.Leave += new System.EventHandler(this.commonLeave);
            // 
            // label年
            // 
            this.label年.Anchor = System.Windows.Forms.AnchorStyles.Left;
            // 
            // 
            // 
            this.label年.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label年.Location = new System.Drawing.Point(0, 4);
            this.label年.Name = "label年";
            this.label年.Size = new System.Drawing.Size(19, 16);
            this.label年.TabIndex = 1;
            this.label年.Text = "年";
            // 
            // bitButton1
            // 
            this.bitButton1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.bitButton1.Image = ((System.Drawing.Image)(resources.GetObject("bitButton1.Image")));
            this.bitButton1.Location = new System.Drawing.Point(112, 0);
            this.bitButton1.Name = "bitButton1";
            this.bitButton1.Size = new System.Drawing.Size(30, 26);
            this.bitButton1.TabIndex = 4;
            this.bitButton1.UseVisualStyleBackColor = true;
            this.bitButton1.Click += new System.EventHandler(this.bitButton1_Click);
            // 
            // label日
            // 
            this.label日.Anchor = System.Windows.Forms.AnchorStyles.Left;
            // 
            // 
            // 
            this.label日.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label日.Location = new System.Drawing.Point(94, 4);
            this.label日.Name = "label日";
            this.label日.Size = new System.Drawing.Size(19, 16);
            this.label日.TabIndex = 5;
            this.label日.Text = "日";
            // 
            // label月
            // 
            this.label月.Anchor = System.Windows.Forms.AnchorStyles.Left;
            // 
            // 
            // 
            this.label月.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label月.Location = new System.Drawing.Point(48, 4);
            this.label月.Name = "label月";
            this.label月.Size = new System.Drawing.Size(19, 16);
            this.label月.TabIndex = 3;
            this.label月.Text = "月";
            // 
            // cbx元号
            // 
            this.cbx元号.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbx元号.FormattingEnabled = true;
            this.cbx元号.Location = new System.Drawing.Point(0, 2);
            this.cbx元号.Name = "cbx元号";
            this.cbx元号.Size = new System.Drawing.Size(49, 20);
            this.cbx元号.TabIndex = 0;
            this.cbx元号.SelectedIndexChanged += new System.EventHandler(this.元号Changed);
            // 
            // panel年
            // 
            this.panel年.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.panel年.Controls.Add(this.lbl平成);
            this.panel年.Controls.Add(this.cbx元号);
            this.panel年.Controls.Add(this.integerInput西暦);
            this.panel年.Controls.Add(this.integerInput和暦);
            this.panel年.Location = new System.Drawing.Point(0, 0);
            this.panel年.Name = "panel年";
            this.panel年.Size = new System.Drawing.Size(78, 26);
            this.panel年.TabIndex = 0;
            // 
            // lbl平成
            // 
            // 
            // 
            // 
            this.lbl平成.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbl平成.Location = new System.Drawing.Point(0, 5);
            this.lbl平成.Name = "lbl平成";
            this.lbl平成.Size = new System.Drawing.Size(31, 16);
            this.lbl平成.TabIndex = 8;
            this.lbl平成.Text = "平成";
            this.lbl平成.Visible = false;
            // 
            // integerInput西暦
            // 
            this.integerInput西暦.ExitByDown = null;
            this.integerInput西暦.ExitByEnter = this.integerInput月;
            this.integerInput西暦.ExitByLeft = null;
            this.integerInput西暦.ExitByRight = null;
            this.integerInput西暦.ExitByUp = null;
            this.integerInput西暦.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.integerInput西暦.InputKeyMask = Valsano.Controls.KeyMaskType.mkNumeric;
            this.integerInput西暦.Location = new System.Drawing.Point(0, 3);
            this.integerInput西暦.Maximum = 9999;
            this.integerInput西暦.MaxLength = 4;
            this.integerInput西暦.Minimum = 1926;
            this.integerInput西暦.Name = "integerInput西暦";
            this.integerInput西暦.Size = new System.Drawing.Size(30, 19);
            this.integerInput西暦.TabIndex = 0;
            this.integerInput西暦.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.integerInput西暦.Value = null;
            this.integerInput西暦.空白モード = false;
            this.integerInput西暦.Leave += new System.EventHandler(this.西暦Leave);
            // 
            // integerInput和暦
            // 
            this.integerInput和暦.ExitByDown = null;
            this.integerInput和暦.ExitByEnter = this.integerInput月;
            this.integerInput和暦.ExitByLeft = null;
            this.integerInput和暦.ExitByRight = null;
            this.integerInput和暦.ExitByUp = null;
            this.integerInput和暦.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.integerInput和暦.InputKeyMask = Valsano.Controls.KeyMaskType.mkNumeric;
            this.integerInput和暦.Location = new System.Drawing.Point(53, 3);
            this.integerInput和暦.Maximum = 99;
            this.integerInput和暦.MaxLength = 2;
            this.integerInput和暦.Minimum = 1;
            this.integerInput和暦.Name = "integerInput和暦";
            this.integerInput和暦.Size = new System.Drawing.Size(19, 19);
            this.integerInput和暦.TabIndex = 1;
            this.integerInput和暦.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.integerInput和暦.Value = null;
            this.integerInput和暦.Visible = false;
            this.integerInput和暦.空白モード = false;
            this.integerInput和暦.Leave += new System.EventHandler(this.和暦Leave);
            // 
            // DateTimeSelectorEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel年);
            this.Controls.Add(this.panel月日);
            this.Name = "DateTimeSelectorEx";
            this.Size = new System.Drawing.Size(221, 26);
            this.Leave += new System.EventHandler(this.全体Leave);
            this.panel月日.ResumeLayout(false);
            this.panel月日.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput日)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput月)).EndInit();
            this.panel年.ResumeLayout(false);
            this.panel年.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput西暦)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput和暦)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
