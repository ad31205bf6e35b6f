/*
 * Declares the command bar collection: bars are looked up by position or by name, created with
 * Add, and enumerated. A single update callback is stored in OnUpdateEvent.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.Office.Excel.Interface
{
    public delegate void Event_CommandBarsEvents_OnUpdateEventHandler();

    public interface IExcelCommandBars : IDisposable
    {
        IExcelApplication Application { get; }

        int Count { get; }

        IExcelCommandBar Add(String name, ExcelMsoBarPosition position, bool menuBar, bool temporary);

        IExcelCommandBar this[int Index] { get; }

        IExcelCommandBar this[String name] { get; }

        /// <summary>
        /// GetEnumerator matches the foreach pattern, so foreach works even though the interface
        /// does not extend IEnumerable.
        /// </summary>
        IEnumerator<IExcelCommandBar> GetEnumerator();

        Event_CommandBarsEvents_OnUpdateEventHandler OnUpdateEvent { get; set; }
    }
}
