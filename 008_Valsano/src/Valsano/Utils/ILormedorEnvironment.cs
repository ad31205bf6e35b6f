/*
 * Supplies common-files, binary, external-binary and temporary paths, plus a temporary file name.
 */
namespace Valsano.Utils
{
    public interface ILormedorEnvironment
    {
        string GetCommonFilesPath();
        string GetCommonFilesBinPath();
        string GetCommonFilesExternalBinPath();
        string GetTempPath();
        string GetTempFileName();
    }
}
