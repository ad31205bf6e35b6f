/*
 * Hosts a picture box inside a scrolling user control and re-raises the picture box's paint and
 * mouse events as the control's own events. The scroll offset is kept as positive numbers. With
 * AutoScroll on, it maps to AutoScrollPosition; with it off, the picture box is moved to the
 * negated offset. DoHScroll and DoVScroll change one axis, keep the other, and then report the new
 * value. The nested picture box passes horizontal and vertical scroll messages to its parent, so
 * scrolling is handled by the container.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valsano.Drawing;

namespace Valsano.Controls
{
	public class PictureScrollableControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		private ScrollForwardingPictureBox pbxImage;
		/// <summary>
		/// Kept alongside pbxImage.Image; the Image getter returns this field, not the picture
		/// box's value.
		/// </summary>
		private System.Drawing.Image m_image;
		private MouseWheelProvider mouseWheelProvider;

		#region Event

		public PictureScrollableControl()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			// The other picture box events are wired in InitializeComponent; the wheel is attached
			// here so that PictureMouseWheel is raised.
			pbxImage.MouseWheel += new MouseEventHandler(pbx_MouseWheel);
		}

		/// <summary>
		/// 描画タイミング
		/// </summary>
		[Category("表示"),
		Description("PicturBoxの描画タイミング")]
		public event PaintEventHandler PicturePaint;


		/// <summary>
		/// PicturBoxのMouseDownタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseDownタイミング")]
		public event MouseEventHandler PictureMouseDown;

		/// <summary>
		/// PicturBoxのMouseMoveタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseMoveタイミング")]
		public event System.Windows.Forms.MouseEventHandler PictureMouseMove;

		/// <summary>
		/// PicturBoxのMouseUpタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseUpタイミング")]
		public event System.Windows.Forms.MouseEventHandler PictureMouseUp;

		/// <summary>
		/// PicturBoxのMouseDoubleClickタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのPictureMouseDoubleClickタイミング")]
		public event MouseEventHandler PictureMouseDoubleClick;

		/// <summary>
		/// PicturBoxのMouseEnterタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseEnterタイミング")]
		public event System.EventHandler PictureMouseEnter;

		/// <summary>
		/// PicturBoxのMouseLeaveタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseLeaveタイミング")]
		public event System.EventHandler PictureMouseLeave;

		/// <summary>
		/// PictureBoxのMouseWheelタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseWheelタイミング")]
		public event System.Windows.Forms.MouseEventHandler PictureMouseWheel;

		/// <summary>
		/// PanelのMouseWheelタイミング
		/// </summary>
		[Category("マウス"),
		Description("PicturBoxのMouseWheelタイミング")]
		public event System.Windows.Forms.MouseEventHandler BackGroundMouseWheel;

		/// <summary>
		/// スクロールタイミング
		/// </summary>
		[Category("表示"),
		Description("スクロールタイミング")]
		public event ScrollEventHandler PictureScroll;

		/// <summary>
		/// DoHScrollメソッドがコールされたタイミング
		/// </summary>
		[Category("表示"),
		Description("DoHScrollメソッドがコールされたタイミング")]
		public event DoScrollEventHandler PictureDoHScroll;

		/// <summary>
		/// DoVScrollメソッドがコールされたタイミング
		/// </summary>
		[Category("表示"),
		Description("DoVScrollメソッドがコールされたタイミング")]
		public event DoScrollEventHandler PictureDoVScroll;


		#endregion

		#region Property

		[Browsable(false)]
		public Image Image
		{
			get
			{
				return this.m_image;
			}
			set
			{
				this.m_image = value;
				// The picture box uses AutoSize, so assigning an image resizes it to the image,
				// and that size becomes the scrollable area.
				pbxImage.Image = value;
			}
		}

		[Bindable(false)]
		public PictureBox PictureBox
		{
			get
			{
				return this.pbxImage;
			}
		}

		public override Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
				// The picture box covers the control's surface, so it is given the same cursor.
				this.pbxImage.Cursor = value;
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Set vertical scroll value.
		/// </summary>
		/// <param name="value">Vertical value.</param>
		public void DoVScroll(int value)
		{
			if (this.AutoScroll)
			{
				// AutoScrollPosition reads as negative values, so X is negated to keep the current
				// horizontal offset. For example, (-30,-50) followed by DoVScroll(80) sets
				// ScrollPosition to (30,80).
				Point cur = this.AutoScrollPosition;
				this.ScrollPosition = new Point(-cur.X, value);
			}
			else
			{
				// Without AutoScroll, the picture box location is the negated offset, so negating
				// X again gives the positive horizontal offset.
				Point pt = this.PictureBox.Location;
				this.ScrollPosition = new Point(-pt.X, value);
			}
			if (this.PictureDoVScroll != null)
			{
				this.PictureDoVScroll(this, value);
			}
		}

		/// <summary>
		/// Set horizontal scroll value.
		/// </summary>
		/// <param name="value">Holozontal value.</param>
		public void DoHScroll(int value)
		{
			// Mirror of DoVScroll: the vertical offset is kept, and only X takes the new value.
			if (this.AutoScroll)
			{
				Point cur = this.AutoScrollPosition;
				this.ScrollPosition = new Point(value, -cur.Y);
			}
			else
			{
				Point pt = this.PictureBox.Location;
				this.ScrollPosition = new Point(value, -pt.Y);
			}
			if (this.PictureDoHScroll != null)
			{
				this.PictureDoHScroll(this, value);
			}
		}

		/// <summary>
		/// スクロールポジション
		/// </summary>
		public Point ScrollPosition
		{
			get
			{
				// Both branches return positive offsets; for example, a picture box at (-20,-40)
				// gives (20,40).
				if (this.AutoScroll)
				{
					Point ap = this.AutoScrollPosition;
					return new Point(-ap.X, -ap.Y);
				}
				else
				{
					Point pt = this.PictureBox.Location;
					return new Point(-pt.X, -this.PictureBox.Location.Y);
				}
			}
			set
			{
				if (this.AutoScroll)
				{
					// AutoScrollPosition is assigned positive values, even though it reads back
					// negative.
					this.AutoScrollPosition = value;
				}
				else
				{
					// Moving the picture box up and left by the offset shows the part of the image
					// lower and to the right.
					this.PictureBox.Location = new Point(-value.X, -value.Y);
				}
			}
		}

		/// <summary>
		/// Declared with new, not as an override, so the picture box is repainted only when
		/// Invalidate is called through this type.
		/// </summary>
		public new void Invalidate()
		{
			base.Invalidate();
			this.pbxImage.Invalidate();
		}
		#endregion

		#region Internal Method

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			if (this.PictureScroll != null)
			{
				this.PictureScroll(this, se);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Both scroll values are captured before the base class scrolls, so the change caused
			// by the wheel can be detected.
			int val = this.HorizontalScroll.Value;
			int val2 = this.VerticalScroll.Value;
			base.OnMouseWheel(e);

			if (this.PictureScroll != null)
			{
				// At most one ScrollEventArgs is raised per wheel turn, and the horizontal axis is
				// checked first; each is reported as ThumbPosition with the old and new values.
				if (val != this.HorizontalScroll.Value)
				{
					ScrollEventArgs arg = new ScrollEventArgs(ScrollEventType.ThumbPosition, val, this.HorizontalScroll.Value, ScrollOrientation.HorizontalScroll);
					this.PictureScroll(this, arg);
				}
				else if (val2 != this.VerticalScroll.Value)
				{
					ScrollEventArgs arg = new ScrollEventArgs(ScrollEventType.ThumbPosition, val2, this.VerticalScroll.Value, ScrollOrientation.VerticalScroll);
					this.PictureScroll(this, arg);
				}
			}

			// Raised for every wheel event, whether or not anything scrolled.
			if (this.BackGroundMouseWheel != null)
			{
				this.BackGroundMouseWheel(this, e);
			}
		}


		/// <summary>
		/// The sender passed on is the picture box, not this control, so handler coordinates are
		/// relative to the image.
		/// </summary>
		private void pbx_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this.PicturePaint != null)
			{
				this.PicturePaint(sender, e);
			}
		}

		private void pbx_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.PictureMouseDown != null)
			{
				this.PictureMouseDown(sender, e);
			}
		}

		private void pbx_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.PictureMouseMove != null)
			{
				this.PictureMouseMove(sender, e);
			}
		}

		private void pbx_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.PictureMouseUp != null)
			{
				this.PictureMouseUp(sender, e);
			}
		}

		private void pbx_MouseEnter(object sender, System.EventArgs e)
		{
			if (this.PictureMouseEnter != null)
			{
				this.PictureMouseEnter(sender, e);
			}
		}

		private void pbx_MouseLeave(object sender, System.EventArgs e)
		{
			if (this.PictureMouseLeave != null)
			{
				this.PictureMouseLeave(sender, e);
			}
		}

		private void pbx_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.PictureMouseDoubleClick != null)
			{
				this.PictureMouseDoubleClick(sender, e);
			}
		}

		private void pbx_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.PictureMouseWheel != null)
			{
				this.PictureMouseWheel(sender, e);
			}
		}

		#endregion

		private class ScrollForwardingPictureBox : PictureBox
		{
			private const int WM_HSCROLL = 0x0114;
			private const int WM_VSCROLL = 0x0115;

			public ScrollForwardingPictureBox()
			{
			}

			protected override void WndProc(ref Message m)
			{
				// The message is sent to the parent's handle and is not passed to base.WndProc, so
				// the picture box itself never handles scroll messages.
				if (m.Msg == WM_HSCROLL)
				{
					Valsano.Win32.User32DLL.SendMessage(this.Parent.Handle, (uint)WM_HSCROLL, (uint)(int)m.WParam, m.LParam);
					return;
				}
				if (m.Msg == WM_VSCROLL)
				{
					Valsano.Win32.User32DLL.SendMessage(this.Parent.Handle, (uint)WM_VSCROLL, (uint)(int)m.WParam, m.LParam);
					return;
				}
				base.WndProc(ref m);
			}

		}

		#region="Component Designer Generated Code"

		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// The components container owns mouseWheelProvider, so it is disposed here along with
			// any other components.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout: the picture box starts at the origin, and the control's gray
		/// background shows around an image that is smaller than the viewport.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbxImage = new PictureScrollableControl.ScrollForwardingPictureBox();
			this.mouseWheelProvider = new MouseWheelProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pbxImage)).BeginInit();
			this.SuspendLayout();
			//
			//pbxImage
			//
			this.pbxImage.BackColor = System.Drawing.Color.White;
			this.pbxImage.Location = new System.Drawing.Point(0, 0);
			this.pbxImage.Name = "pbxImage";

			this.mouseWheelProvider.SetNoFocusMouseWheel(this.pbxImage, true);

			this.pbxImage.Size = new System.Drawing.Size(113, 100);
			this.pbxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbxImage.TabIndex = 0;
			this.pbxImage.TabStop = false;
			this.pbxImage.MouseLeave += new System.EventHandler(this.pbx_MouseLeave);
			this.pbxImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbx_MouseDown);
			this.pbxImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbx_MouseMove);
			this.pbxImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pbx_Paint);
			this.pbxImage.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pbx_MouseDoubleClick);
			this.pbxImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbx_MouseUp);
			this.pbxImage.MouseEnter += new System.EventHandler(this.pbx_MouseEnter);
			//
			//PictureScrollAbleControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 12.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.Color.Gray;
			this.Controls.Add(this.pbxImage);
			this.Name = "PictureScrollableControl";
			this.Size = new System.Drawing.Size(190, 169);
			((System.ComponentModel.ISupportInitialize)(this.pbxImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
