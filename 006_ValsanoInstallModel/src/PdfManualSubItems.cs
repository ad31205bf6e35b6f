/*
 * Builds all manual downloads at construction by walking the XML elements, so Count is simply the
 * list length.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Valsano.Install.Utils.DssUtils;

namespace Valsano.Install.Model {
    public class PdfManualSubItems : InstallSubItems {
        private PdfManualItem.UsingProps props;
        private int dlIndex;

        protected override InstallSubItem GetSubItem() {
            return new PdfManualSubItem(_udIndex, _items.Count);
        }

        public PdfManualSubItems(PdfManualItem.UsingProps props, int udIndex) : base(udIndex) {
            this.props = props;
            this.dlIndex = 0;
            SubMethod(props.Url, props.Category, props.Elms, udIndex);
        }

        /// <summary>
        /// Each leaf element becomes a downloader filled from its value, dlFileName, name, size and
        /// hash attributes and the install folder function. An App element with a non-empty name is
        /// not a leaf: its children are walked with that name as the app. For [a, App X [b, c], d]
        /// the indexes are a=0, b=1, c=2 and d=3, and b and c carry app X. An App element without a
        /// name is treated as a leaf.
        /// </summary>
        private void SubMethod(string url, string category, XElement[] elms, int udIndex, string app = "") {
            foreach (var elm in elms) {
                var pdfManual = new PdfManualDownloader(url, category);
                if (!string.IsNullOrEmpty(app)) {
                    pdfManual.App = app;
                }
                if (elm.Name == "App") {
                    if (!string.IsNullOrEmpty(elm.Attribute("name")?.Value)) {
                        SubMethod(url, category, elm.Elements().ToArray(), udIndex, elm.Attribute("name").Value);
                        continue;
                    }
                }
                var size = 0;
                pdfManual.FileName = elm.Attribute("value")?.Value;
                pdfManual.DlFileName = elm.Attribute("dlFileName")?.Value;
                pdfManual.Name = elm.Attribute("name")?.Value;
                // A missing or non-numeric size attribute becomes 0.
                pdfManual.Size = int.TryParse(elm.Attribute("size")?.Value, out size) ? size : 0;
                pdfManual.Hash = elm.Attribute("hash")?.Value;
                pdfManual.SetInstallFolderFunc(props.GetInstallFolderFunc);
                _items.Add(new PdfManualSubItem(pdfManual, udIndex, this.dlIndex++));
            }
        }

        public override int Count {
            get { return _items.Count; }
        }
    }
}
