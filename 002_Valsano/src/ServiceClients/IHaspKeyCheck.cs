/*
 * Declares the same seven members, with the same signatures, as IKsCvUtilsService2, leaving out
 * only its GetCurrentWindowHwnd query.
 */
namespace ServiceClients
{
    internal interface IHaspKeyCheck {
        void Load();
        int KeyCheck();
        int CheckProtect(string prgID, string caption1, string caption2, int codeHigh);
        int HASPUseAppName(int useFlg, string appNeme);
        int SetSystemPath(string systemPath);
        bool InputtedKeycode(string section, string seed);
        void RestoreHASPUseAppName();
    }
}
