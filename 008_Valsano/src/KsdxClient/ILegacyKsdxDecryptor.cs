/*
 * Declares file-to-file decryption calls that return an int; calling the KSDX variant raises an
 * obsolete warning.
 */
using System;
using System.ServiceModel;

namespace KsdxClient
{
    internal interface ILegacyKsdxDecryptor
    {
        
        [System.Obsolete("KSDXFile がネイティブで動作するようになったため、利用をやめましょう。")]
        int DecryptKSDXFile(string SourceFileName, string DestFileName);
        
        int DecryptCKDFile(string SourceFileName, string DestFileName);
    }
    
}
