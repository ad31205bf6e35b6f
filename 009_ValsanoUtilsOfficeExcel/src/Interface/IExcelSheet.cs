namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    /// <summary>
    /// Wraps one sheet of a workbook, which may be a chart or other non-worksheet; check
    /// IsWorkSheet before using cell members.
    /// </summary>
    public interface IExcelSheet : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        /// <summary>
        /// Setting the name must keep it unique within the workbook.
        /// </summary>
        string Name { get; set; }

        void Activate();

        void Select();

        bool Visible { get; set; }

        /// <summary>
        /// Cell, range and page-break members only make sense when this returns true.
        /// </summary>
        bool IsWorkSheet();

        /// <summary>
        /// True while an auto filter hides rows; ReleaseAutoFilter clears it.
        /// </summary>
        bool FilterMode { get; }

        /// <summary>
        /// shapes list
        /// </summary>
        IExcelShapes Shapes { get; }

        /// <summary>
        /// 获得指定单元格
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        IExcelRange GetRange(int colIndex , int rowIndex);

        /// <summary>
        /// Arguments go column first, then row, unlike the spreadsheet's usual row-first order.
        /// </summary>
        IExcelRange GetRange(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex);

        /// <summary>
        /// Takes an address string in the spreadsheet's own notation.
        /// </summary>
        IExcelRange GetRange(string address);

        /// <summary>
        /// Covers whole columns from start to end inclusive.
        /// </summary>
        IExcelRange GetColumunRange(int startColIndex , int endColIndex);

        /// <summary>
        /// Covers whole rows from start to end inclusive.
        /// </summary>
        IExcelRange GetRowRange(int startRowIndex , int endRowIndex);

        /// <summary>
        /// columns collection
        /// </summary>
        IExcelRange Columns { get; }

        /// <summary>
        /// row collection
        /// </summary>
        IExcelRange Rows { get; }

        /// <summary>
        /// 获得已使用的范围
        /// </summary>
        IExcelRange UsedRange { get; }

        // -----------分页信息----------

        void ResetAllPageBreaks();

        /// <summary>
        /// 当前工作表水平分页列表
        /// </summary>
        IExcelPageBreaks HPageBreaks { get; }

        /// <summary>
        /// 当前工作表垂直分页列表
        /// </summary>
        IExcelPageBreaks VPageBreaks { get; }

        /// <summary>
        /// 页面设置
        /// </summary>
        IExcelPageSetup PageSetup { get;}

        /// <summary>
        /// 名字集合
        /// </summary>
        IExcelNames Names { get; }

        /// <summary>
        /// 超链接
        /// </summary>
        IExcelHyperlinks Hyperlinks { get; }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="value"></param>
        void WriteValue(int colIndex, int rowIndex, string value);

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="value"></param>
        void Write(int colIndex, int rowIndex, string value);

        /// <summary>
        /// 写入文本
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="value"></param>
        void WriteValueAsText(int colIndex, int rowIndex, string value);

        /// <summary>
        /// 写入默认行为（根据格式，写入具体的类型）
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="text"></param>
        void WriteText(int colIndex, int rowIndex, string text);

        /// <summary>
        /// Grid borders draw every inner and outer cell edge; box borders draw only the outline.
        /// </summary>
        void WriteGridBorders(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex);

        void WriteBoxBorders(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex);

        /// <summary>
        /// The corners use the same column-first order as GetRange.
        /// </summary>
        void MergeCell(int startColIndex, int startRowIndex, int endColIndex, int endRowIndex);

        /// <summary>
        /// Overloads without a size or offset leave those to the implementation.
        /// </summary>
        IExcelShape WritePicture(string fileName, int colIndex, int rowIndex);

        IExcelShape WritePicture(string fileName, int colIndex, int rowIndex, double width,double height);


        /// <summary>
        /// Top comes before left here, which is the reverse of AddPicture.
        /// </summary>
        IExcelShape WritePicture(string fileName, int colIndex, int rowIndex, double width, double height, double top, double left);

        IExcelShape WritePicture(string fileName, IExcelRange range);

        /// <summary>
        /// Binds key to cellRange as a named range for this sheet.
        /// </summary>
        void WriteSheetNameRange(string key, string data, IExcelRange cellRange);

        /// <summary>
        /// 插入新列
        /// </summary>
        /// <param name="colIndex"></param>
        void InsertColumun(int colIndex);

        /// <summary>
        /// 插入新行
        /// </summary>
        /// <param name="rowIndex"></param>
        void InsertRow(int rowIndex);

        /// <summary>
        /// Removing a column or row shifts later indexes, so delete from the highest index down.
        /// </summary>
        void DeleteColumun(int colIndex);


        /// <summary>
        /// Later rows move up, so indexes taken before the call become stale.
        /// </summary>
        void DeleteRow(int rowIndex);

        /// <summary>
        /// 另存为XLS对象
        /// </summary>
        /// <param name="filename"></param>
        void SaveCopyAsXLS(string filename);

        /// <summary>
        /// 保存拷贝（结果文件为create文件）
        /// </summary>
        /// <param name="filename"></param>
        void SaveCopyAsXLS(string filename , IExcelBook activateWorkbook);

        /// <summary>
        /// 另存为xlsx文件
        /// </summary>
        /// <param name="filename"></param>
        void SaveCopyAsXLSX(string filename);

        /// <summary>
        /// 保存拷贝（结果文件为create文件）
        /// </summary>
        /// <param name="filename"></param>
        void SaveCopyAsXLSX(string filename, IExcelBook activateWorkbook);


        /// <summary>
        /// 数据透视表
        /// </summary>
        /// <returns></returns>
        IExcelPivotTables PivotTables();


        /// <summary>
        /// 是否锁定了
        /// </summary>
        bool ProtectContents { get; }

        /// <summary>
        /// 单元格
        /// </summary>
        IExcelRange Cells { get; }

        /// <summary>
        /// 标准的行高（用points表示）
        /// </summary>
        float StandardHeight { get; }

        /// <summary>
        /// 标准的列宽（用points表示）
        /// </summary>
        float StandardWidth { get; set; }

        /// <summary>
        /// Applies only to rows from start to end inclusive.
        /// </summary>
        void AutoFitRowHeight(int startRowIndex , int endRowIndex);

        /// <summary>
        /// Pastes the clipboard at the current selection on this sheet.
        /// </summary>
        void Paste();

        /// <summary>
        /// Printer and page settings come from the given Windows Forms PrinterSettings.
        /// </summary>
        void PrintOut(System.Drawing.Printing.PrinterSettings settings);

        /// <summary>
        /// 是否为一个空的工作表
        /// </summary>
        bool IsEmpty();

        /// <summary>
        /// 删除
        /// </summary>
        void Delete();

        /// <summary>
        /// 关闭过滤
        /// </summary>
        void ReleaseAutoFilter();

        /// <summary>
        /// 设置背景图片
        /// </summary>
        /// <param name="Filename"></param>
        void SetBackgroundPicture(string Filename);

        /// <summary>
        /// Typed as object because the parent may be a workbook or another container.
        /// </summary>
        object Parent { get; }

        /// <summary>
        /// 另存为
        /// </summary>
        void ExportAsFixedFormat(ExcelFixedFormatType fixedFormatType, string filename, ExcelFixedFormatQuality fixedFormatQuality);
    }
}
