/*
 * Forwards two native explorer calls, passing the caller's title and output builders through so
 * results are written into those same instances.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using Native;

    [Serializable]
    internal class KsExplorerService : IKsExplorerService
    {
        public int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
        {
            // `pOutFileName` is declared ref but is never reassigned here, so any output reaches
            // the caller by filling the builder that was passed in.
            return KsExplorerNative.KsExplorerExecute(appViewMode, extensionViewMode, pTitle, pOutFileName);
        }

        public int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
        {
            return KsExplorerNative.KsExplorerExecuteMulti(appViewMode, extensionViewMode, pTitle, pOutFileName);
        }
    }
}
