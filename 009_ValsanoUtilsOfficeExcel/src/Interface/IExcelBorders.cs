/*
 * Declares a range's border set: eight named edges, each an IExcelBorder that can be read and
 * changed on its own. Color, LineStyle and Weight here are write-only, so the whole set is changed
 * in one assignment. IsLineStyleNone reports on the set as a whole. Count and GetEnumerator walk
 * the individual borders, and GetEnumerator supports foreach by pattern.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelBorders : IDisposable
    {
        IExcelApplication Application { get; }

        /// <summary>
        /// TopBorder
        /// </summary>
        IExcelBorder TopBorder { get; }

        /// <summary>
        /// BottomBorder
        /// </summary>
        IExcelBorder BottomBorder { get; }

        /// <summary>
        /// LeftBorder
        /// </summary>
        IExcelBorder LeftBorder { get; }

        /// <summary>
        /// RightBorder
        /// </summary>
        IExcelBorder RightBorder { get; }

        /// <summary>
        /// InsideVerticalBorder
        /// </summary>
        IExcelBorder InsideVerticalBorder { get; }

        /// <summary>
        /// InsideHorizontalBorder
        /// </summary>
        IExcelBorder InsideHorizontalBorder { get; }

        /// <summary>
        /// DiagonalDownBorder
        /// </summary>
        IExcelBorder DiagonalDownBorder { get; }

        /// <summary>
        /// DiagonalUpBorder
        /// </summary>
        IExcelBorder DiagonalUpBorder { get; }

        /// <summary>
        /// Write-only: reading a color back requires going through a single edge such as TopBorder.
        /// </summary>
        int Color { set; }

        int Count { get; }

        bool IsLineStyleNone { get; }

        EXCEL_LINESTYLE LineStyle { set; }

        EXCEL_BORDER_WEIGHT Weight { set; }

        IEnumerator<IExcelBorder> GetEnumerator();
    }
}
