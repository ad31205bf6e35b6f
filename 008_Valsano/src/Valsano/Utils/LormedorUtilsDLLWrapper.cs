/*
 * Gets the machine code string from the native library in two calls: first with null to learn the
 * length, then with a StringBuilder of that capacity to receive the text.
 */
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Valsano.Win32;

namespace Valsano.Utils
{
    /// <summary>
    /// LormedorUtils.dllをCLRから使用するためにStaticメンバで固めたクラス
    /// </summary>
    public class LormedorUtilsDLLWrapper
    {
        /// <summary>
        /// 機械コードを取得します
        /// </summary>
        /// <returns></returns>
        public static string GetMachineCode()
        {
            // 取得したマシンコードを格納するバッファーを宣言。
            int bufSize = FileSystemInterop.NativeUtilsLoader.GetMachineCode(null);
            // The capacity is exactly the length reported by the first call.
            StringBuilder outVal = new StringBuilder(bufSize);

            // マシンコードの取得
            FileSystemInterop.NativeUtilsLoader.GetMachineCode(outVal);

            return outVal.ToString();
        }
    }
}
