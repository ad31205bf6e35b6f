/*
 * Calls the native decryption entry points in this process, wrapping each path in a StringBuilder
 * for ANSI marshalling and returning the native int result unchanged.
 */
using System.Text;

namespace KsdxClient {
	class KsdxLocalClient : ILegacyKsdxDecryptor {
		public int DecryptKSDXFile(string SourceFileName, string DestFileName) {			
			int i = KsdxNative.KsdxNativeMethods.DecryptKSDXFile(new System.Text.StringBuilder(SourceFileName),
				new System.Text.StringBuilder(DestFileName));
			return i;
		}
		
		public int DecryptCKDFile(string SourceFileName, string DestFileName) {			
			int i = KsdxNative.KsdxNativeMethods.DecryptCKDFile(new System.Text.StringBuilder(SourceFileName),
				new System.Text.StringBuilder(DestFileName));
			return i;
		}
	}
} // namespace KsdxClient
