/*
 * Declares encoding and decoding between a source file and a destination file, each returning a
 * bool.
 */
namespace ServiceClients
{
    internal interface IFileCipher {
        bool EncodeFile(string orgFileName, string encFileName);

        bool DecodeFile(string encFileName, string decFileName);
    }
}
