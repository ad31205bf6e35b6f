/*
 * Looks up the params and cdmu attribute values of the first custom install rule that matches a
 * soft code and download index. Either result is null when no rule matches or the attribute is
 * absent.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class CustomInstallInfo: BaseInstallInfo<CustomInstallInfoItem> {
        public CustomInstallInfo(IEnumerable<XElement> xelems) : base(xelems) { }

        protected override CustomInstallInfoItem NewItem(XElement xelem) {
            return new CustomInstallInfoItem(xelem);
        }

        public string GetInstallParams(string softCode, int dlIndex) {
            return GetMatchedItem(softCode, dlIndex)?.InstallParams;
        }

        public string GetCdmu(string softCode, int dlIndex) {
            return GetMatchedItem(softCode, dlIndex)?.Cdmu;
        }
    }
}
