/*
 * Forwards one call to a native routine, passing the mode and the caller's own `StringBuilder`
 * instance through rather than a copy.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using Native;

    [Serializable]
    internal class Ks3DIllustService : IKs3DIllustService
    {
        public int Ks3DIllustExecute(int mode, StringBuilder outputDirectory)
        {
            return Ks3DIllustNative.Ks3DIllustExecute(mode, outputDirectory);
        }
    }
}
