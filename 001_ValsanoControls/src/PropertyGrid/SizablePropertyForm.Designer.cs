using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls.PropertyGrid
{
    public partial class SizablePropertyForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Protected so subclasses can put their content in pnlMain.
        /// </summary>
        protected Panel pnlBottom;
        private PictureBox pbxGrip;

        protected Panel pnlMain;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SizablePropertyForm));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pbxGrip = new System.Windows.Forms.PictureBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrip)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pbxGrip);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 136);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(160, 20);
            this.pnlBottom.TabIndex = 3;
            // 
            // pbxGrip
            // 
            this.pbxGrip.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.pbxGrip.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbxGrip.Image = ((System.Drawing.Image)(resources.GetObject("pbxGrip.Image")));
            this.pbxGrip.Location = new System.Drawing.Point(0, 0);
            this.pbxGrip.Name = "pbxGrip";
            this.pbxGrip.Size = new System.Drawing.Size(20, 20);
            this.pbxGrip.TabIndex = 0;
            this.pbxGrip.TabStop = false;
            this.pbxGrip.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbxGrip_MouseMove);
            this.pbxGrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbxGrip_MouseDown);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(160, 136);
            this.pnlMain.TabIndex = 4;
            // 
            // SizablePropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(160, 156);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SizablePropertyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "SizablePropertyForm";
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrip)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
