/*
 * Drop-down-only, owner-drawn combo box that lists every SelectSizeEx value. It always fills the
 * list in its constructor, then empties it again in OnCreateControl when running inside the
 * designer.
 */
using System;
using System.Windows.Forms;
using Valsano.Drawing;
using System.ComponentModel;
using DevComponents.DotNetBar.Controls;

namespace Valsano.Controls
{
	public class SelectSizeComboBoxEx : ComboBoxEx
	{
		public SelectSizeComboBoxEx() 
			: this(null)
		{}

		public SelectSizeComboBoxEx(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}

			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawFixed;

			// Design mode is not known yet here, so the list is filled unconditionally and emptied
			// later in OnCreateControl.
			AddItems();
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// By the time the control is created it has its site, so DesignMode is reliable here.
			if ( base.DesignMode )
			{
				this.Items.Clear();
			}
		}

		protected void AddItems()
		{
			this.Items.Clear();
			foreach(SelectSizeEx item in System.Enum.GetValues(typeof(SelectSizeEx))) 
			{
				this.Items.Add(item);
			}
		}

		#region プロパティ
		[Browsable( false )]
		public new ObjectCollection Items
		{
			get { return base.Items; }
		}
		#endregion プロパティ
	}
}
