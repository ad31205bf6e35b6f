/*
 * Shows an image at its natural size in a fixed, centered window. The window closes on a click on
 * the form or the picture, when it loses activation, or on Escape.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Valsano.Controls.PropertyGrid
{
    public class ImagePreviewForm : DevComponents.DotNetBar.Office2007Form
    {
        #region メンバー変数

        Image m_Image;

        #endregion

        public ImagePreviewForm(Image image)
        {
            m_Image = image;
            this.InitializeComponent();
            // Handlers are attached after InitializeComponent because pboxPreview only exists from
            // then on. Deactivate closes the preview once the user switches to another window.
            this.Click += new EventHandler(ImagePreviewForm_Click);
            this.Deactivate += new EventHandler(ImagePreviewForm_Click);
            this.pboxPreview.Click += new EventHandler(ImagePreviewForm_Click);
            int margin = 12;
            this.pboxPreview.ClientSize = new Size(image.Width, image.Height);
            this.pboxPreview.Image = image;
            // The client area is the picture size plus its offset plus the margin on the far
            // sides. A 300x200 image at offset (12, 12) gives a 324x224 client area.
            this.ClientSize = new Size(this.pboxPreview.Width + margin + this.pboxPreview.Location.X, this.pboxPreview.Height + margin + this.pboxPreview.Location.Y);
        }

        #region イベント定義

        void ImagePreviewForm_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void ImagePreviewForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyData must equal Escape exactly, so Escape pressed with a modifier held does not
            // close the form.
            if (e.KeyData == System.Windows.Forms.Keys.Escape)
            {
                this.Close();
            }
        }

        #endregion

        #region プライベート メソッド

        #region protected override void Dispose(bool disposing)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region private void InitializeComponent()

        private void InitializeComponent()
        {
            this.pboxPreview = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pboxPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // pboxPreview
            // 
            this.pboxPreview.Location = new System.Drawing.Point(12, 12);
            this.pboxPreview.Name = "pboxPreview";
            this.pboxPreview.Size = new System.Drawing.Size(750, 439);
            this.pboxPreview.TabIndex = 0;
            this.pboxPreview.TabStop = false;
            // 
            // ImagePreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 463);
            this.Controls.Add(this.pboxPreview);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImagePreviewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "プレビュー";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImagePreviewForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pboxPreview)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components;

        System.Windows.Forms.PictureBox pboxPreview;

        #endregion

        #endregion
    }
}
