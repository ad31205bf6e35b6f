/*
 * Reports whether the DEG utilities are present by checking for DegUtils.dll in the common files
 * bin folder. It also reads the JIS count through a UtilsDll command, whose result comes back in
 * liData.
 */
using System.IO;
using Valsano.DekiSpart;
using DegDllBridge;

namespace Valsano.DekiSpart.DEG
{
    public static class DegUtils 
    {
        /// DEG14がインストールされた環境でのみ
        /// DEG利用
        public static bool IsInstalled()
        {
            string path = KsEnvironment.GetCommonFilesBinPath();
            string name = "DegUtils.dll";
            return File.Exists(path + name);
        }
        

        public static int GetJisCount()
        {
            UtilsCommand Data = new UtilsCommand();
            Data.CmdNo = UtilsCommandType.cDUCJisCnt;

            UtilsDll.ExecuteUtilsCommand(ref Data);

            return Data.liData;
        }

    }

}
