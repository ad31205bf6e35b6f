namespace Valsano.Utils.Office.Excel.Interface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Ordered sheet collection; indexes follow tab order.
    /// </summary>
    public interface IExcelSheets : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        /// <summary>
        /// Includes hidden sheets and non-worksheets.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Does the same job as the indexer, which gives two access paths.
        /// </summary>
        IExcelSheet Sheet(int index);

        /// <summary>
        /// 获得子集
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        IExcelSheets GetSheets(string[] names);

        /// <summary>
        /// Shares its index base with Sheet(int).
        /// </summary>
        IExcelSheet this[int index] { get;}

        /// <summary>
        /// Adds a sheet under the application's default name.
        /// </summary>
        IExcelSheet Add();

        /// <summary>
        /// 添加新的工作表
        /// </summary>
        /// <param name="sheetName"></param>
        IExcelSheet Add(string sheetName);

        /// <summary>
        /// 添加新的工作表
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        void Add(IExcelSheet sheet);

        /// <summary>
        /// Appends several sheets in one call, keeping their relative order.
        /// </summary>
        void Add(IExcelSheets sheets);

        /// <summary>
        /// 插入新的工作表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sheet"></param>
        void Insert(int index , IExcelSheet sheet);

        /// <summary>
        /// Inserts the group in front of the sheet at index.
        /// </summary>
        void Insert(int index, IExcelSheets sheets);

        /// <summary>
        /// 移动工作表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sheet"></param>
        void Move(int index, IExcelSheet sheet);

        /// <summary>
        /// The sheets move together and keep their relative order.
        /// </summary>
        void Move(int index, IExcelSheets sheets);

        /// <summary>
        /// 删除工作表 
        /// </summary>
        /// <param name="index"></param>
        void RemoveAt(int index);

        /// <summary>
        /// Look up the position by name; a missing name gives an implementation-defined result.
        /// </summary>
        int IndexOf(string sheetName);

        IEnumerator<IExcelSheet> GetEnumerator();
    }
}
