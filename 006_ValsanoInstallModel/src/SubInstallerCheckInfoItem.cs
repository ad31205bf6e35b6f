/*
 * Reads one sub installer rule: its sub code, its pipe-separated main codes (null when absent) and
 * a hidden flag. Convert.ToBoolean makes the flag false when the attribute is missing, accepts
 * "true" or "false" in any case, and rejects other text with a FormatException.
 */
using System;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class SubInstallerCheckInfoItem: BaseInstallInfoItem {
        public SubInstallerCheckInfoItem(XElement xelem): base(xelem) {
            Sub = xelem.Attribute("sub")?.Value;
            Mains = xelem.Attribute("mains")?.Value.Split('|');
            Hidden = Convert.ToBoolean(xelem.Attribute("hidden")?.Value);
        }

        public string[] Mains { get; private set; }
        public string Sub { get; private set; }
        public bool Hidden { get; private set; }
    }
}
