/*
 * Runs inside the service host and forwards checks and settings to native routines. Each string
 * argument is copied into a fresh `StringBuilder`, and each native result is returned unchanged;
 * the window handle is the one value that comes from a managed utility instead.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using Native;
    using Valsano.Utils;

    [Serializable]
    internal class KsCvUtilsService : IKsCvUtilsService
    {
        public void Load()
        {
            // Only calls the native routine and returns; this side does nothing else.
            KsCvUtilsNative.DoNothing();
        }

        public int KeyCheck()
        {
            return KsCvUtilsNative.KeyCheck();
        }

        public int CheckProtect(string prgID, string caption1, string caption2, int codeHigh)
        {
            // Each of the three strings gets its own new builder; `codeHigh` is passed through
            // unchanged.
            return KsCvUtilsNative.CheckProtect(new StringBuilder(prgID), new StringBuilder(caption1), new StringBuilder(caption2), codeHigh);
        }

        public int HASPUseAppName(int useFlg, string appNeme)
        {
            return KsCvUtilsNative.HASPUseAppName(useFlg, new StringBuilder(appNeme));
        }

        public int SetSystemPath(string systemPath)
        {
            return KsCvUtilsNative.SetSystemPath(new StringBuilder(systemPath));
        }

        public bool InputtedKeycode(string section, string seed)
        {
            return KsCvUtilsNative.InputtedKeycode(new StringBuilder(section), new StringBuilder(seed));
        }

        public void RestoreHASPUseAppName()
        {
            KsCvUtilsNative.RestoreHASPUseAppName();
        }

        public IntPtr GetCurrentWindowHwnd()
        {
            // The handle comes from `SystemEnvironmentUtility` in this process, not from a native
            // library; the `PctView` wrapper reads it in the same way through its service.
            return SystemEnvironmentUtility.GetCurrentWindowHwnd();
        }
    }
}
