/*
 * Wraps the background Excel application handed out by ExcelUtils.GetBackApplication. The
 * constructor obtains it, the two create methods add a new workbook through AddXLSBook or
 * AddXLSXBook, and disposing calls ExcelUtils.QuitBackApplication.
 */
using System;
using Valsano.Utils.Office.Excel.Interface;

namespace Valsano.Utils.Office.Excel.Print
{
    /// <summary>
    /// Excel印刷系処理全般
    /// </summary>
    public class PrintExcelController : IDisposable
    {
        private IExcelApplication m_Excel;
        private bool m_bDisposed;

        public PrintExcelController()
        {
            this.m_Excel = ExcelUtils.GetBackApplication();
        }

        #region "Dispose"

        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// m_bDisposed makes the quit happen at most once per instance. The disposing argument is
        /// not consulted, and with no finalizer only Dispose() calls this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.m_bDisposed)
            {
                return;
            }

            this.m_bDisposed = true;

            ExcelUtils.QuitBackApplication();
        }

        /// <summary>
        /// Lets derived classes check whether the background application has already been quit.
        /// </summary>
        protected bool Disposed
        {
            get
            {
                return m_bDisposed;
            }
        }
        #endregion
        public IExcelApplication Application
        {
            get
            {
                return m_Excel;
            }
        }

        /// <summary>
        /// 新規ブック作成
        /// </summary>
        /// <returns></returns>
        public IExcelBook CreateNewBook()
        {
            return m_Excel.Books.AddXLSBook();
        }
        /// <summary>
        /// 新規ブック作成
        /// </summary>
        /// <returns></returns>
        public IExcelBook CreateNewBookXLSX()
        {
            return m_Excel.Books.AddXLSXBook();
        }
    }
}
