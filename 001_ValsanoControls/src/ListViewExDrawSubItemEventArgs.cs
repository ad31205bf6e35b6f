/*
 * Read-only bundle for sub-item drawing that adds a column index and a bounds rectangle to the
 * sub-item. It keeps the original DrawListViewSubItemEventArgs in OrgArgs for everything else.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevComponents.DotNetBar.Controls;
using Valsano.Utils;

namespace Valsano.Controls
{
	/// <summary>
	/// DrawSubItemイベントのデータ
	/// リストビューの Columnindex が必要になったので
	/// </summary>
	public class ListViewExDrawSubItemEventArgs
	{
		private ListViewItem.ListViewSubItem m_subItem;
		private int m_columnIndex;
		private DrawListViewSubItemEventArgs m_e;
		private Rectangle m_bounds;

		public ListViewExDrawSubItemEventArgs(ListViewItem.ListViewSubItem subItem,
			int columnIndex, Rectangle bounds, DrawListViewSubItemEventArgs e)
		{
			m_subItem = subItem;
			m_columnIndex = columnIndex;
			m_bounds = bounds;
			m_e = e;
		}

		public ListViewItem.ListViewSubItem SubItem { get { return m_subItem; } }

		public int ColumnIndex { get { return m_columnIndex; } }

		/// <summary>
		/// Returns the rectangle given to the constructor, not one read from OrgArgs.
		/// </summary>
		public Rectangle Bounds { get { return m_bounds; } }

		public DrawListViewSubItemEventArgs OrgArgs
		{
			get { return m_e; }
		}
	}
}
