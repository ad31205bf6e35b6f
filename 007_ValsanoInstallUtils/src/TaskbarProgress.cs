/*
 * Sets the progress bar and state of a window's taskbar button through the shell taskbar COM
 * object. The COM object is created lazily on first use and kept in a static field. Both calls do
 * nothing before NT 6.1, so callers need no version check.
 */
using System;
using System.Runtime.InteropServices;

namespace Valsano.Install.Utils
{
    /// <summary>
    /// タスクバーボタンの進捗表示（ITaskbarList3、Windows 7 以降）
    /// </summary>
    public static class TaskbarProgress
    {
        public enum TaskbarStates
        {
            /// <summary>
            /// Only the cleared state is declared; the value is passed straight to the COM call.
            /// </summary>
            NoProgress = 0
        }

        /// <summary>
        /// Methods are bound by their slot position, not by name, so the order, including the
        /// inherited ITaskbarList and ITaskbarList2 methods, must match the COM interface exactly.
        /// </summary>
        [ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            // ITaskbarList
            [PreserveSig] void HrInit();
            [PreserveSig] void AddTab(IntPtr hwnd);
            [PreserveSig] void DeleteTab(IntPtr hwnd);
            [PreserveSig] void ActivateTab(IntPtr hwnd);
            [PreserveSig] void SetActiveAlt(IntPtr hwnd);
            // ITaskbarList2
            [PreserveSig] void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);
            // ITaskbarList3
            [PreserveSig] void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
            [PreserveSig] void SetProgressState(IntPtr hwnd, TaskbarStates state);
        }

        [ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
        private class TaskbarInstance
        {
        }

        /// <summary>
        /// Evaluated once; NT 6.1 is the first version that offers the progress interface.
        /// </summary>
        private static readonly bool taskbarSupported = Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1);

        private static ITaskbarList3 _taskbarInstance;

        private static ITaskbarList3 Instance
        {
            // Creating the ComImport class creates the COM object, and the cast queries it for the
            // interface.
            get { return _taskbarInstance ?? (_taskbarInstance = (ITaskbarList3)new TaskbarInstance()); }
        }

        public static void SetState(IntPtr windowHandle, TaskbarStates taskbarState)
        {
            if (taskbarSupported) Instance.SetProgressState(windowHandle, taskbarState);
        }

        public static void SetValue(IntPtr windowHandle, long progressValue, long progressMax)
        {
            // Negative values wrap around when cast to ulong, so both must be zero or more.
            if (taskbarSupported) Instance.SetProgressValue(windowHandle, (ulong)progressValue, (ulong)progressMax);
        }
    }
}
