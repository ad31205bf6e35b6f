/*
 * Makes sure KsVirtualEnvironment.dll is loaded before its two exports, IsVPC and IsVMWare, are
 * called through P/Invoke. The static constructor reuses a copy already in the process or loads
 * one from the common-files bin path, and throws if neither works.
 */
using System;
using System.Runtime.InteropServices;
using Valsano.Win32;

namespace Valsano.DekiSpart
{
    public class KsVirtualEnvironmentDLL
    {
        //KsVirtualEnvironment.dll

        private const string CoKsVirtualEnvironmentDLLName = "KsVirtualEnvironment.dll";

        static IntPtr m_DllHandle = IntPtr.Zero;

        static KsVirtualEnvironmentDLL()
        {
            m_DllHandle = IntPtr.Zero;

            string dllName = "";

            m_DllHandle = Kernel32DLL.GetModuleHandle(CoKsVirtualEnvironmentDLLName);
            // Only when no module of that name is loaded is the common-files copy loaded, so the
            // DllImport calls bind to whichever module is already in memory.
            if (m_DllHandle == IntPtr.Zero)
            {
                dllName = KsEnvironment.GetCommonFilesBinPath();
                m_DllHandle = Kernel32DLL.LoadLibrary(dllName + CoKsVirtualEnvironmentDLLName);
            }

            if (m_DllHandle == IntPtr.Zero)
            {
                // The exception escapes the static constructor, so every later use of the class
                // fails with TypeInitializationException.
                throw new Exception(dllName + CoKsVirtualEnvironmentDLLName + "のロードに失敗しました");
            }
        }

        /// <summary>
        /// VPCならtrueを返す
        /// </summary>
        [DllImport(CoKsVirtualEnvironmentDLLName, CharSet = CharSet.Ansi)]
        public static extern bool IsVPC();

        /// <summary>
        /// VMWareならtrueを返す
        /// </summary>
        [DllImport(CoKsVirtualEnvironmentDLLName, CharSet = CharSet.Ansi)]
        public static extern bool IsVMWare();


    }
}
