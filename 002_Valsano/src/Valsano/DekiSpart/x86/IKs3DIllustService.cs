/*
 * Declares one operation twice, as an internal service contract and as a public wrapper with the
 * identical signature.
 */
namespace Valsano.DekiSpart.x86 {
    using System.Text;
    using System.ServiceModel;

    [ServiceContract()]
    internal interface IKs3DIllustService {
        [OperationContract()]
        int Ks3DIllustExecute(int mode, StringBuilder outputDirectory);
    }

    public interface IKs3DIllustWrapper {
        int Ks3DIllustExecute(int mode, StringBuilder outputDirectory);
    }
}
