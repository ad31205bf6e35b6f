/*
 * Label drawn as a size grip that resizes its form when dragged with the left button. OnMouseDown
 * stores in m_gripRage how far the cursor is from the bottom-right corner of the form's client
 * area. OnMouseMove sets the form size to the cursor's offset from the form's top-left plus that
 * distance, never below 50 by 50.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls
{
	/// <summary>
	/// グリッパーラベル
	/// </summary>
	public class LabelGrip : Label
	{
		private Point m_gripRage;

		public LabelGrip() : base()
		{
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			this.BackColor = Color.Transparent;
			this.Cursor = Cursors.SizeNWSE;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Draw grip sizer
			ControlPaint.DrawSizeGrip(e.Graphics, Color.LightGray,1, 0, this.Size.Width, this.Size.Height);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
			{
				Form parentForm = this.FindForm();

				int width, height;
				// For example, a form at 100,100, the cursor at 600,500 and a stored distance of
				// 8,8 give a size of 508 by 408.
				width = Cursor.Position.X - parentForm.Location.X;
				width += m_gripRage.X;
				height = Cursor.Position.Y - parentForm.Location.Y;
				height += m_gripRage.Y;
				if (width < 50)
					width = 50;
				if (height < 50)
					height = 50;
				parentForm.Size = new Size(width, height);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				Form parentForm = this.FindForm();

				int width,height;
				width = Math.Abs(
					Cursor.Position.X - parentForm.RectangleToScreen(parentForm.ClientRectangle).Right);
				height = Math.Abs(Cursor.Position.Y - parentForm.RectangleToScreen(parentForm.ClientRectangle).Bottom);
				m_gripRage = new Point(width, height);
			}
		}
	}
}
