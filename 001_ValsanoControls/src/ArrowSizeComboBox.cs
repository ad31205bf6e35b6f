/*
 * Drop-down-only, owner-drawn combo box whose entries are every ArrowSize enum value. It fills
 * them only when it is sited and not in design mode.
 */
using System;
using System.ComponentModel;

using Valsano.Drawing;

namespace Valsano.Controls
{
	public class ArrowSizeComboBox : DevComponents.DotNetBar.Controls.ComboBoxEx
	{
		public ArrowSizeComboBox(IContainer container)
		{
			if (container != null)
				container.Add(this);

			this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

			// Without a container, Site stays null and the list stays empty.
			if (this.Site != null && this.Site.DesignMode == false)
				this.AddItems();
		}

		protected void AddItems()
		{
			this.Items.Clear();

			foreach (ArrowSize size in Enum.GetValues(typeof(ArrowSize)))
				this.Items.Add(size);
		}

		/// <summary>
		/// This hides Items from the property browser.
		/// </summary>
		[Browsable(false)]
		public new System.Windows.Forms.ComboBox.ObjectCollection Items
		{
			get { return base.Items; }
		}
	}
}
