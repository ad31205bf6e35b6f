/*
 * Runs inside the service host and adapts one native call to plain .NET types: strings in, a file
 * name out through a ref string, and a bool result.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;

    [Serializable]
    internal class PctLoadService : IPctLoadService
    {
        public bool OpenPctLoad(string dstPath, string param, ref string fileName)
        {
            // Only an exact empty string becomes a null buffer; a null `dstPath` yields an empty
            // builder instead, because `StringBuilder(null)` treats it as empty.
            StringBuilder dstPathSB = dstPath == "" ? null : new StringBuilder(dstPath);
            StringBuilder paramSB = new StringBuilder(param);
            // A 260-character output buffer receives the file name written by the native routine.
            StringBuilder fileNameSB = new StringBuilder(260);
            byte result = PctLoadNative.OpenPctLoad(dstPathSB, paramSB, fileNameSB);
            fileName = fileNameSB.ToString();
            // Any non-zero byte becomes true; only 0 becomes false.
            return Convert.ToBoolean(result);
        }
    }
}
