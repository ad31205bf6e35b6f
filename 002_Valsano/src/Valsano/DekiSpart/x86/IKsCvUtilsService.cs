/*
 * A service contract of eight operations. Four return an int, InputtedKeycode returns a bool and
 * GetCurrentWindowHwnd returns a window handle as an IntPtr. Load and RestoreHASPUseAppName take
 * no arguments and return nothing.
 */
namespace Valsano.DekiSpart.x86 {
    using System;
    using System.ServiceModel;

    /// <summary>
    /// KsCvUtils.dll クラス用インターフェース
    /// </summary>
    [ServiceContract()]
    internal interface IKsCvUtilsService {
        [OperationContract()]
        void Load();

        [OperationContract()]
        int KeyCheck();

        [OperationContract()]
        int CheckProtect(string prgID, string caption1, string caption2, int codeHigh);

        [OperationContract()]
        int HASPUseAppName(int useFlg, string appNeme);

        [OperationContract()]
        int SetSystemPath(string systemPath);

        [OperationContract()]
        bool InputtedKeycode(string section, string seed);

        [OperationContract()]
        void RestoreHASPUseAppName();

        [OperationContract()]
        IntPtr GetCurrentWindowHwnd();
    }
}
