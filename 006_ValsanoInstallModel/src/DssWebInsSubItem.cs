/*
 * Wraps one attachment download. The constructor builds a DssWebInsDownloader from the attachment
 * description and asks it for file information at once; the properties then read size, file name
 * and download state from it. Both Azure variants ignore their extra arguments and take the same
 * download path.
 */
using Valsano.Install.Utils.DssUtils;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public class DssWebInsSubItem : InstallSubItem {
        private bool downloaded = false;
        private string name;
        private DssWebInsDownloader downloader;

        public DssWebInsSubItem(DssWebInsItem.UsingProps prop, int udIndex, int dlIndex) : base(udIndex, dlIndex) {
            name = prop.Name;
            downloader = new DssWebInsDownloader(prop.Url, prop.Hash, prop.Size, prop.Path, prop.FileName, prop.Options);
            downloader.GetFileInfo();
        }

        public override string Name {
            get { return name; }
        }

        public override int Size {
            get { return (_size != 0) ? _size : _size = downloader.Size; }
        }

        public override string FileName {
            get { return (_fileName != null) ? _fileName : _fileName = downloader.FileName; }
        }

        public override bool Downloaded {
            // Once the downloader has reported true, the flag stays set and the downloader is no
            // longer asked; while the flag is false, the downloader is asked on every read.
            get { return (!downloaded) ? downloaded = downloader.Downloaded : downloaded; }
        }

        public override bool DownloadedAzure(string savepath) {
            return (!downloaded) ? downloaded = downloader.Downloaded : downloaded;
        }

        public override bool Download(DownloadCallbackDelegate callback) {
            var flag = downloader.Download();
            // The callback receives the full size after the download finishes, whatever the
            // result.
            callback.Invoke(Size);
            return flag;
        }

        public override bool DownloadAzure(DownloadCallbackDelegate callback, string userId, string suppoutId, string savepath) {
            return Download(callback);
        }
    }
}
