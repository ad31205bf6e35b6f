/*
 * Declares the workbook contract: access to sheets, windows and names, the save, save-as and
 * save-copy families, printing, link management and custom XML parts. SaveAs variants change the
 * open workbook's file, while SaveCopyAs variants write a copy and leave the in-memory workbook as
 * it was. Link members come in a query, change and release set, with IsReleaseLinkSupport telling
 * whether release is offered. Custom XML parts are added from a string and then identified by the
 * returned string id for lookup and deletion.
 */
using System;
using System.Drawing.Printing;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelBook : IDisposable
    {
        IExcelApplication Application { get; }

        IExcelSheet ActiveSheet { get; }

        string Name { get; }

        string FullName { get; }

        IExcelSheets Sheets { get; }

        IExcelWindows Windows { get; }

        IExcelNames Names { get; }


        bool ProtectStructure { get; }

        /// <summary>
        /// 儲存檔案
        /// </summary>
        void Save();

        /// <summary>
        /// 另存新檔
        /// </summary>
        /// <param name="filename">工作簿檔名</param>
        void SaveAs(string filename);

        /// <summary>
        /// 另存新檔XLS
        /// </summary>
        /// <param name="filename">工作簿檔名</param>
        void SaveAsXLS(string filename);

        /// <summary>
        /// 另存新檔XLSX
        /// </summary>
        /// <param name="filename">工作簿檔名</param>
        void SaveAsXLSX(string filename);

        /// <summary>
        /// 以使用密碼的方式另存新檔
        /// </summary>
        /// <param name="filename">工作簿檔名</param>
        /// <param name="readPassword">讀取密碼</param>
        /// <param name="writePassword">寫入密碼</param>
        void SaveAsWithPassword(string filename, string readPassword, string writePassword);

        /// <summary>
        /// 儲存檔案的副本而不修改記憶體中開啟的活頁簿
        /// </summary>
        /// <param name="filename">工作簿副本的檔名</param>
        void SaveCopyAs(string filename);

        /// <summary>
        /// 儲存XLS檔案的副本而不修改記憶體中開啟的活頁簿
        /// </summary>
        /// <param name="filename">工作簿副本的檔名</param>
        void SaveCopyAsXLS(string filename);

        /// <summary>
        /// 儲存XLSX檔案的副本而不修改記憶體中開啟的活頁簿
        /// </summary>
        /// <param name="filename">工作簿副本的檔名</param>
        void SaveCopyAsXLSX(string filename);

        /// <summary>
        /// Saved is writable, so callers can change the flag directly without saving the workbook.
        /// </summary>
        bool Saved { get; set; }

        bool ReadOnly { get; }

        bool WriteReserved { get; }

        bool MultiUserEditing { get; }

        void Activate();

        void Close();

        void PrintOut(PrinterSettings printerSettings);

        /// <summary>
        /// Takes the same PrinterSettings as PrintOut, so callers can pass one configured object to
        /// either method.
        /// </summary>
        void PrintOutExportNoFile(PrinterSettings printerSettings);

        bool IsXLSFileFormat();

        bool IsXLSXFileFormat();

        /// <summary>
        /// ChangeExcelLinkAll, ExcelLinkExists and ReleaseExcelLinkAll act on all links at once.
        /// Check IsReleaseLinkSupport before calling ReleaseExcelLinkAll.
        /// </summary>
        void ChangeExcelLinkAll(string newName);

        bool IsReleaseLinkSupport { get; }

        bool ExcelLinkExists { get; }

        void ReleaseExcelLinkAll();

        /// <summary>
        /// Returns a string id; pass that same id to GetCustomXmlPart and DeleteCustomXmlPart.
        /// </summary>
        string AddCustomXmlPart(string xmlString);

        void DeleteCustomXmlPart(string id);

        string GetCustomXmlPart(string ID);

        EXCEL_DISPLAY_DRAWING_OBJECTS DisplayDrawingObjects { get; set; }
    }
}
