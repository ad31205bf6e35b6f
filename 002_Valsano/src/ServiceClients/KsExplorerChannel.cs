/*
 * Adapts the KsExplorerNative calls to IKsExplorerExecutor and forwards every argument unchanged,
 * including the caller's own pOutFileName builder instance.
 */
using System.Text;
using Native;

namespace ServiceClients
{
	internal class KsExplorerChannel : IKsExplorerExecutor
	{
		public int KsExplorerExecute(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
		{
			return KsExplorerNative.KsExplorerExecute(appViewMode, extensionViewMode, pTitle, pOutFileName);
		}

		public int KsExplorerExecuteMulti(int appViewMode, int extensionViewMode, StringBuilder pTitle, ref StringBuilder pOutFileName)
		{
			return KsExplorerNative.KsExplorerExecuteMulti(appViewMode, extensionViewMode, pTitle, pOutFileName);
		}
	}
}
