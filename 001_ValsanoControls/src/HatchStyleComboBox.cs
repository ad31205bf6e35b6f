/*
 * Shows every hatch pattern as a drop-down choice that the user picks rather than types. Each time
 * the control gets a new parent, the item list is refilled with HatchStyle values. Each item is
 * drawn as a black-on-white hatched swatch instead of text.
 */
using System;
using DevComponents.DotNetBar.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Valsano.Controls
{
	public class HatchStyleComboBox : ComboBoxEx
	{
		public HatchStyleComboBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// The list is cleared before it is refilled, so moving the control to another parent
			// rebuilds the same entries rather than adding duplicates.
			this.InitCombo();
		}

		private void InitCombo()
		{
			this.Items.Clear();
			int i;
			// The integers 0 through 52 are cast to HatchStyle, which adds 53 entries.
			for (i = 0; i <= 52; i++)
			{
				this.Items.Add((HatchStyle)i);
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			// An index of -1 means there is no item to paint, so nothing is drawn.
			if (e.Index == -1)
			{
				return;
			}

			HatchStyle hs = (HatchStyle)this.Items[e.Index];

			// This leaves a margin around the swatch; for 100x16 bounds the hatch fills
			// (1,1,97,13). The swatch is painted into an off-screen bitmap, which is then copied
			// onto the item bounds.
			Rectangle rect = new Rectangle(1, 1, e.Bounds.Width - 3, e.Bounds.Height - 3);
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(e.Bounds.Width, e.Bounds.Height);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
			this.DrawHatch(g, hs, rect);
			e.Graphics.DrawImage(bmp, e.Bounds);
			g.Dispose();
			bmp.Dispose();
		}

		private void DrawHatch(Graphics g, HatchStyle hatchStyle, Rectangle rect)
		{
			HatchBrush hb = new HatchBrush(hatchStyle, Color.Black, Color.White);

			g.FillRectangle(hb, rect);
			hb.Dispose();

		}

		/// <summary>
		/// Hidden from the property browser because InitCombo replaces any items entered there.
		/// </summary>
		[Browsable(false)]
		public new ComboBox.ObjectCollection Items
		{
			get
			{
				return base.Items;
			}
		}

	}
}
