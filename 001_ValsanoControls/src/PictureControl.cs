/*
 * Shows an image, or an empty box of a fixed size, inside a grey panel, shrinking it to fit and
 * centering it. Setting Image or ImageLocation, or resizing the panel, calls ResizePictureBox,
 * which asks GetImageScale for a scale (built from GetFitScale) and then sizes and places the
 * inner PictureBox. The fields image and picfixSize are shared by all three methods: the image's
 * size is used when there is one, otherwise PictureFixSize. Paint and mouse events of the inner
 * box are re-raised as this control's own events.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace Valsano.Controls
{
	/// <summary>
	/// ピクチャーパネル
	/// </summary>
	public class PictureControl : UserControl
	{
		/// <summary>
		/// ピクチャーパネルを初期化します。
		/// </summary>
		public PictureControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// PicturBox
		/// </summary>
		[Description("PicturBoxの描画タイミング")]
		[Category("表示")]
		public event PaintEventHandler PicturePaint;

		/// <summary>
		/// PicturBox
		/// </summary>
		[Description("PicturBoxのMouseDownタイミング")]
		[Category("マウス")]
		public event MouseEventHandler PictureMouseDown;

		/// <summary>
		/// PicturBox
		/// </summary>
		[Description("PicturBoxのMouseMoveタイミング")]
		[Category("マウス")]
		public event MouseEventHandler PictureMouseMove;

		/// <summary>
		/// PicturBox
		/// </summary>
		[Description("PicturBoxのMouseUpタイミング")]
		[Category("マウス")]
		public new event MouseEventHandler PictureMouseUp;

		#region PictureControl プロパティ
		/// <summary>
		/// Kept separately from the PictureBox so the layout code can read the image's size;
		/// ImageLocation writes it as well.
		/// </summary>
		private Image image;
		private double imageScale = 1;
		/// <summary>
		/// Used as the layout size only while no image is set; Size.Empty (0, 0) counts as "no
		/// fixed size".
		/// </summary>
		private Size picfixSize = Size.Empty;
		private string imageLocation;

		/// <summary>
		/// PictureBox
		/// </summary>
		[Browsable(false)]
		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				this.PictureBox.Image = value;
				ResizePictureBox();
			}
		}

		[Browsable(false)]
		public string ImageLocation
		{
			get
			{
				return imageLocation;
			}
			set
			{
				imageLocation = value;
				if (string.IsNullOrEmpty(value))
				{
					image = null;
				}
				else
				{
					//File ロケーションのソースを一時的にロックしてみる。
					FileStream fs = new FileStream(value, FileMode.Open, FileAccess.Read);
					// The loaded image is copied into a new Bitmap because GDI+ needs a stream to
					// stay open for the life of an image made from it; the copy lets the stream be
					// closed, so the file is no longer held open.
					using (Image loaded = Image.FromStream(fs)) image = new Bitmap(loaded);
					fs.Close();
				}
				this.PictureBox.Image = image;
				ResizePictureBox();
			}
		}

		/// <summary>
		/// PictureBox
		/// </summary>
		[Bindable(false)]
		public PictureBox PictureBox
		{
			get { return pbxImage; }
		}

		/// <summary>
		/// PictureBox
		/// </summary>
		[Bindable(false)]
		public double ImageScale
		{
			get { return imageScale; }
		}

		/// <summary>
		/// PictureBox
		/// </summary>
		[Bindable(false)]
		public Size PictureFixSize
		{
			get { return picfixSize; }
			// Setting this does not re-layout; the new size is used on the next ResizePictureBox,
			// for example after a resize or an Image assignment.
			set { picfixSize = value; }
		}

		/// <summary>
		/// Hides the base method so that one call repaints both the panel and the inner box.
		/// </summary>
		public new void Invalidate()
		{
			base.Invalidate();
			this.PictureBox.Invalidate();
		}

		/// <summary>
		/// PictureBox
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			ResizePictureBox();
		}

		/// <summary>
		/// PictureBox
		/// </summary>
		private void ResizePictureBox()
		{
			// The scale must be computed before the box is sized, since the size below multiplies
			// by it.
			imageScale = GetImageScale();	//画像拡大率/縮小率を算出する。

			if (this.image == null && picfixSize.IsEmpty)
			{
				this.pbxImage.Width = this.ClientSize.Width;
				this.pbxImage.Height = this.ClientSize.Height;
				this.pbxImage.Left = 0;
				this.pbxImage.Top = 0;
				this.AutoScroll = false;
			}
			else
			{
				Size fixSize;
				if (this.image == null) fixSize = picfixSize;
				else fixSize = this.image.Size;

				// Example: a 400x300 image in a 200x200 client has scale 0.5, giving a 200x150
				// box; the Min keeps the box inside the client.
				this.pbxImage.Width = (int)System.Math.Min(fixSize.Width * imageScale, this.ClientSize.Width);
				this.pbxImage.Height = (int)System.Math.Min(fixSize.Height * imageScale, this.ClientSize.Height);

				// Centres the box: with the example above, top = (200 - 150) / 2 = 25 and left =
				// 0.
				int top = (this.ClientSize.Height - this.pbxImage.Height) / 2;
				int left = (this.ClientSize.Width - this.pbxImage.Width) / 2;
				if (top < 0) top = this.AutoScrollPosition.Y;
				if (left < 0) left = this.AutoScrollPosition.X;
				this.pbxImage.Left = left;
				this.pbxImage.Top = top;
				this.AutoScroll = false;
			}

			this.pbxImage.Invalidate();
		}

		/// <summary>
		/// 画像を縮小するための画像倍率を取得します。
		/// </summary>
		/// <returns></returns>
		private double GetFitScale()
		{
			Size fixSize;
			if (this.image == null) fixSize = picfixSize;
			else fixSize = this.image.Size;
			// Returns 1 when there is nothing to size or the content already fits, so small images
			// are never enlarged.
			if ((this.image == null && picfixSize.IsEmpty) || (fixSize.Width <= this.ClientSize.Width && fixSize.Height <= this.ClientSize.Height))
			{
				return 1;		//原画像以下の時は画像倍率は1倍固定で正しい余白を算出
			}
			else
			{
				// The smaller ratio makes both sides fit: 400x300 in 200x200 gives min(0.5, 0.667)
				// = 0.5.
				return System.Math.Min(
					(double)this.ClientSize.Width / (double)fixSize.Width,
					(double)this.ClientSize.Height / (double)fixSize.Height);
			}
		}

		/// <summary>
		/// 現在のパネルサイズにベストフィットする画像倍率を取得します。
		/// </summary>
		/// <returns></returns>
		private double GetImageScale()
		{
			if (this.image == null && picfixSize.IsEmpty)
			{
				return 1;
			}

			Size fixSize;
			if (this.image == null) fixSize = picfixSize;
			else fixSize = this.image.Size;

			double sclW, sclH, sclMin;

			// Both operands are int, so the division truncates: 200 / 400 gives 0, and 800 / 400
			// gives 2, which is capped to 1. Each factor is therefore 0 or 1.
			sclW = System.Math.Min(this.ClientSize.Width / fixSize.Width, 1);
			sclH = System.Math.Min(this.ClientSize.Height / fixSize.Height, 1);
			sclMin = System.Math.Min(sclW, sclH);									//余白が一定以上表示されるようにAutoSizeとスケールを合わせる。
			// The Max lets GetFitScale decide whenever a side overflows: 400x300 in 200x200 gives
			// max(0, 0.5) = 0.5, while a 100x100 image in 200x200 gives max(1, 1) = 1.
			return System.Math.Max(sclMin, this.GetFitScale());			//余白は原画像以上大きくならないようにする。
		}
		#endregion

		#region PictureControl イベント

		/// <summary>
		/// Each handler forwards the inner PictureBox as sender, so subscribers get coordinates
		/// relative to that box, not to this panel.
		/// </summary>
		private void pbxImage_Paint(object sender, PaintEventArgs e)
		{
			if (this.PicturePaint != null) this.PicturePaint(sender, e);
		}

		private void pbxImage_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.PictureMouseDown != null) this.PictureMouseDown(sender, e);
		}

		private void pbxImage_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.PictureMouseMove != null) this.PictureMouseMove(sender, e);
		}

		private void pbxImage_MouseUp(object sender, MouseEventArgs e)
		{
			if (this.PictureMouseUp != null) this.PictureMouseUp(sender, e);
		}
		#endregion

		#region デザインコントロール部分
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// このメソッドはデザイナでしか使用できません。
		/// コードエディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.pbxImage = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbxImage)).BeginInit();
			this.SuspendLayout();
			// 
			// pbxImage
			// 
			this.pbxImage.BackColor = System.Drawing.Color.White;
			this.pbxImage.Location = new System.Drawing.Point(34, 34);
			this.pbxImage.Name = "pbxImage";
			this.pbxImage.Size = new System.Drawing.Size(113, 100);
			this.pbxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbxImage.TabIndex = 0;
			this.pbxImage.TabStop = false;
			this.pbxImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbxImage_MouseDown);
			this.pbxImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbxImage_MouseMove);
			this.pbxImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxImage_Paint);
			this.pbxImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbxImage_MouseUp);
			// 
			// PictureControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.Color.Gray;
			this.Controls.Add(this.pbxImage);
			this.Name = "PictureControl";
			this.Size = new System.Drawing.Size(190, 169);
			((System.ComponentModel.ISupportInitialize)(this.pbxImage)).EndInit();
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created and wired to the four forwarding handlers in InitializeComponent; the PictureBox
		/// property exposes this same instance.
		/// </summary>
		private System.Windows.Forms.PictureBox pbxImage;
		#endregion
	}
}
