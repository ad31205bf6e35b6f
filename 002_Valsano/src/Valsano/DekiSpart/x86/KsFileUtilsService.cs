/*
 * Forwards file encode and decode requests to native routines, copying each path into a new
 * `StringBuilder` and returning the native bool.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using Native;

    [Serializable]
    internal class KsFileUtilsService : IKsFileUtilsService
    {
        public bool EncodeFile(string orgFileName, string encFileName)
        {
            return KsFileUtilsNative.EncodeFile(new StringBuilder(orgFileName), new StringBuilder(encFileName));
        }

        public bool DecodeFile(string encFileName, string decFileName)
        {
            return KsFileUtilsNative.DecodeFile(new StringBuilder(encFileName), new StringBuilder(decFileName));
        }
    }
}
