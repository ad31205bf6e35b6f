/*
 * Declares plug-in contracts: a read-only name, version and date, a settable mode, and a separate
 * assembly version query.
 */
namespace Valsano.DekiSpart {
    using System;

    /// <summary>
    /// No values are assigned, so OP_OK is 0, OP_LOADMISS is 1 and OP_NOKEYCODE is 2.
    /// </summary>
    public enum OPTION_MODE {
        OP_OK,

        OP_LOADMISS,

        OP_NOKEYCODE
    }
    public interface IKsPlugIn {
        string Name { get; }
        string Version { get; }
        string Date  { get; }
        OPTION_MODE  Mode { get; set; }
    }

    public interface IKsPlugInInfo {
        int TypeAssemblyVersion { get; }
    }
}
