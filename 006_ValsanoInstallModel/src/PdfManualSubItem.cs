/*
 * Wraps one PdfManualDownloader, caching its name, size and file name on first read and forwarding
 * download checks and downloads to it without caching the result. The name gets the app prefix
 * when one is set; for example, app "X" and name "Guide" give "X：Guide". Both Azure variants
 * ignore their extra arguments.
 */
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public class PdfManualSubItem : InstallSubItem {
        private PdfManualDownloader downloader;

        public PdfManualSubItem(int udIndex, int dlIndex) : base(udIndex, dlIndex) {
        }

        public PdfManualSubItem(PdfManualDownloader downloader, int udIndex, int dlIndex) : base(udIndex, dlIndex) {
            this.downloader = downloader;
        }

        public override string Name {
            get { return (_name != null) ? _name : _name = (string.IsNullOrEmpty(downloader.App) ? downloader.Name : downloader.App + "：" + downloader.Name); }
        }

        public override int Size {
            get {return (_size != 0) ? _size : _size = downloader.Size;}
        }

        public override string FileName {
            get { return (_fileName != null) ? _fileName : _fileName = downloader.FileName; }
        }

        public override bool Downloaded {
            get { return downloader.Downloaded; }
        }

        public override bool DownloadedAzure(string savepath) {
            return downloader.Downloaded;
        }

        public override bool Download(DownloadCallbackDelegate callback) {
            var flag = downloader.Download();
            // The callback receives the full size after the download, regardless of its result.
            callback.Invoke(Size);
            return flag;
        }

        public override bool DownloadAzure(DownloadCallbackDelegate callback, string userId, string suppoutId, string savepath) {
            return Download(callback);
        }
    }
}
