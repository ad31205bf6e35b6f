/*
 * Implements IKSDXUtilsService by calling the native decryption entry points directly, wrapping
 * paths in StringBuilder and returning the native int results unchanged.
 */
using System;
using System.Text;

namespace Valsano.Utils.x86 {
	[Serializable]
	class KSDXUtilsService : IKSDXUtilsService {
		public int DecryptKSDXFile(string SourceFileName, string DestFileName) {
			return KsdxNative.KsdxNativeMethods.DecryptKSDXFile(new System.Text.StringBuilder(SourceFileName),
				new System.Text.StringBuilder(DestFileName));
		}

		public int DecryptCKDFile(string SourceFileName, string DestFileName) {
			return KsdxNative.KsdxNativeMethods.DecryptCKDFile(new System.Text.StringBuilder(SourceFileName),
				new System.Text.StringBuilder(DestFileName));
		}
	}
} // namespace Valsano.Utils.x86
