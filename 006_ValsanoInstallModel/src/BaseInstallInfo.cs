/*
 * Builds one rule object per XML element and finds the first rule, in element order, that matches
 * a soft code and download index, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Valsano.Install.Model {
    public abstract class BaseInstallInfo<T> where T : BaseInstallInfoItem {
        protected List<T> _items;
        protected abstract T NewItem(XElement xelem);

        public BaseInstallInfo(IEnumerable<XElement> xelems) {
            _items = new List<T>();
            foreach (var xe in xelems) {
                // NewItem runs from this base constructor, before any derived constructor body, so
                // overrides must not rely on derived fields.
                _items.Add(NewItem(xe));
            }
        }

        protected T GetMatchedItem(string softCode, int dlIndex) {
            return _items.Where(x => x.IsMatch(softCode, dlIndex)).FirstOrDefault();
        }
    }
}
