/*
 * Worksheet calculation helpers applied to a range wrapper, returning a bool for the error test
 * and an int count.
 */
namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    public interface IExcelWorkSheetFunction : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        bool IsError(IExcelRange range);


        int CountA(IExcelRange range); //非空值的个数
    }
}
