/*
 * Represents one download of an application, keyed by update index and download index. Its name,
 * size and file name are read from UpdateServerInfo once and cached. A null name or file name, or
 * a zero size, counts as not yet read and is fetched again on the next access.
 */
using Valsano.Install.Dss.DLLImport;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public class AppSubItem : InstallSubItem {
        public AppSubItem(int udIndex, int dlIndex) : base(udIndex, dlIndex) {
        }

        public override string Name {
            get { return (_name != null) ? _name : _name = UpdateServerInfo.GetDownloadName(_udIndex, _dlIndex); }
        }

        public override int Size {
            get { return (_size != 0) ? _size : _size = UpdateServerInfo.GetDownloadFileSizeFull(_udIndex, _dlIndex); }
        }

        public override string FileName {
            get { return (_fileName != null) ? _fileName : _fileName = UpdateServerInfo.GetDownloadFileNameFull(_udIndex, _dlIndex); }
        }

        public override bool Downloaded {
            get { return false; }
        }

        /// <summary>
        /// The presence check and the download both go through the UpdateServerInfo full-file
        /// calls, which receive the save path from the caller.
        /// </summary>
        public override bool DownloadedAzure(string savepath) {
            return UpdateServerInfo.DownloadedFull(_udIndex, _dlIndex, savepath);
        }

        public override bool Download(DownloadCallbackDelegate callback) {
            return false;
        }

        public override bool DownloadAzure(DownloadCallbackDelegate callback, string userId, string suppoutId, string savepath) {
            return UpdateServerInfo.DownloadInstallerFull_S(_udIndex, _dlIndex, callback, 0, userId, suppoutId, savepath);
        }
    }
}
