/*
 * Drop-down-only, owner-drawn combo box that lists every SelectSize value. The list is filled only
 * when a container is given and the resulting site is not in design mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Valsano.Drawing;
using DevComponents.DotNetBar.Controls;

namespace Valsano.Controls
{
	public class SelectSizeComboBox : ComboBoxEx
	{
		public SelectSizeComboBox(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
			
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawFixed;

			// Site stays null without a container, so a null container leaves the list empty.
			if ( Site != null && Site.DesignMode == false ) { AddItems( ); }
		}

		protected void AddItems()
		{
			this.Items.Clear( );
			foreach(SelectSize item in System.Enum.GetValues(typeof(SelectSize))) 
			{
				this.Items.Add(item);
			}
		}

		#region プロパティ
		/// <summary>
		/// Hides the inherited collection from the property grid.
		/// </summary>
		[Browsable( false )]
		public new ObjectCollection Items
		{
			get { return base.Items; }
		}
		#endregion プロパティ

	}
}
