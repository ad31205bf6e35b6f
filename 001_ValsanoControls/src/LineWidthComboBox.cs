/*
 * Drop-down list combo box filled with every LineWidth enum value when it is constructed, using
 * fixed-height owner drawing. In design mode the items are cleared once the control is created,
 * and Items is hidden from the property browser.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using Valsano.Drawing;

namespace Valsano.Controls
{
	public class LineWidthComboBox : ComboBoxEx
	{
		public LineWidthComboBox() : this(null)
		{
		}
		
		public LineWidthComboBox(IContainer container)
		{
			//
			// Required for Designer support
			//
			if (container != null)
				container.Add(this);

			DropDownStyle = ComboBoxStyle.DropDownList;

			DrawMode = DrawMode.OwnerDrawFixed;

			AddItems();
		}

		[Browsable(false)]
		public new ComboBox.ObjectCollection Items
		{
			get { return base.Items; }
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (this.DesignMode)
			{
				this.Items.Clear();
			}
		}

		protected void AddItems()
		{
			Items.Clear();
			foreach (LineWidth v in Enum.GetValues(typeof(LineWidth)))
			{
				Items.Add(v);
			}
		}
	}
}
