/*
 * Forwards both decryption calls to a service over a local named pipe and returns its int results.
 * The constructor must succeed first: it retries opening the channel up to 50 times, 100 ms apart,
 * swallowing each failure, and throws TimeoutException if none reaches Opened.
 */
using System;
using KsdxUtilsService;

namespace KsdxClient {
	class KsdxPipeClient : ILegacyKsdxDecryptor {
		private DecryptionServiceClient service;

		public KsdxPipeClient() {
			int count = 0;
			bool bOpened = false;
			while (count < 50) {
				try {
					System.ServiceModel.EndpointAddress endPoint = new System.ServiceModel.EndpointAddress("net.pipe://localhost/Lormedor/x86Service/KSDXUtils");				
					System.ServiceModel.NetNamedPipeBinding binding = new System.ServiceModel.NetNamedPipeBinding();
					// Infinite timeouts and Int32.MaxValue size limits keep long or large calls
					// from being cut off by the binding.
					binding.ReceiveTimeout = System.TimeSpan.MaxValue;
					binding.SendTimeout = System.TimeSpan.MaxValue;
					binding.MaxBufferSize = Int32.MaxValue;
					binding.MaxBufferPoolSize = Int32.MaxValue;
					binding.MaxReceivedMessageSize = Int32.MaxValue;
					service = new DecryptionServiceClient(binding, endPoint);
					service.Open();
					if (service.State == System.ServiceModel.CommunicationState.Opened) {
						bOpened = true;
						break;
					}
				}
				catch {
				}
				count++;
				System.Threading.Thread.Sleep(100);
			}
			if (!bOpened) {
				throw new TimeoutException();
			}
		}
		
		public int DecryptKSDXFile(string SourceFileName, string DestFileName) {
			int i = service.DecryptKSDXFile(SourceFileName, DestFileName);
			return i;
		}

		public int DecryptCKDFile(string SourceFileName, string DestFileName) {
			int i = service.DecryptCKDFile(SourceFileName, DestFileName);
			return i;
		}
	}
} // namespace KsdxClient
