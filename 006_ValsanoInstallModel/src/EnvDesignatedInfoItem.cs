/*
 * Keeps the architecture attribute of one rule element, null when missing, alongside the inherited
 * patterns.
 */
using System;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class EnvDesignatedInfoItem: BaseInstallInfoItem {
        public string Architecture { get; private set; }

        public EnvDesignatedInfoItem(XElement xelem): base(xelem) {
            Architecture = xelem.Attribute("architecture")?.Value;
        }
    }
}
