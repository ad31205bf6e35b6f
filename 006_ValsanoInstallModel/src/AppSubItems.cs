/*
 * Holds the downloads of one application. The first is made at construction and the rest on demand
 * by the base list, using the current list length as the download index. The count comes from
 * UpdateServerInfo and is cached once it is non-zero.
 */
using System;
using System.Linq;
using Valsano.Install.Dss.DLLImport;

namespace Valsano.Install.Model {
    public class AppSubItems : InstallSubItems {
        protected override InstallSubItem GetSubItem() {
            return new AppSubItem(_udIndex, _items.Count);
        }

        public AppSubItems(int udIndex)
            : base(udIndex) {
            _items.Add(new AppSubItem(udIndex, 0));
        }

        public override int Count {
            get {
                return (_count != 0) ? _count : _count = UpdateServerInfo.GetDownloadItemCount(_udIndex);
            }
        }
    }
}
