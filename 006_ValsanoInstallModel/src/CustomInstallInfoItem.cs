/*
 * Holds the cdmu and params attribute values of one rule element, each null if the attribute is
 * missing, alongside the inherited match patterns.
 */
using System;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class CustomInstallInfoItem: BaseInstallInfoItem {
        public string InstallParams { get; private set; }
        public string Cdmu { get; private set; }

        public CustomInstallInfoItem(XElement xelem): base(xelem) {
            Cdmu = xelem.Attribute("cdmu")?.Value;
            InstallParams = xelem.Attribute("params")?.Value;
        }
    }
}
