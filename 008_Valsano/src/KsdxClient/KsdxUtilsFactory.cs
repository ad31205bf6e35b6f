/*
 * Picks one shared decryptor at type initialization: the pipe client when the process is not
 * 32-bit, otherwise the in-process native client.
 */
using Valsano.Utils;
namespace KsdxClient {
	class KsdxUtilsFactory {
		private static ILegacyKsdxDecryptor _KSDXUtils;
		static KsdxUtilsFactory() {
			bool b = !Valsano.Utils.SystemEnvironmentUtility.Is32BitApplication;
			if (b) {
				_KSDXUtils = new KsdxPipeClient();
			}
			else {
				_KSDXUtils = new KsdxLocalClient();
			}
		}
		public static ILegacyKsdxDecryptor KSDXUtils {
			get {
				return _KSDXUtils;
			}
		}
	}
} // namespace KsdxClient
