namespace ProxySetting
{
    partial class HttpFtpProxySettingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HttpFtpProxySettingForm));
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.btnApply = new DevComponents.DotNetBar.ButtonX();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gbxHttp = new System.Windows.Forms.GroupBox();
            this.tbxHttpProxyPort = new Valsano.Controls.MovEdit(this.components);
            this.tbxHttpProxyHost = new Valsano.Controls.MovEdit(this.components);
            this.lblHttpProxyHost = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.lblHttpProxyPort = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.gbxHttpInput = new System.Windows.Forms.GroupBox();
            this.tbxHttpProxyUsername = new Valsano.Controls.MovEdit(this.components);
            this.tbxHttpProxyPassword = new Valsano.Controls.MovEdit(this.components);
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.lblHttpProxyUsername = new DevComponents.DotNetBar.LabelX();
            this.lblHttpProxyPassword = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.rbtHttpManual = new System.Windows.Forms.RadioButton();
            this.rbtHttpUseSystem = new System.Windows.Forms.RadioButton();
            this.formProvider1 = new Valsano.Controls.FormProvider();
            this.panel2.SuspendLayout();
            this.gbxHttp.SuspendLayout();
            this.gbxHttpInput.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(430, 237);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "閉じる";
            this.btnClose.Click += new System.EventHandler(this.buttonExitClick);
            // 
            // btnApply
            // 
            this.btnApply.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnApply.Location = new System.Drawing.Point(345, 237);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "適用";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.gbxHttp);
            this.panel2.Location = new System.Drawing.Point(12, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(493, 210);
            this.panel2.TabIndex = 6;
            // 
            // gbxHttp
            // 
            this.gbxHttp.Controls.Add(this.tbxHttpProxyPort);
            this.gbxHttp.Controls.Add(this.tbxHttpProxyHost);
            this.gbxHttp.Controls.Add(this.lblHttpProxyHost);
            this.gbxHttp.Controls.Add(this.labelX5);
            this.gbxHttp.Controls.Add(this.lblHttpProxyPort);
            this.gbxHttp.Controls.Add(this.labelX2);
            this.gbxHttp.Controls.Add(this.gbxHttpInput);
            this.gbxHttp.Controls.Add(this.rbtHttpManual);
            this.gbxHttp.Controls.Add(this.rbtHttpUseSystem);
            this.gbxHttp.Location = new System.Drawing.Point(11, 12);
            this.gbxHttp.Name = "gbxHttp";
            this.gbxHttp.Size = new System.Drawing.Size(470, 183);
            this.gbxHttp.TabIndex = 0;
            this.gbxHttp.TabStop = false;
            this.gbxHttp.Text = "HTTPプロトコルで使用するプロキシ設定";
            // 
            // tbxHttpProxyPort
            // 
            this.tbxHttpProxyPort.ExitByDown = null;
            this.tbxHttpProxyPort.ExitByEnter = null;
            this.tbxHttpProxyPort.ExitByLeft = null;
            this.tbxHttpProxyPort.ExitByRight = null;
            this.tbxHttpProxyPort.ExitByUp = null;
            this.tbxHttpProxyPort.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.tbxHttpProxyPort.InputKeyMask = Valsano.Controls.KeyMaskType.mkNumeric;
            this.tbxHttpProxyPort.Location = new System.Drawing.Point(328, 73);
            this.tbxHttpProxyPort.MaxLength = 5;
            this.tbxHttpProxyPort.Name = "tbxHttpProxyPort";
            this.tbxHttpProxyPort.Size = new System.Drawing.Size(62, 21);
            this.tbxHttpProxyPort.TabIndex = 5;
            // 
            // tbxHttpProxyHost
            // 
            this.tbxHttpProxyHost.ExitByDown = null;
            this.tbxHttpProxyHost.ExitByEnter = null;
            this.tbxHttpProxyHost.ExitByLeft = null;
            this.tbxHttpProxyHost.ExitByRight = null;
            this.tbxHttpProxyHost.ExitByUp = null;
            this.tbxHttpProxyHost.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.tbxHttpProxyHost.InputKeyMask = Valsano.Controls.KeyMaskType.mkDefault;
            this.tbxHttpProxyHost.Location = new System.Drawing.Point(121, 73);
            this.tbxHttpProxyHost.Name = "tbxHttpProxyHost";
            this.tbxHttpProxyHost.Size = new System.Drawing.Size(111, 21);
            this.tbxHttpProxyHost.TabIndex = 4;
            // 
            // lblHttpProxyHost
            // 
            this.lblHttpProxyHost.AutoSize = true;
            this.lblHttpProxyHost.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHttpProxyHost.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.lblHttpProxyHost.Location = new System.Drawing.Point(37, 76);
            this.lblHttpProxyHost.Name = "lblHttpProxyHost";
            this.lblHttpProxyHost.Size = new System.Drawing.Size(48, 17);
            this.lblHttpProxyHost.TabIndex = 3;
            this.lblHttpProxyHost.Text = "アドレス";
            // 
            // labelX5
            // 
            this.labelX5.AutoSize = true;
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.labelX5.Location = new System.Drawing.Point(306, 76);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(14, 17);
            this.labelX5.TabIndex = 21;
            this.labelX5.Text = "：";
            // 
            // lblHttpProxyPort
            // 
            this.lblHttpProxyPort.AutoSize = true;
            this.lblHttpProxyPort.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHttpProxyPort.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.lblHttpProxyPort.Location = new System.Drawing.Point(249, 76);
            this.lblHttpProxyPort.Name = "lblHttpProxyPort";
            this.lblHttpProxyPort.Size = new System.Drawing.Size(39, 17);
            this.lblHttpProxyPort.TabIndex = 5;
            this.lblHttpProxyPort.Text = "ポート";
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.labelX2.Location = new System.Drawing.Point(100, 76);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(14, 17);
            this.labelX2.TabIndex = 7;
            this.labelX2.Text = "：";
            // 
            // gbxHttpInput
            // 
            this.gbxHttpInput.Controls.Add(this.tbxHttpProxyUsername);
            this.gbxHttpInput.Controls.Add(this.tbxHttpProxyPassword);
            this.gbxHttpInput.Controls.Add(this.labelX6);
            this.gbxHttpInput.Controls.Add(this.lblHttpProxyUsername);
            this.gbxHttpInput.Controls.Add(this.lblHttpProxyPassword);
            this.gbxHttpInput.Controls.Add(this.labelX4);
            this.gbxHttpInput.Controls.Add(this.labelX1);
            this.gbxHttpInput.Location = new System.Drawing.Point(25, 98);
            this.gbxHttpInput.Name = "gbxHttpInput";
            this.gbxHttpInput.Size = new System.Drawing.Size(424, 69);
            this.gbxHttpInput.TabIndex = 7;
            this.gbxHttpInput.TabStop = false;
            // 
            // tbxHttpProxyUsername
            // 
            this.tbxHttpProxyUsername.ExitByDown = null;
            this.tbxHttpProxyUsername.ExitByEnter = null;
            this.tbxHttpProxyUsername.ExitByLeft = null;
            this.tbxHttpProxyUsername.ExitByRight = null;
            this.tbxHttpProxyUsername.ExitByUp = null;
            this.tbxHttpProxyUsername.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.tbxHttpProxyUsername.InputKeyMask = Valsano.Controls.KeyMaskType.mkDefault;
            this.tbxHttpProxyUsername.Location = new System.Drawing.Point(96, 15);
            this.tbxHttpProxyUsername.Name = "tbxHttpProxyUsername";
            this.tbxHttpProxyUsername.Size = new System.Drawing.Size(111, 21);
            this.tbxHttpProxyUsername.TabIndex = 0;
            // 
            // tbxHttpProxyPassword
            // 
            this.tbxHttpProxyPassword.ExitByDown = null;
            this.tbxHttpProxyPassword.ExitByEnter = null;
            this.tbxHttpProxyPassword.ExitByLeft = null;
            this.tbxHttpProxyPassword.ExitByRight = null;
            this.tbxHttpProxyPassword.ExitByUp = null;
            this.tbxHttpProxyPassword.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.tbxHttpProxyPassword.InputKeyMask = Valsano.Controls.KeyMaskType.mkDefault;
            this.tbxHttpProxyPassword.Location = new System.Drawing.Point(303, 15);
            this.tbxHttpProxyPassword.Name = "tbxHttpProxyPassword";
            this.tbxHttpProxyPassword.PasswordChar = '*';
            this.tbxHttpProxyPassword.Size = new System.Drawing.Size(109, 21);
            this.tbxHttpProxyPassword.TabIndex = 1;
            // 
            // labelX6
            // 
            this.labelX6.AutoSize = true;
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.labelX6.Location = new System.Drawing.Point(75, 19);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(14, 17);
            this.labelX6.TabIndex = 13;
            this.labelX6.Text = "：";
            // 
            // lblHttpProxyUsername
            // 
            this.lblHttpProxyUsername.AutoSize = true;
            this.lblHttpProxyUsername.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHttpProxyUsername.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.lblHttpProxyUsername.Location = new System.Drawing.Point(12, 19);
            this.lblHttpProxyUsername.Name = "lblHttpProxyUsername";
            this.lblHttpProxyUsername.Size = new System.Drawing.Size(66, 17);
            this.lblHttpProxyUsername.TabIndex = 0;
            this.lblHttpProxyUsername.Text = "ユーザー名";
            // 
            // lblHttpProxyPassword
            // 
            this.lblHttpProxyPassword.AutoSize = true;
            this.lblHttpProxyPassword.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHttpProxyPassword.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.lblHttpProxyPassword.Location = new System.Drawing.Point(224, 19);
            this.lblHttpProxyPassword.Name = "lblHttpProxyPassword";
            this.lblHttpProxyPassword.Size = new System.Drawing.Size(60, 17);
            this.lblHttpProxyPassword.TabIndex = 2;
            this.lblHttpProxyPassword.Text = "パスワード";
            // 
            // labelX4
            // 
            this.labelX4.AutoSize = true;
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.labelX4.Location = new System.Drawing.Point(281, 19);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(14, 17);
            this.labelX4.TabIndex = 11;
            this.labelX4.Text = "：";
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("MS UI Gothic", 10F);
            this.labelX1.Location = new System.Drawing.Point(12, 45);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(340, 17);
            this.labelX1.TabIndex = 8;
            this.labelX1.Text = "※ユーザー名、パスワードは必要な場合のみ入力してください。";
            // 
            // rbtHttpManual
            // 
            this.rbtHttpManual.AutoSize = true;
            this.rbtHttpManual.Location = new System.Drawing.Point(17, 50);
            this.rbtHttpManual.Name = "rbtHttpManual";
            this.rbtHttpManual.Size = new System.Drawing.Size(100, 16);
            this.rbtHttpManual.TabIndex = 2;
            this.rbtHttpManual.TabStop = true;
            this.rbtHttpManual.Text = "手動で設定する";
            this.rbtHttpManual.UseVisualStyleBackColor = true;
            // 
            // rbtHttpUseSystem
            // 
            this.rbtHttpUseSystem.AutoSize = true;
            this.rbtHttpUseSystem.Checked = true;
            this.rbtHttpUseSystem.Location = new System.Drawing.Point(17, 26);
            this.rbtHttpUseSystem.Name = "rbtHttpUseSystem";
            this.rbtHttpUseSystem.Size = new System.Drawing.Size(185, 16);
            this.rbtHttpUseSystem.TabIndex = 1;
            this.rbtHttpUseSystem.TabStop = true;
            this.rbtHttpUseSystem.Text = "システムのプロキシ設定を使用する";
            this.rbtHttpUseSystem.UseVisualStyleBackColor = true;
            this.rbtHttpUseSystem.CheckedChanged += new System.EventHandler(this.HTTPSettingModeRBClickEvent);
            // 
            // HttpFtpProxySettingForm
            // 
            this.formProvider1.SetAutoIcon(this, true);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(517, 275);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.panel2);
            this.DoubleBuffered = true;
            this.formProvider1.SetFixMinimumSize(this, true);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "HttpFtpProxySettingForm";
            this.formProvider1.SetRegistWinPos(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "デキスパートプロキシ設定";
            this.panel2.ResumeLayout(false);
            this.gbxHttp.ResumeLayout(false);
            this.gbxHttp.PerformLayout();
            this.gbxHttpInput.ResumeLayout(false);
            this.gbxHttpInput.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnClose;
        protected DevComponents.DotNetBar.ButtonX btnApply;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox gbxHttp;
        private DevComponents.DotNetBar.LabelX lblHttpProxyHost;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.LabelX lblHttpProxyPort;
        private DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.GroupBox gbxHttpInput;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.LabelX lblHttpProxyUsername;
        private DevComponents.DotNetBar.LabelX lblHttpProxyPassword;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX1;
        private System.Windows.Forms.RadioButton rbtHttpManual;
        private System.Windows.Forms.RadioButton rbtHttpUseSystem;
        private Valsano.Controls.MovEdit tbxHttpProxyPort;
        private Valsano.Controls.MovEdit tbxHttpProxyHost;
        private Valsano.Controls.MovEdit tbxHttpProxyUsername;
        private Valsano.Controls.MovEdit tbxHttpProxyPassword;
        private Valsano.Controls.FormProvider formProvider1;
    }
}
