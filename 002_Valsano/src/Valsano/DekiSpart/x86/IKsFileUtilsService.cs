/*
 * Encodes or decodes a file into a second named file, each operation reporting its result as a
 * bool.
 */
namespace Valsano.DekiSpart.x86 {
    using System.ServiceModel;

    /// <summary>
    /// KsFileUtils.dll を呼ぶためのインターフェース
    /// </summary>
    [ServiceContract()]
    internal interface IKsFileUtilsService {
        [OperationContract()]
        bool EncodeFile(string orgFileName, string encFileName);

        [OperationContract()]
        bool DecodeFile(string encFileName, string decFileName);
    }
}
