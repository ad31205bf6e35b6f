/*
 * Loads KojiData.dll on first use of the class and exposes its exports as P/Invoke methods that
 * read text fields, fill a period record and convert between the KojiData record types. The static
 * constructor looks for the DLL in the process first and otherwise loads it from the common bin
 * path, so the name-only DllImport bindings resolve to that module. SetKojiFile is the only entry
 * here that takes a file name; the string getters take only an output buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Valsano.Win32;
using Valsano.Utils;
using Valsano.DekiSpart;

namespace Native
{
    internal class KojiDataNative
    {
        /// <summary>
        /// KojiData の DLL名
        /// </summary>
        private const string KojiDataDLL = "KojiData.dll";
        /// <summary>
        /// KojiData を制御するDLLのモジュールハンドル
        /// </summary>
        private static IntPtr hModuleKojiData = IntPtr.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static KojiDataNative()
        {
            String strDllDir = "";
            hModuleKojiData = Kernel32DLL.GetModuleHandle(KojiDataDLL);
            //初めての場合、DLLをロード
            if (hModuleKojiData == IntPtr.Zero)
            {
                strDllDir = KsEnvironment.GetCommonFilesBinPath();
                hModuleKojiData = Kernel32DLL.LoadLibrary(strDllDir + KojiDataDLL);
            }
            if (hModuleKojiData == IntPtr.Zero)
            {
                // strDllDir is always filled by this point, because the throw is reached only
                // after the load branch has run; the exception ends type initialization, so every
                // later call fails with TypeInitializationException.
                throw new Exception(strDllDir + KojiDataDLL + "のロードに失敗しました");
            }
        }

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetKojiVersion();

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern byte SetKojiFile(StringBuilder fileName);

        /// <summary>
        /// With CharSet.Ansi a StringBuilder is marshaled as a writable null-terminated buffer
        /// sized by its Capacity, so the caller must give it enough room before each of these
        /// getters writes into it.
        /// </summary>
        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetKojiBangou(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetKojiName1(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetKojiName2(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetSekouPoint(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetUkeoiName(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetKantoku(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetShutyou(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetShunin(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetGenbadairi(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetRosenName(StringBuilder data);

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern int GetJimusyo(StringBuilder data);

        /// <summary>
        /// The struct goes by reference so the DLL can fill it in place; the byte result is handed
        /// back to the caller unchanged.
        /// </summary>
        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern byte GetKouki(ref KojiData.KOKI_RECORD kouki);

        /// <summary>
        /// The source record is passed by value and the target by ref, so only the second argument
        /// is written; SeirekiToWareki below is the same call in the other direction.
        /// </summary>
        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki );

        [DllImport(KojiDataDLL, CharSet = CharSet.Ansi)]
        public static extern byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki);
    }
}
