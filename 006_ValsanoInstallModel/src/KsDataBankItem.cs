/*
 * Represents the single data bank download, whose URL, file information and version live in static
 * members of KsDataBankDownloader shared by every instance. Soft code and precondition come from
 * UsingProps, the name is fixed, and the display text carries a default suffix that callers may
 * replace.
 */
using System;
using Valsano.Install.Utils.DssUtils;

namespace Valsano.Install.Model {
    public class KsDataBankItem : KsDataBankSubItems, IInstallItem {
        public class UsingProps {
            public string PhpUrl { get; set; }

            public string SoftCode { get; set; }

            public string PreconditionID { get; set; }
        }

        private string softCode;
        private string sizeMB = null;
        private string preconditionID = null;
        private string addText = "：オンライン ストレージ";

        public KsDataBankItem(UsingProps prop, bool isOffline) : base(0) {
            // The static URL has to be set before GetFileInfo runs; constructing a second instance
            // overwrites this shared state for all instances.
            KsDataBankDownloader.PhpUrl = prop.PhpUrl;
            softCode = prop.SoftCode;
            preconditionID = prop.PreconditionID;
            KsDataBankDownloader.GetFileInfo(isOffline);
        }

        public int Index {
            get { return _udIndex; }
        }
        public bool Check { get; set; }
        public bool DefaultCheck { get; set; }
        public string SoftCode {
            get { return softCode; }
        }
        public string Name {
            get { return "KSデータバンク"; }
        }
        public string DisplayName {
            get { return Name + addText; }
        }
        public string AddText {
            get { return addText; }
            set { addText = value; }
        }
        public string Version {
            get { return KsDataBankDownloader.Version; }
        }
        public string SizeMB {
            get { return sizeMB ?? (sizeMB = Math.Round(Size / Math.Pow(1024, 2), 0).ToString() + " MB"); }
        }
        public string PreconditionID {
            // A null precondition from UsingProps becomes an empty string on first read.
            get { return preconditionID ?? (preconditionID = string.Empty); }
        }
    }
}
