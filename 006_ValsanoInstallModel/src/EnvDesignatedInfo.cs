/*
 * Returns the architecture attribute of the first environment rule that matches a soft code and
 * download index, or null when no rule matches or the attribute is absent.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class EnvDesignatedInfo: BaseInstallInfo<EnvDesignatedInfoItem> {
        public EnvDesignatedInfo(IEnumerable<XElement> xelems) : base(xelems) { }

        protected override EnvDesignatedInfoItem NewItem(XElement xelem) {
            return new EnvDesignatedInfoItem(xelem);
        }

        public string GetArchitecture(string softCode, int dlIndex) {
            return GetMatchedItem(softCode, dlIndex)?.Architecture;
        }
    }
}
