/*
 * Declares the kernel32 calls for searching files by name: FindFirstFile fills a FindData object
 * and returns a search handle, which the caller must pass to FindClose. FindData is a class laid
 * out sequentially to match the native WIN32_FIND_DATA record, so field order and the two fixed
 * string lengths must not change.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace FileSystemInterop
{
    internal static class NativeFileMethods
    {
        /// <summary>
        /// Because FindData is a class marked [In, Out], the marshaller copies the native record
        /// back into its fields after the call; CharSet.Auto picks the wide-character entry point
        /// on Unicode systems.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr FindFirstFile(string fileName, [In, Out] FindData data);

        [DllImport("kernel32.dll")]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        internal static extern bool FindClose(IntPtr handle);

        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        [BestFitMapping(false)]
        internal class FindData
        {
            internal int fileAttributes;
            internal int creationTimeLow;
            internal int creationTimeHigh;
            internal int lastAccessTimeLow;
            internal int lastAccessTimeHigh;
            internal int lastWriteTimeLow;
            internal int lastWriteTimeHigh;
            /// <summary>
            /// The native record stores the high 32 bits of the size before the low ones; a full
            /// size is ((long)fileSizeHigh &lt;&lt; 32) | (uint)fileSizeLow.
            /// </summary>
            internal int fileSizeHigh;
            internal int fileSizeLow;
            internal int reserved0;
            internal int reserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            internal string fileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            internal string alternateFileName;
        }
    }
}
