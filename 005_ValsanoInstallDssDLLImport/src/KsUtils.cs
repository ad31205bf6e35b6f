using System.Text;
using System.Runtime.InteropServices;

namespace Valsano.Install.Dss.DLLImport {
    /// <summary>
    /// KsUtils.dll操作クラス
    /// </summary>
    public class KsUtils {
        /// <summary>
        /// バッファ
        /// </summary>
        private static readonly int BUF_LEN = 260;


        /// <summary>
        /// ネイティブメソッド
        /// </summary>
        private static class NativeMethods {
            #region 定数宣言領域

            /// <summary>
            ///  KsUtils.dllパス
            /// </summary>
            private const string DLL_PATH = DllStatic.DLL_PATH + "KsUtils.dll";

            #endregion

            #region DLL関数

            /// <summary>
            /// ４１DSSユーザコードを認証する
            /// </summary>
            /// <param name="isUseGui">INT isUseGui</param>
            /// <param name="userCode">INT* userCode</param>
            /// <param name="errorGrade">int* errorGrade</param>
            /// <param name="errorCode">DWORD* errorCode</param>
            /// <param name="strBuf">LPSTR strBuf</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            /// <remarks>USBメモリ対応</remarks>
            [DllImport(DLL_PATH, EntryPoint = "DSSCodeCheck",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int DSSCodeCheck(int isUseGui, ref int userCode, out int errorGrade, out uint errorCode, StringBuilder strBuf);
        }
        #endregion

        /// <summary>
        /// ４１DSSユーザコードを認証する
        /// </summary>
        /// <param name="dispMessage">isUseGui</param>
        /// <returns>null : アクセス権なし other : ユーザーID</returns>
        public static string GetUserID(bool dispMessage = false) {
            // The code starts at -1 and is passed by reference, so the native check can overwrite
            // it with the authenticated user code.
            int userCode = -1;
            // When access is refused, the method returns null instead of a partly formatted ID.
            if (!checkAccess(dispMessage, ref userCode)) {
                return null;
            }
            // The code is zero-padded to eight digits, for example 1234 becomes "00001234". A code
            // of nine or more digits is not cut, and a negative code keeps its sign, for example
            // -1 becomes "-00000001".
            return string.Format("{0:00000000}", userCode);
        }

        /// <summary>
        /// ４１DSSユーザコードを認証する
        /// </summary>
        /// <param name="userID">ｕｓｅｒＩＤ</param>
        /// <param name="dispMessage">isUseGui</param>
        /// <returns>false : アクセス権なし true : アクセス可能</returns>
        public static bool IsConnected(string userID, bool dispMessage = false) {
            // If userID does not parse, this value is overwritten with 0 by TryParse and the check
            // is skipped.
            int userCode = -1;
            // Padded IDs from GetUserID parse back to the same number, for example "00001234"
            // becomes 1234. Blank, null or non-numeric input returns false without calling the
            // native library.
            if (!int.TryParse(userID, out userCode)) {
                return false;
            }
            // The parsed code is passed by reference, so the native check may change it. That
            // change is not visible to the caller.
            return checkAccess(dispMessage, ref userCode);
        }

        /// <summary>
        /// ４１DSSユーザコードを認証する
        /// </summary>
        /// <param name="isUseGui">isUseGui</param>
        /// <param name="userCode">userCode</param>
        /// <returns>false : アクセス権なし true : アクセス可能</returns>
        private static bool checkAccess(bool isUseGui, ref int userCode) {
            // The error grade, error code and message buffer are filled by the native call but
            // play no part in the result.
            int errorGrade;
            uint errorCode;
            // The message buffer holds 260 characters, which is the fixed BUF_LEN capacity the
            // native side writes into.
            StringBuilder strbuf = new StringBuilder(BUF_LEN);
            // A GUI request is sent as -1 and no GUI as 0, rather than as 1 and 0.
            int ret = NativeMethods.DSSCodeCheck(isUseGui ? -1 : 0, ref userCode, out errorGrade, out errorCode, strbuf);
            string str = strbuf.ToString();
            // Any non-zero native result counts as access granted.
            return ret != 0;
        }
    }
}
