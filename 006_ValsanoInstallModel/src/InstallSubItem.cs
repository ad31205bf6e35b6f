/*
 * Base for one download within an installable item, holding the update index, the download index
 * and a checked flag that starts true. Subclasses cache name, size and file name in the protected
 * fields, treating null or 0 as not yet read, and supply the presence checks and download methods.
 */
using System;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public abstract class InstallSubItem {
        protected int _udIndex;
        protected int _dlIndex;
        protected string _name;
        protected int _size;
        protected string _fileName;
        protected bool _checked;

        public abstract string Name { get; }
        public abstract int Size { get; }
        public abstract string FileName { get; }
        public abstract bool Downloaded { get; }
        public abstract bool DownloadedAzure(string savePath);
        public abstract bool Download(DownloadCallbackDelegate callback);
        public abstract bool DownloadAzure(DownloadCallbackDelegate callback, string userId, string supportId, string savePath);

        public InstallSubItem(int udIndex, int dlIndex) {
            _udIndex = udIndex;
            _dlIndex = dlIndex;
            _checked = true;
        }

        public int Index {
            get { return _dlIndex; }
        }

        public bool Checked {
            get { return _checked; }
            set { _checked = value; }
        }
    }
}
