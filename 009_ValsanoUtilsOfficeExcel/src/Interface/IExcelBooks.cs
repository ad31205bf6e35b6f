/*
 * Declares the workbook collection: count, positional access, creating new books in either file
 * format, and several Open overloads.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelBooks : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelBook Book(int index);

        IExcelBook this[int index] { get; }

        IExcelBook AddXLSBook();

        IExcelBook AddXLSXBook();

        IEnumerator<IExcelBook> GetEnumerator();

        /// <summary>
        /// The short Open, OpenReadOnly and OpenNoUpdateLinks forms fix some options. The
        /// three-argument Open sets readOnly and showUpdateLinks explicitly, and OpenWithPassword
        /// adds read and write passwords.
        /// </summary>
        IExcelBook Open(string filename);

        IExcelBook OpenReadOnly(string filename);

        IExcelBook OpenNoUpdateLinks(string filename);

        IExcelBook Open(string filename, bool readOnly, bool showUpdateLinks);

        IExcelBook OpenWithPassword(string filename, bool readOnly, bool showUpdateLinks, string readPassword, string writePassword);
    }
}
