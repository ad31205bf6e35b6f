/*
 * Extension methods that filter a grid's columns or a row's cells by their Visible flag, and that
 * give a cell's position among the visible cells. The filters are lazy, so they are re-run on each
 * enumeration. They follow collection index order, not DisplayIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    public static class DataGridViewExtentions
    {
        public static IEnumerable<DataGridViewColumn> GetVisibleColumns(
            this DataGridView source)
        {
            return source.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible);
        }

        public static IEnumerable<DataGridViewCell> GetVisibleCells(
            this DataGridViewRow source)
        {
            return source.Cells.Cast<DataGridViewCell>().GetVisibleCells();
        }

        public static IEnumerable<DataGridViewCell> GetVisibleCells(
            this IEnumerable<DataGridViewCell> source)
        {
            return source.Cast<DataGridViewCell>().Where(x => x.Visible);
        }

        public static int GetVisibleColumnIndex(this DataGridViewCell source)
        {
            // Counts the visible cells before this cell's column index. For example, with column 1
            // hidden, a cell at index 3 gives 2.
            return source.OwningRow.Cells.Cast<DataGridViewCell>()
                .Take(source.ColumnIndex)
                .Where(x => x.Visible)
                .Count();
        }
    }
}
