/*
 * Measures the row height that Excel's AutoFit would give a cell, including a cell merged across
 * several columns. The merge's size and total column width are read first. Then the cell is
 * unmerged, its column is widened to that total, its row is auto-fitted and the height is read.
 * After that the row height, column width and merge are put back, and every returned height is
 * capped at 409 by GetCorrectRowHeight.
 */
namespace Valsano.Utils.Office.Excel
{
    public class ExcelRangeUtils
    {
        private const float MAX_ROW_HEIGHT = 409f;
        /// <summary>
        /// AutoFit上の行高さを計算
        /// </summary>
        /// <param name="targetSheet"></param>
        /// <param name="startColIndex"></param>
        /// <param name="startRowIndex"></param>
        /// <returns></returns>
        public static float GetAutoFitRowHeight(Interface.IExcelSheet targetSheet, int startColIndex, int startRowIndex)
        {
            int mergeColumnCount, mergeRowCount;
            float mergeColumnWidth;

            using (Interface.IExcelRange startCellEx = targetSheet.GetRange(startColIndex, startRowIndex))
            {
                // Read before unmerging, because once MergeCells is set to false the merge area no
                // longer spans the original cells.
                mergeColumnCount = startCellEx.MergeArea.ColumnsCount;
                mergeRowCount = startCellEx.MergeArea.RowsCount;

                mergeColumnWidth = startCellEx.ColumnWidth;
            }
            // Adds the widths of the other merged columns: a merge over columns 10, 12 and 8 wide
            // gives 30, and with a count of 1 the loop runs zero times.
            for (int colIndex = startColIndex + 1; colIndex <= startColIndex + mergeColumnCount - 1; colIndex++)
            {
                using (Interface.IExcelRange cellEx = targetSheet.GetRange(colIndex, startRowIndex))
                {
                    mergeColumnWidth = mergeColumnWidth + cellEx.ColumnWidth;
                }
            }

            float totalRowHeight;
            bool merge;
            using (Interface.IExcelRange startCellEx = targetSheet.GetRange(startColIndex, startRowIndex))
            {
                float currentRowHeight = startCellEx.RowHeight;
                float currentColWidth = startCellEx.ColumnWidth;

                merge = startCellEx.MergeCells;

                // calc the value of autoFitted row height
                startCellEx.MergeCells = false;
                startCellEx.ColumnWidth = mergeColumnWidth;
                startCellEx.EntireRow.AutoFit();
                totalRowHeight = startCellEx.RowHeight;

                // The row and column are restored straight after the height is read, and the old
                // height also goes through the 409 cap.
                startCellEx.RowHeight = GetCorrectRowHeight(currentRowHeight);
                startCellEx.ColumnWidth = currentColWidth;
            }

            // reset to orignal value
            if (merge)
            {
                // Unmerging removed the merge, so the original rectangle from the counts read at
                // the start is merged again.
                using (Interface.IExcelRange cellEx = targetSheet.GetRange(startColIndex, startRowIndex, startColIndex + mergeColumnCount - 1, startRowIndex + mergeRowCount - 1))
                {
                    cellEx.Merge();
                }
            }

            return GetCorrectRowHeight(totalRowHeight);
        }
        /// <summary>
        /// Excelの行高さは409を超えてはいけないので、
        /// 409を超えたら409を返す
        /// </summary>
        /// <param name="rowHeight"></param>
        /// <returns></returns>
        private static float GetCorrectRowHeight(float rowHeight)
        {
            if (rowHeight > MAX_ROW_HEIGHT)
            {
                return MAX_ROW_HEIGHT;
            }
            else
            {
                return rowHeight;
            }
        }

    }
}
