/*
 * Builds a Windows shortcut file pointing at sourcePath through the WSH COM shell object,
 * returning true on success and false after logging any exception.
 */
using System;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

namespace Valsano.Install.Utils.Common
{
    public static class ShortCutUtil
    {
        public static bool CreateShortCut( String sourcePath, String createPath)
        {
            try
            {
                dynamic shellObject = new IWshRuntimeLibrary.WshShell();
                // The .lnk extension is appended here, so a createPath of "Tool" yields
                // "Tool.lnk".
                dynamic shortCutObject = shellObject.CreateShortcut(createPath + ".lnk");
                shortCutObject.TargetPath = sourcePath;
                shortCutObject.Save();
                Marshal.FinalReleaseComObject(shortCutObject);
                Marshal.FinalReleaseComObject(shellObject);
                return true;
            }
            catch (System.Exception err)
            {
                // Failures are logged and reported through the false result, never rethrown.
                ErrorUtil.Instance.Log("ShortCutUtil - CreateShortCut", err);
                return false;
            }
            
        }
    }
}
