/*
 * Defines abstract property items edited through combo boxes: horizontal text alignment, vertical
 * text alignment and line dash style. Alignment values map directly to combo SelectedIndex and to
 * display-label arrays by their integer enum value, so the enum order, the label order and the
 * combo item order must match. Each item has a private editing control that selects the current
 * value at setup and casts the selection back to the enum at commit.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using Valsano.Utils;
using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;
using Valsano.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Valsano.Controls.PropertyGrid
{
	public abstract class BaseUseHorizonalStringAlignComboBoxProperty :BasePropertyDataItem
	{
		public abstract StringAlignmentEx GetAlignment();
		public abstract void SetAlignment(StringAlignmentEx align, IUndoRedoBlock block);

		public virtual bool HasAlignment
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// When any item being edited returns false, the combo is switched to its 縦書き表示 mode at
		/// setup.
		/// </summary>
		public virtual bool UseEquality
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Indexed by (int)GetAlignment(), so StringAlignmentEx values must run from 0 to 4 in this
		/// order.
		/// </summary>
		string[] alignments = new string[]{"左", "中", "右", "均等割付", "均等割付 両端空き"};


		public override string GetValue()
		{
			if (HasAlignment)
			{
				return alignments[(int)GetAlignment()];
			}
			else
			{
				return "";
			}
		}

		protected override bool IsSameDataProtected(IPropertyDataItem item)
		{
			BaseUseHorizonalStringAlignComboBoxProperty bitem = (BaseUseHorizonalStringAlignComboBoxProperty)item;

			if (bitem.HasAlignment && HasAlignment)
			{
				return bitem.GetAlignment() == GetAlignment();
			}
			else if (bitem.HasAlignment == false && HasAlignment == false)
			{
				return true;
			}

			return false;
		}

		public override IPropertyEditingControl CreateEditingControl()
		{
			return new HorizonalStringAlignEditingControl();
		}

		private class HorizonalStringAlignEditingControl : BaseComboBoxEditingControl
		{
			public HorizonalStringAlignEditingControl()
			{
			}

			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseHorizonalStringAlignComboBoxProperty;
			}

			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				// This control is set up only through the array overload below, because the
				// combo's mode depends on every selected item.
				throw new Exception("呼び出されてはいけない関数");
			}

			protected override void SetUpControlProtected(IPropertyDataItem[] dataItems)
			{
				bool isAllEquality = true;
				foreach (BaseUseHorizonalStringAlignComboBoxProperty item in dataItems)
				{
					if (item.UseEquality == false)
					{
						isAllEquality = false;
						break;
					}
				}



				HorizonalStringAlignComboBox box = (HorizonalStringAlignComboBox)this.m_ComboBox;

				// A single item with UseEquality false switches the box for all selected items.
				box.縦書き表示 = isAllEquality == false;

				BaseUseHorizonalStringAlignComboBoxProperty first = (BaseUseHorizonalStringAlignComboBoxProperty)dataItems[0];
				if (first.HasAlignment)
				{
					StringAlignmentEx e = first.GetAlignment();
					if (box.縦書き表示)
					{
						// In 縦書き表示 mode the two justify values are shown as Center, and the first
						// item's alignment decides the selection for the whole group.
						if (e == StringAlignmentEx.Justify || e == StringAlignmentEx.JustifyAndSpaceEqually)
						{
							e = StringAlignmentEx.Center;
						}
					}
					m_ComboBox.SelectedIndex = (int)e;
				}
				else
				{
					SetEmpty();
				}
			}
			/// <summary>
			/// SelectedIndex is cast straight back to StringAlignmentEx, relying on combo items
			/// being in enum order.
			/// </summary>
			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				((BaseUseHorizonalStringAlignComboBoxProperty)dataItem).SetAlignment((StringAlignmentEx)m_ComboBox.SelectedIndex, block);
			}

			protected override ComboBoxEx CreateComboBox()
			{
				return new HorizonalStringAlignComboBox();
			}
		}
	}


	public abstract class BaseUseVerticalStringAlignComboBoxProperty :BasePropertyDataItem
	{
		public abstract StringAlignment GetAlignment();
		public abstract void SetAlignment(StringAlignment align, IUndoRedoBlock block);

		public virtual bool HasAlignment
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Indexed by the System.Drawing StringAlignment value: Near is 0, Center is 1 and Far is
		/// 2.
		/// </summary>
		string[] alignments = new string[]{"上", "中", "下"};

		public override string GetValue()
		{
			if (HasAlignment)
			{
				return alignments[(int)GetAlignment()];
			}
			else
			{
				return "";
			}
		}


		protected override bool IsSameDataProtected(IPropertyDataItem item)
		{
			BaseUseVerticalStringAlignComboBoxProperty bitem = (BaseUseVerticalStringAlignComboBoxProperty)item;

			if (bitem.HasAlignment && HasAlignment)
			{
				return bitem.GetAlignment() == GetAlignment();
			}
			else if (bitem.HasAlignment == false && HasAlignment == false)
			{
				return true;
			}

			return false;
		}

		public override IPropertyEditingControl CreateEditingControl()
		{
			return new VerticalStringAlignEditingControl();
		}

		private class VerticalStringAlignEditingControl : BaseComboBoxEditingControl
		{
			public VerticalStringAlignEditingControl()
			{
			}

			
			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseVerticalStringAlignComboBoxProperty;
			}

			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				if (((BaseUseVerticalStringAlignComboBoxProperty)dataItem).HasAlignment)
				{
					// The enum's integer value is used as the combo index, the same mapping the
					// commit reverses.
					m_ComboBox.SelectedIndex = (int)((BaseUseVerticalStringAlignComboBoxProperty)dataItem).GetAlignment();
				}
				else
				{
					SetEmpty();
				}
			}

			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				((BaseUseVerticalStringAlignComboBoxProperty)dataItem).SetAlignment((StringAlignment)m_ComboBox.SelectedIndex, block);
			}

			protected override ComboBoxEx CreateComboBox()
			{
				return new VerticalStringAlignComboBox();
			}

		}
	}


	public abstract class BaseUseDashStyleComboBoxProperty : BasePropertyDataItem
	{

		public abstract DashStyle GetDashStyle();
		public abstract void SetDashStyle(DashStyle style, IUndoRedoBlock block);

		
		
		/// <summary>
		/// There is no Has flag here, so every item is treated as having a dash style and matches
		/// only on an equal style.
		/// </summary>
		protected override bool IsSameDataProtected(IPropertyDataItem item)
		{
			return ((BaseUseDashStyleComboBoxProperty)item).GetDashStyle() == GetDashStyle();
		}


		public override bool DrawValue(Graphics g, Rectangle rect)
		{

			Pen pen = new Pen(Color.Black);
			pen.DashStyle = GetDashStyle();
			// Draws a sample line across the cell at its vertical middle; for example, Y 10 and
			// Height 18 put it at y 19. Returning true reports that the value was drawn.
			g.DrawLine(pen, new Point(rect.Left, rect.Y + rect.Height / 2), new Point(rect.Right, rect.Y + rect.Height / 2));


			return true;
		}


		public override IPropertyEditingControl CreateEditingControl()
		{
			return new DashStyleEditingControl();
		}

		private class DashStyleEditingControl : BaseComboBoxEditingControl
		{
			public DashStyleEditingControl()
			{
			}

			protected override bool UseableItemProtected(IPropertyDataItem dataItem)
			{
				return dataItem is BaseUseDashStyleComboBoxProperty;
			}

			protected override void SetUpControlProtected(IPropertyDataItem dataItem)
			{
				// Selects by the boxed DashStyle value, so the combo items must be DashStyle
				// values for the selection and the commit cast to work.
				m_ComboBox.SelectedItem = ((BaseUseDashStyleComboBoxProperty)dataItem).GetDashStyle();
			}

			protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
			{
				((BaseUseDashStyleComboBoxProperty)dataItem).SetDashStyle((DashStyle)m_ComboBox.SelectedItem, block); 
			}

			protected override ComboBoxEx CreateComboBox()
			{
				return new DashStyleComboBox();
			}
		}
	}



}
