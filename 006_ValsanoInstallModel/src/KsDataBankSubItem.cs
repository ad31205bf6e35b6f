/*
 * Exposes the one data bank download by reading size, file name and download state from the static
 * KsDataBankDownloader, so every instance reports the same file; the name is always null. Both
 * Azure variants ignore their extra arguments and call the same static download.
 */
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public class KsDataBankSubItem : InstallSubItem {
        private bool downloaded = false;

        public KsDataBankSubItem(int udIndex, int dlIndex) : base(udIndex, dlIndex) {
        }

        public override string Name {
            get { return null; }
        }

        public override int Size {
            get { return (_size != 0) ? _size : _size = KsDataBankDownloader.Size; }
        }

        public override string FileName {
            get { return (_fileName != null) ? _fileName : _fileName = KsDataBankDownloader.FileName; }
        }

        public override bool Downloaded {
            // The downloaded flag latches: after one true result, the downloader is not asked
            // again.
            get { return (!downloaded) ? downloaded = KsDataBankDownloader.Downloaded : downloaded; }
        }

        public override bool DownloadedAzure(string savepath) {
            return (!downloaded) ? downloaded = KsDataBankDownloader.Downloaded : downloaded;
        }

        public override bool Download(DownloadCallbackDelegate callback) {
            var flag = KsDataBankDownloader.Download();
            // The callback is invoked with the full size after the download, whether it succeeded
            // or not.
            callback.Invoke(Size);
            return flag;
        }

        public override bool DownloadAzure(DownloadCallbackDelegate callback, string userId, string suppoutId, string savepath) {
            return Download(callback);
        }
    }
}
