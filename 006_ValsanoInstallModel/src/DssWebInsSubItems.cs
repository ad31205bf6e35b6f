/*
 * Lists one sub item per attachment description. The first is built in the constructor and the
 * rest only when the base Items list is read, each taking the description at its own position, so
 * their file information calls wait until then.
 */
using System;
using System.Linq;

namespace Valsano.Install.Model {
    public class DssWebInsSubItems : InstallSubItems {
        private DssWebInsItem.UsingProps[] props = null;

        protected override InstallSubItem GetSubItem() {
            return new DssWebInsSubItem(props[_items.Count], _udIndex, _items.Count);
        }

        public DssWebInsSubItems(DssWebInsItem.UsingProps[] prop, int udIndex) : base(udIndex) {
            props = prop;
            _items.Add(new DssWebInsSubItem(props[_items.Count], udIndex, 0));
        }

        public override int Count {
            get {
                return props.Length;
            }
        }
    }
}
