/*
 * Pairs an internal WCF service contract with a public wrapper interface that lists the same
 * sixteen operations, with the same names and signatures, in a slightly different order. The
 * string getters take no arguments, so the file they describe is not chosen per call. SetKojiFile
 * is the only operation that takes a file name. The three operations on KojiData records return a
 * byte and deliver their result through a ref record.
 */
namespace Valsano.DekiSpart.x86 {
    using System.ServiceModel;

    [ServiceContract()]
    internal interface IKojiDataService {
	    [OperationContract()]
	    int GetKojiVersion();

	    [OperationContract()]
	    byte SetKojiFile(string fileName);
    	
	    [OperationContract()]
	    string GetKojiBangou();

	    [OperationContract()]
	    string GetKojiName1();

	    [OperationContract()]
	    string GetKojiName2();

	    [OperationContract()]
	    string GetSekouPoint();

	    [OperationContract()]
	    string GetUkeoiName();

	    [OperationContract()]
	    string GetKantoku();

	    [OperationContract()]
	    string GetShutyou();

	    [OperationContract()]
	    string GetShunin();

	    [OperationContract()]
	    string GetGenbadairi();
    	
	    [OperationContract()]
	    string GetRosenName();
    	
	    [OperationContract()]
	    string GetJimusyo();
    	
	    /// <summary>
	    /// Under WCF a ref parameter is sent to the service and its updated copy is returned to the
	    /// caller.
	    /// </summary>
	    [OperationContract()]
	    byte GetKouki(ref KojiData.KOKI_RECORD koki);

	    [OperationContract()]
	    byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki);
	    
	    [OperationContract()]
	    byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki);
    };

    public interface IKojiDataWrapper {
        byte SetKojiFile(string fileName);
        int GetKojiVersion();

        string GetKojiBangou();

        string GetKojiName1();

        string GetKojiName2();

        string GetSekouPoint();

        string GetUkeoiName();

        string GetKantoku();

        string GetShutyou();

        string GetShunin();

        string GetGenbadairi();

        string GetRosenName();

        string GetJimusyo();

        byte GetKouki(ref KojiData.KOKI_RECORD kouki);

        byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki);

        byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki);
    }
}
