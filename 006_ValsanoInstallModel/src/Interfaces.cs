/*
 * IInstallItem describes an installable item for display and selection. It extends
 * IInstallSubItems, so each item also exposes its downloads through enumeration, an indexer by
 * download index, a count and a total size.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Install.Model {
    public interface IInstallItem: IInstallSubItems {
        int Index { get; }
        bool Check { get; set; }
        bool DefaultCheck { get; set; }
        string SoftCode { get; }
        string Name { get; }
        string DisplayName { get; }
        string AddText { get; set; }
        string Version { get; }
        string SizeMB { get; }
        string PreconditionID { get; }
    }

    public interface IInstallSubItems: IEnumerable<InstallSubItem> {
        int Size { get; }
        int Count { get; }
        InstallSubItem this[int dlIndex] { get; }
    }
}
