using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    /// <summary>
    /// A cell range; positions and sizes are in points, and each returned child wrapper must be
    /// disposed by the caller.
    /// </summary>
    public interface IExcelRange : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelSheet Worksheet { get; }

        IExcelAreas Areas { get; }

        IExcelBorders Borders { get; }

        IExcelInterior Interior { get; }

        IExcelFont Font { get; }

        /// <summary>
        /// Text is the displayed text; Value2 is the stored value as a string.
        /// </summary>
        string Text { get; set; }

        string Value2 { get; set; }

        float Left { get; }

        float Top { get; }

        float Width { get; }

        float Height { get; }

        float ColumnWidth { get; set; }

        /// <summary>
        /// Converts centimetres for the caller, unlike ColumnWidth, which uses the host's own width
        /// unit.
        /// </summary>
        void SetColumnWidthFromCentimeters(float centimeters);

        float RowHeight { get; set; }

        /// <summary>
        /// Column and Row give the first cell of the range.
        /// </summary>
        int Column { get; }

        int Row { get; }

        /// <summary>
        /// Count can overflow int on very large ranges; use CountLarge there.
        /// </summary>
        int Count { get; }

        Int64 CountLarge { get; }

        int ColumnsCount { get; }

        int RowsCount { get; }

        string Address { get; }

        string AbsoluteAddress { get; }

        /// <summary>
        /// IsEmpty checks the contents; IsEmptySetting checks the formatting.
        /// </summary>
        bool IsEmpty { get; }

        bool IsEmptySetting { get; }

        bool ShrinkToFit { get; set; }

        bool WrapText { get; set; }

        string NumberFormat { get; set; }

        string Name { get; set; }

        /// <summary>
        /// 公式(A1形式)
        /// </summary>
        string Formula { get; set; }

        /// <summary>
        /// 公式(R1C1形式)
        /// </summary>
        string FormulaR1C1 { get; set; }

        /// <summary>
        /// 是否包含公式
        /// </summary>
        bool HasFormula { get; }

        /// <summary>
        /// 儲存格文字方向
        /// </summary>
        EXCEL_RANGE_ORIENTATION Orientation { get; set; }

        /// <summary>
        /// 儲存格文字方向-角度
        /// </summary>
        int OrientationAngle { get; set; }

        /// <summary>
        /// 水平對齊
        /// </summary>
        EXCEL_HORIZONTAL_ALIGNMENT HorizontalAlignment { get; set; }

        /// <summary>
        /// 垂直對齊
        /// </summary>
        EXCEL_VERTICAL_ALIGNMENT VerticalAlignment { get; set; }

        /// <summary>
        /// 儲存格縮排格式
        /// </summary>
        int IndentLevel { get; set; }

        /// <summary>
        /// 儲存格縮排格式
        /// </summary>
        bool AddIndent { get; set; }

        /// <summary>
        /// 合併儲存格(位於使用中儲存格 或選取合併儲存格範圍中的第一個儲存格)
        /// </summary>
        void Merge();

        /// <summary>
        /// 此指令合併範圍，並解除合併儲存格
        /// </summary>
        bool MergeCells { get; set; }

        /// <summary>
        /// 傳回合併範圍物件
        /// </summary>
        IExcelRange MergeArea { get; }

        /// <summary>
        /// 依照【偏移量】取得新的物件
        /// </summary>
        /// <param name="ColumnOffset">行偏移量</param>
        /// <param name="RowOffset">列偏移量</param>
        /// <returns></returns>
        IExcelRange Offset(int ColumnOffset, int RowOffset);

        /// <summary>
        /// 搜尋文字(從左到右, 從上到下)
        /// </summary>
        /// <param name="what">要搜尋的文字</param>
        /// <returns>尋找到的儲存格物件, 若是不存在則回傳null</returns>
        IExcelRange Find(string what);

        /// <summary>
        /// 搜尋文字(從左到右, 從上到下)
        /// </summary>
        /// <param name="what">要搜尋的文字</param>
        /// <param name="lookAtPart">false:儲存格內容 與全部【what】的參數相同, true為該儲存格內容包含【what】的參數</param>
        /// <returns>尋找到的儲存格物件, 若是不存在則回傳null</returns>
        IExcelRange Find(string what, bool lookAtPart);

        /// <summary>
        /// 搜尋文字(從左到右, 從上到下)
        /// </summary>
        /// <param name="what">要搜尋的文字</param>
        /// <param name="lookAtPart">false:儲存格內容 與全部【what】的參數相同, true為該儲存格內容包含【what】的參數</param>
        /// <param name="matchCase">false:不分大小寫, true:大小寫需要相符</param>
        /// <param name="matchByte">傳 true 要求雙位元字元完全相符。 如果您選取 FALSE，則雙位元字元可與它們的單位元字元對等項目相符。 這個參數只有在您已經安裝或選取日文、中文、韓文或雙位元組其他語言的支援之後，才有效。</param>
        /// <returns>尋找到的儲存格物件, 若是不存在則回傳null</returns>
        IExcelRange Find(string what, bool lookAtPart, bool matchCase, bool matchByte);

        /// <summary>
        /// 尋找下一個符合的文字(需配合 Find後仰使用)
        /// </summary>
        /// <param name="after">指定要搜尋的範圍。 搜尋會從這個儲存格之後開始。 搜尋工作表時，請使用工作表中的一個儲存格，搜尋功能區範圍時，則使用範圍中的一個儲存格。</param>
        /// <returns>尋找到的儲存格物件, 若是不存在則回傳null</returns>
        IExcelRange FindNext(IExcelRange after);

        /// <summary>
        /// 尋找結束(釋放記憶體用)
        /// </summary>
        void FindClose();

        /// <summary>
        /// 若指定做用中工具表以外的工作表，請先 啟用。 若 選取做用中的方塊外的方塊，則該工作表會先 啟用。
        /// </summary>
        /// <returns></returns>
        bool Select();

        /// <summary>
        /// 表示若指定的自我以外的工作表，則先 顯示。 若指定方塊的做用中區域以外的方塊，則該工作表會先 顯示。
        /// </summary>
        bool Show();

        /// <summary>
        /// Next moves to the following cell.
        /// </summary>
        IExcelRange Next { get; }

        /// <summary>
        /// Grid draws every inside and outside line; Box draws only the outer frame.
        /// </summary>
        void WriteGridBorders();

        void WriteBoxBorders();

        /// <summary>
        /// DiagonalDown picks the top-left to bottom-right diagonal; false picks the other one.
        /// </summary>
        void WriteDiagonalBorder(bool DiagonalDown);

        /// <summary>
        /// Inserts cells, shifting existing ones right or down; the delete methods shift the other
        /// way.
        /// </summary>
        void InsertShiftRight();

        void InsertShiftDown();

        void DeleteShiftLeft();

        void DeleteShiftUp();

        /// <summary>
        /// True when the two ranges share at least one cell, the same test as Intersect on the
        /// application.
        /// </summary>
        bool HasIntersect(IExcelRange targetRange);

        /// <summary>
        /// Read as strings in a 2-D array, one element per cell, rows by columns.
        /// </summary>
        string[,] Value { get; }

        /// <summary>
        /// 設定儲存格內容
        /// </summary>
        object[,] RangeValue { set; }

        /// <summary>
        /// One wrapper per cell, each of which must be disposed.
        /// </summary>
        IExcelRange[,] ArrayCells { get; }

        void SetVerticalOrientation();

        /// <summary>
        /// EntireColumn and EntireRow widen the range to whole columns or rows.
        /// </summary>
        IExcelRange EntireColumn { get; }

        IExcelRange EntireRow { get; }

        void AutoFit();

        /// <summary>
        /// 複製整個範圍到剪貼簿
        /// </summary>
        void Copy();

        /// <summary>
        /// 複製到指定的目地範圍
        /// </summary>
        /// <param name="destination">目標範圍</param>
        void Copy(IExcelRange destination);

        /// <summary>
        /// 貼上內容+格式
        /// </summary>
        void PasteAll();

        /// <summary>
        /// The Paste methods paste the clipboard into this range, so call Copy first.
        /// </summary>
        void PasteValue();

        void PasteValueAndNumberFormats();

        void PasteColumnWidths();

        void PasteFormats();

        /// <summary>
        ///  清除公式與值(ClearValue)
        /// </summary>
        void ClearContents();

        /// <summary>
        /// 前置字元
        /// </summary>
        string PrefixCharacter { get; }

        /// <summary>
        /// 因為 Characters 是 function 不能加在 C# interface 中. 實際上正確回傳為 object, device to IExcelCharacters.
        /// </summary>
        /// <param name="Start">第一個字元的位置</param>
        /// <param name="Length">字元數.</param>
        /// <returns></returns>
        IExcelCharacters CharactersRange(object Start, object Length);

        /// <summary>
        /// appearance picks a screen or printer rendering of the picture.
        /// </summary>
        object CopyPicture(EXCEL_PICTURE_APPEARANCE appearance, EXCEL_COPY_PICTURE_FORMAT format);
    }
}
