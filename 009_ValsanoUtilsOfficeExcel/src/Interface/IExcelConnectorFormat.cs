/*
 * Declares a connector that attaches its start or end to a shape at a numbered connection site.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelConnectorFormat : IDisposable
    {
        IExcelApplication Application { get; }

        void BeginConnect(IExcelShape ConnectedShape, int ConnectionSite);

        void EndConnect(IExcelShape ConnectedShape, int ConnectionSite);
    }
}
