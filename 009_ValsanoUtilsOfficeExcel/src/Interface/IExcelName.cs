/*
 * Declares a defined name with its name, local name, value, referenced range and deletion.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelName : IDisposable
    {
        IExcelApplication Application { get; }

        /// <summary>
        /// 名稱
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 名稱
        /// </summary>
        string NameLocal { get; set; }


        string Value { get; set; }

        /// <summary>
        /// RefersToRange can be set as well as read, so a name can be pointed at another range
        /// through this property.
        /// </summary>
        IExcelRange RefersToRange { get; set; }

        /// <summary>
        /// Name刪除
        /// </summary>
        void Delete();
    }
}
