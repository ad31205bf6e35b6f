/*
 * A WinForms button that paints itself. It tracks a visual state (normal, hot, pressed, focused or
 * disabled) from mouse, Space key, focus and enable events. Each paint draws a themed background
 * through UxTheme, or a classic ControlPaint button if that call returns false, then the text, the
 * image and a focus rectangle. ImageButtonType picks an image from a fixed set and, at design
 * time, can also set DialogResult. Unless ConsecutiveClick is set, a click is guarded against
 * re-entry: a flag is held while Application.DoEvents pumps the queued messages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Valsano.Utils.Drawing;
using Valsano.Win32;

namespace Valsano.Controls{
	public class BitButton : Button {
		#region フィールド

		/// <summary>
		/// Whether mnemonic underlines are drawn. It is read from the system at construction and on
		/// parent change, and OnChangeUICues can set it to true but never back to false.
		/// </summary>
		private bool showKeyboardCues;
		/// <summary>
		/// True between Space key down and up. While it is set, mouse enter, leave and move do not
		/// replace the Pressed look caused by the key.
		/// </summary>
		private bool spaceKeyDown;
		private bool consecutiveClick;
		/// <summary>
		/// The parent whose Resize event is subscribed, kept so OnParentChanged can unsubscribe
		/// from the old parent.
		/// </summary>
		public Control myParent;
		/// <summary>
		/// Re-entry guard held for the length of a guarded OnClick, including its DoEvents call.
		/// </summary>
		private bool clicking;
		private IContainer components;

		private BUTTON_TYPE imageButtonType = BUTTON_TYPE.KS_BTN_NONE;
		private bool isSelectable = true;
		/// <summary>
		/// This value is passed straight to UxTheme.DrawBackground as the theme state id, so the
		/// e_ButtonState numbers must match the theme's button states.
		/// </summary>
		private e_ButtonState buttonState = e_ButtonState.Normal;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// Chains to the container constructor with null, so the button is not added to any
		/// container.
		/// </summary>
		public BitButton() : this((IContainer)null)
		{
			InitializeComponent();
		}

		public BitButton(IContainer container)
		{
			// Set before anything else so the default matches the DefaultValue attribute on the
			// ImageAlign property, MiddleLeft.
			ImageAlign = ContentAlignment.MiddleLeft;
			if (container != null)
			{
				container.Add(this);
			}
			InitializeComponent();
			this.Size = new Size(75, 25);
			showKeyboardCues = GetKeyboardCues();
		}

		#endregion

		#region プロパティ

		public new Image Image
		{
			get
			{
				return base.Image;
			}
			set
			{
				// Transparency is applied only when the control has a site that is not in design
				// mode. A button created in code without a site keeps its image as given. The
				// assigned bitmap object itself is passed, not a copy. Design-time images are made
				// transparent later, in DrawButtonImage.
				if (this.Site != null && !this.Site.DesignMode)
				{
					Bitmap bmp = value as Bitmap;
					if (bmp != null)
					{
						BitmapUtility.KsMakeTransparent(bmp);
					}
				}
				base.Image = value;
			}
		}

		[Browsable(true)]
		[Description("BitMapの種類を選択します。")]
		[Category("表示")]
		[DefaultValue(-1)]
		public BUTTON_TYPE ImageButtonType
		{
			get
			{
				return imageButtonType;
			}
			set
			{
				if (imageButtonType != value)
				{
					// At design time DialogResult follows the image type only while it still
					// equals the old type's mapping. Example: going from KS_BTN_OK to
					// KS_BTN_CANCEL with DialogResult OK gives Cancel. A DialogResult set by hand,
					// such as Yes, is kept.
					if (this.Site != null && this.Site.DesignMode)
					{
						DialogResult current = ToDialogResult(imageButtonType);
						if (current == DialogResult)
						{
							DialogResult = ToDialogResult(value);
						}
					}
					imageButtonType = value;
					// Assigns through the Image property so the setter's transparency step runs.
					// KS_BTN_NONE clears the image.
					Image = GetButtonImage(value);
				}
			}
		}

		[Localizable(true)]
		[DefaultValue(ContentAlignment.MiddleLeft)]
		public new ContentAlignment ImageAlign
		{
			get
			{
				return base.ImageAlign;
			}
			set
			{
				base.ImageAlign = value;
			}
		}

		[Category("動作")]
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("フォーカスを受け取るかを選択します。")]
		public bool IsSelectable
		{
			get
			{
				return isSelectable;
			}
			set
			{
				isSelectable = value;
				// Clearing the Selectable style stops the button from taking focus.
				this.SetStyle(ControlStyles.Selectable, isSelectable);
			}
		}

		[Description("クリック連打できるかどうかを指定します\nクリック連打を防止するためにApplication.DoEventを使用しているため、\n不都合がある場合はtrueにしてください")]
		[Category("動作")]
		[DefaultValue(false)]
		[Browsable(true)]
		public bool ConsecutiveClick
		{
			get
			{
				return consecutiveClick;
			}
			set
			{
				consecutiveClick = value;
			}
		}

		[Browsable(false)]
		public new TextImageRelation TextImageRelation
		{
			get
			{
				return base.TextImageRelation;
			}
			set
			{
				base.TextImageRelation = value;
			}
		}

		private e_ButtonState ButtonDrawState
		{
			get
			{
				return buttonState;
			}
			set
			{
				// Undefined values and unchanged values are ignored, so only a real state change
				// calls Invalidate and repaints.
				if (Enum.IsDefined(typeof(e_ButtonState), value))
				{
					if (buttonState.Equals(value))
					{
						return;
					}
					buttonState = value;
					this.Invalidate();
				}
			}
		}

		private Region ControlRegion
		{
			get
			{
				// Bounds is in parent coordinates. Shifting it by -Left and -Top gives the client
				// rectangle at the origin. A new Region is built on each call.
				Rectangle rc = this.Bounds;
				rc.Offset(-this.Left, -this.Top);
				return new Region(rc);
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// Both Cancel and Close map to DialogResult.Cancel. Every other type maps to None.
		/// </summary>
		private DialogResult ToDialogResult(BUTTON_TYPE type)
		{
			switch (type)
			{
				case BUTTON_TYPE.KS_BTN_OK:
					return DialogResult.OK;
				case BUTTON_TYPE.KS_BTN_CANCEL:
					return DialogResult.Cancel;
				case BUTTON_TYPE.KS_BTN_CLOSE:
					return DialogResult.Cancel;
				default:
					return DialogResult.None;
			}
		}

		private Image GetButtonImage(BUTTON_TYPE type)
		{
			if (type == BUTTON_TYPE.KS_BTN_NONE)
			{
				return null;
			}
			// Relies on each BUTTON_TYPE value having the same number as the matching
			// KsImages.IMAGE_TYPE value, since the enum is cast directly.
			return KsImages.GetKsImage((KsImages.IMAGE_TYPE)type);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			this.Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!this.Enabled)
			{
				return;
			}
			if (e.KeyValue == (int)Keys.Space)
			{
				spaceKeyDown = true;
				ButtonDrawState = e_ButtonState.Pressed;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// Not gated by Enabled, so spaceKeyDown is cleared even if the button was disabled
			// while the key was held.
			if (e.KeyValue == (int)Keys.Space)
			{
				spaceKeyDown = false;
				ButtonDrawState = e_ButtonState.Focused;
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (this.Enabled && !spaceKeyDown)
			{
				ButtonDrawState = e_ButtonState.Hot;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.Enabled && !spaceKeyDown)
			{
				// The default button keeps the Focused look after the pointer leaves.
				if (this.IsDefault)
				{
					ButtonDrawState = e_ButtonState.Focused;
					return;
				}
				ButtonDrawState = e_ButtonState.Normal;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!this.Enabled)
			{
				return;
			}
			if (e.Button == MouseButtons.Left)
			{
				ButtonDrawState = e_ButtonState.Pressed;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Any mouse button release, not only the left, returns an enabled button to Focused.
			if (this.Enabled)
			{
				ButtonDrawState = e_ButtonState.Focused;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!this.Enabled)
			{
				return;
			}
			// Pressed only while the left button is held and the pointer is inside. Example: on a
			// 75x25 button, a left drag to (80,10) falls through to Hot, unless Space is held.
			if (ControlRegion.IsVisible((float)e.X, (float)e.Y) && e.Button == MouseButtons.Left)
			{
				ButtonDrawState = e_ButtonState.Pressed;
				return;
			}
			if (spaceKeyDown)
			{
				return;
			}
			ButtonDrawState = e_ButtonState.Hot;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (this.Enabled)
			{
				ButtonDrawState = e_ButtonState.Focused;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (this.Enabled)
			{
				ButtonDrawState = e_ButtonState.Normal;
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (this.Enabled)
			{
				ButtonDrawState = e_ButtonState.Normal;
				return;
			}
			ButtonDrawState = e_ButtonState.Disabled;
		}

		protected override void OnChangeUICues(UICuesEventArgs e)
		{
			base.OnChangeUICues(e);
			// This only ever turns cues on.
			if (e.ShowKeyboard)
			{
				showKeyboardCues = true;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// When consecutive clicks are allowed, every click is raised directly with no guard.
			// Calling base.OnLostFocus bypasses this class's OnLostFocus override, so the drawn
			// state is not reset to Normal by it.
			if (consecutiveClick)
			{
				base.OnClick(e);
				base.OnLostFocus(EventArgs.Empty);
				return;
			}
			if (clicking)
			{
				return;
			}
			clicking = true;
			base.OnClick(e);
			base.OnLostFocus(EventArgs.Empty);
			// While clicking is still true, DoEvents processes the messages queued during the
			// click handler. Clicks that arrive meanwhile hit the guard above and are dropped.
			Application.DoEvents();
			clicking = false;
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			base.OnLostFocus(EventArgs.Empty);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			showKeyboardCues = GetKeyboardCues();
			// Unsubscribes from the old parent before subscribing to the new one. Otherwise the
			// handler would stay attached to the old parent, or be added twice to the same one.
			if (myParent != null)
			{
				myParent.Resize -= new EventHandler(Parent_Resize);
			}
			myParent = this.Parent;
			if (myParent != null)
			{
				myParent.Resize += new EventHandler(Parent_Resize);
			}
		}

		private void Parent_Resize(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rc = new Rectangle(0, 0, this.Width, this.Height);
			// Part id 1 with the current state id. A true result means the theme drew the
			// background, so the classic button and DrawClassicFocus are skipped. Region is reset
			// to null on both paths.
			if (UxTheme.DrawBackground(this, e.Graphics, 1, (int)buttonState, "Button"))
			{
				this.Region = null;
				DrawText(e.Graphics, GetTextRectangle());
				DrawButtonImage(e.Graphics);
				DrawFocus(e.Graphics, rc);
				return;
			}
			this.Region = null;
			rc = DrawClassicButton(e, rc);
			DrawText(e.Graphics, GetTextRectangle());
			DrawButtonImage(e.Graphics);
			DrawClassicFocus(e);
			DrawFocus(e.Graphics, rc);
		}

		private Rectangle DrawClassicButton(PaintEventArgs e, Rectangle rc)
		{
			// Only Pressed maps to Pushed and Disabled to Inactive. Hot and Focused draw like
			// Normal in classic mode. The rectangle is returned unchanged.
			ButtonState state = ButtonState.Normal;
			if (buttonState == e_ButtonState.Pressed)
			{
				state |= ButtonState.Pushed;
			}
			else if (buttonState == e_ButtonState.Disabled)
			{
				state |= ButtonState.Inactive;
			}
			ControlPaint.DrawButton(e.Graphics, rc, state);
			return rc;
		}

		private void DrawClassicFocus(PaintEventArgs e)
		{
			if (this.Enabled && this.Focused)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(3, 3, this.Width - 6, this.Height - 6), Color.Black, this.BackColor);
			}
		}

		private void DrawText(Graphics gr, Rectangle rc)
		{
			SolidBrush brush = new SolidBrush(this.ForeColor);
			if (!this.Enabled)
			{
				brush.Color = SystemColors.GrayText;
			}
			StringFormat sf = new StringFormat();
			// Show underlines the character after an ampersand. Hide removes the ampersand without
			// underlining.
			if (showKeyboardCues)
			{
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			}
			else
			{
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			}
			switch (this.TextAlign)
			{
				case ContentAlignment.TopLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopRight:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Near;
					break;
				case ContentAlignment.MiddleLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleRight:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Center;
					break;
				case ContentAlignment.BottomLeft:
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomCenter:
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Far;
					break;
				// Reached for BottomRight and any other value.
				default:
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Far;
					break;
			}
			if (this.Enabled)
			{
				gr.DrawString(this.Text, this.Font, brush, (RectangleF)rc, sf);
				return;
			}
			ControlPaint.DrawStringDisabled(gr, this.Text, this.Font, this.BackColor, (RectangleF)rc, sf);
		}

		private Rectangle GetTextRectangle()
		{
			// The text area is inset 2 pixels. If there is an image, its scaled width plus 5 is
			// reserved. Example: on a 75x25 button with a 16-pixel image aligned left, (2,2,71,21)
			// becomes (23,2,50,21). The image spans x 7 to 23 from GetImageRectangle. Centre
			// alignments keep the full area.
			Rectangle rc = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
			if (Image == null)
			{
				return rc;
			}
			Size imageSize = BitmapUtility.ScaledBitmapSize(Image);
			Point offset = new Point(5 + imageSize.Width, 0);
			switch (ImageAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					rc.Offset(offset);
					rc.Width -= offset.X;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					rc.Width -= offset.X;
					break;
			}
			return rc;
		}

		private void DrawButtonImage(Graphics gr)
		{
			if (Image == null)
			{
				return;
			}
			Rectangle rc = GetImageRectangle();
			// Drawn at scaled size with nearest-neighbour interpolation. At design time,
			// transparency is applied here to the bitmap that ScaledBitmap returns.
			Bitmap bmp = BitmapUtility.ScaledBitmap(Image, InterpolationMode.NearestNeighbor);
			if (this.Site != null && this.Site.DesignMode)
			{
				if (bmp != null)
				{
					BitmapUtility.KsMakeTransparent(bmp);
				}
			}
			if (this.Enabled)
			{
				gr.DrawImage(bmp, rc.Left, rc.Top);
				return;
			}
			ControlPaint.DrawImageDisabled(gr, bmp, rc.Left, rc.Top, this.BackColor);
		}

		private Rectangle GetImageRectangle()
		{
			// Left, top, right and bottom alignments keep a 7-pixel margin. Centres use integer
			// halves. Example: width 75 and a 16-pixel image give X = 37 - 8 = 29. Height 25 gives
			// a middle Y of 12 - 8 = 4.
			Point pt = new Point(0);
			Size imageSize = BitmapUtility.ScaledBitmapSize(Image);
			switch (ImageAlign)
			{
				case ContentAlignment.TopLeft:
					pt.X = 7;
					pt.Y = 7;
					break;
				case ContentAlignment.TopCenter:
					pt.X = this.Width / 2 - imageSize.Width / 2;
					pt.Y = 7;
					break;
				case ContentAlignment.TopRight:
					pt.X = this.Width - imageSize.Width - 7;
					pt.Y = 7;
					break;
				case ContentAlignment.MiddleLeft:
					pt.X = 7;
					pt.Y = this.Height / 2 - imageSize.Height / 2;
					break;
				case ContentAlignment.MiddleCenter:
					pt.X = this.Width / 2 - imageSize.Width / 2;
					pt.Y = this.Height / 2 - imageSize.Height / 2;
					break;
				case ContentAlignment.MiddleRight:
					pt.X = this.Width - imageSize.Width - 7;
					pt.Y = this.Height / 2 - imageSize.Height / 2;
					break;
				case ContentAlignment.BottomLeft:
					pt.X = 7;
					pt.Y = this.Height - imageSize.Height - 7;
					break;
				case ContentAlignment.BottomCenter:
					pt.X = this.Width / 2 - imageSize.Width / 2;
					pt.Y = this.Height - imageSize.Height - 7;
					break;
				default:
					pt.X = this.Width - imageSize.Width - 7;
					pt.Y = this.Height - imageSize.Height - 7;
					break;
			}
			return new Rectangle(pt, imageSize);
		}

		private void DrawFocus(Graphics gr, Rectangle rc)
		{
			if (this.Enabled && this.Focused)
			{
				// The rectangle is inset 3 pixels from the size passed in.
				ControlPaint.DrawFocusRectangle(gr, new Rectangle(3, 3, rc.Width - 6, rc.Height - 6), Color.Black, this.BackColor);
			}
		}

		private bool GetKeyboardCues()
		{
			// Starts as true, and the call's return value is not checked. If the call does not
			// write the value, cues are shown.
			bool cues = true;
			// SPI_GETKEYBOARDCUES
			User32DLL.SystemParametersInfo(0x100Au, 0u, ref cues, 0u);
			return cues;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		#endregion

		#region Enum

		/// <summary>
		/// Values are cast to KsImages.IMAGE_TYPE in GetButtonImage. -1 means no image.
		/// </summary>
		public enum BUTTON_TYPE : int {
			KS_BTN_NONE          = -1,
			KS_BTN_OK            = 0,
			KS_BTN_CANCEL        = 1,
			KS_BTN_CLOSE         = 2,
			KS_BTN_RETRY         = 3,
			KS_BTN_DATA_NEW      = 4,
			KS_BTN_DATA_ADD      = 5,
			KS_BTN_DATA_INIT     = 6,
			KS_BTN_DATA_ERACE    = 7,
			KS_BTN_DATA_EDIT     = 8,
			KS_BTN_DATA_COPY     = 9,
			KS_BTN_DATA_RENAME   = 10,
			KS_BTN_FOLDER_NEW    = 11,
			KS_BTN_FOLDER_DELETE = 12,
			KS_BTN_IMPORT        = 13,
			KS_BTN_EXPORT        = 14,
			KS_BTN_UP            = 15,
			KS_BTN_DOWN          = 16,
			KS_BTN_BOOK_ADD      = 17,
			KS_BTN_BOOK_EDIT     = 18,
			KS_BTN_BOOK_ERASE    = 19,
			KS_BTN_BOOK_OPEN     = 20,
			KS_BTN_KOJI          = 21,
			KS_BTN_ARROW_LEFT    = 22,
			KS_BTN_ARROW_RIGHT   = 23,
			KS_BTN_SAVE          = 24,
			KS_BTN_OPEN          = 25,
		}

		/// <summary>
		/// The numbers are used as UxTheme button state ids in OnPaint.
		/// </summary>
		private enum e_ButtonState : int {
			Normal   = 1,
			Hot      = 2,
			Pressed  = 3,
			Disabled = 4,
			Focused  = 5,
		}

		#endregion
	}
}
