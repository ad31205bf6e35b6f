/*
 * Supplies the application's folder layout: a Common Files folder (with Bin and ExternalBin below
 * it) beside the running executable, and temporary paths under a "Lormedor" subdirectory obtained
 * from FileUtility. The constructor creates the temporary directory if it is missing, so later
 * temporary-file calls can write there.
 */
using System.Windows.Forms;

namespace Valsano.Utils
{
    public class LormedorEnvironment : ILormedorEnvironment
    {
        public LormedorEnvironment()
        {
            var tempPath = GetTempPath();

            if (!System.IO.Directory.Exists(tempPath))
            {
                // CreateDirectory also creates any missing parent directories.
                System.IO.Directory.CreateDirectory(tempPath);
            }
        }

        public string GetCommonFilesPath()
        {
            // For example, if the home path is H, the result is H + "Common Files\" and the Bin
            // path is H + "Common Files\Bin\".
            return (GetHomePath() + "Common Files" + "\\");
        }

        public string GetCommonFilesBinPath()
        {
            return (GetCommonFilesPath() + "Bin" + "\\");
        }

        public string GetCommonFilesExternalBinPath()
        {
            return (GetCommonFilesPath() + "ExternalBin" + "\\");
        }

        public string GetTempPath()
        {
            return FileUtility.GetTempPath(HomeSubDirectoryName);
        }

        public string GetTempFileName()
        {
            return FileUtility.GetTempFileName(HomeSubDirectoryName);
        }

        #region private members

        private const string HomeSubDirectoryName = "Lormedor";

        private static string GetExecPath()
        {
            return Application.ExecutablePath;
        }

        private static string GetHomePath()
        {
            // The home path is derived from the executable's full path through PathString.GetPath.
            return new PathString(GetExecPath()).GetPath();
        }

        #endregion

    }
}
