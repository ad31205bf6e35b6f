/*
 * Answers questions about sub installers by comparing the sub attribute of each rule for exact
 * equality; the inherited regex matching is not used here. When several rules share a sub code,
 * the hidden flag and the main list come from the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public class SubInstallerCheckInfo: BaseInstallInfo<SubInstallerCheckInfoItem> {
        public SubInstallerCheckInfo(IEnumerable<XElement> xelems): base(xelems) { }

        protected override SubInstallerCheckInfoItem NewItem(XElement xelem) {
            return new SubInstallerCheckInfoItem(xelem);
        }

        public bool IsSubInstaller(string subSoftCode) {
            return _items.Any(x => x.Sub == subSoftCode);
        }

        public bool IsHiddenInstaller(string subSoftCode) {
            var item = _items.FirstOrDefault(x => x.Sub == subSoftCode);
            return (item == null) ? false : item.Hidden;
        }

        public IEnumerable<SubInstallerCheckInfoItem> GetItems(string mainSoftCode = null) {
            if (mainSoftCode == null) {
                return _items;
            }
            // Rules without a mains attribute have a null Mains, which Contains throws on, so
            // filtering needs every rule to carry one.
            return _items.Where(x => x.Mains.Contains(mainSoftCode));
        }

        public string[] GetMains(string subSoftCode) {
            var item = _items.FirstOrDefault(x => x.Sub == subSoftCode);
            // Returns an empty array when no rule names the sub code, but null when the matching
            // rule has no mains attribute.
            return (item != null) ? item.Mains : new string[0];
        }
    }
}
