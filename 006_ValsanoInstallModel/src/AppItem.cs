/*
 * Describes one installable application whose text details are fetched on first read from
 * UpdateServerInfo by its update index and then kept in fields. Its downloads come from the
 * inherited AppSubItems list. A null result is not kept, so that getter asks UpdateServerInfo
 * again on its next read.
 */
using System;
using Valsano.Install.Dss.DLLImport;

namespace Valsano.Install.Model {
    public class AppItem : AppSubItems, IInstallItem {
        private string softCode = null;
        private string name = null;
        private string addText = string.Empty;
        private string version = null;
        private string sizeMB = null;
        private string preconditionID = null;

        public AppItem(int udIndex) : base(udIndex) {
        }

        public int Index {
            get { return _udIndex; }
        }
        public bool Check { get; set; }
        public bool DefaultCheck { get; set; }
        public string SoftCode {
            get { return softCode ?? (softCode = UpdateServerInfo.GetSoftCode(_udIndex)); }
        }
        public string Name {
            get { return name ?? (name = UpdateServerInfo.GetName(_udIndex)); }
        }
        public string DisplayName {
            get { return Name + addText; }
        }
        public string AddText {
            get { return addText; }
            set { addText = value; }
        }
        public string Version {
            get { return version ?? (version = UpdateServerInfo.GetVersion(_udIndex)); }
        }
        public string SizeMB {
            // Size is the inherited sum of the download sizes. It is divided by 1024 squared and
            // rounded half to even by Math.Round, so 2,621,440 gives 2.5, which shows as "2 MB".
            get { return sizeMB ?? (sizeMB = Math.Round(Size / Math.Pow(1024, 2), 0).ToString() + " MB"); }
        }
        public string PreconditionID {
            get { return preconditionID ?? (preconditionID = UpdateServerInfo.GetPreconditionID(_udIndex)); }
        }
    }
}
