/*
 * Answers a single OS check by calling a shlwapi export imported by ordinal rather than by name.
 */
using System.Runtime.InteropServices;

namespace Valsano.Install.Utils.Common
{
    public class WindowsServerUtils
    {
        private const int PRODUCT_DATACENTER_SERVER = 29;

        [DllImport("shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "#437")]
        private static extern bool IsOS(int os);

        public static bool IsWindowsServer()
        {
            // The native call's answer for the value 29 is returned unchanged.
            return IsOS(PRODUCT_DATACENTER_SERVER);
        }
    }
}
