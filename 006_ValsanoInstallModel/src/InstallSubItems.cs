/*
 * Base list of the downloads of one item; subclasses supply the total count and a factory for the
 * next sub item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Install.Model {
    public abstract class InstallSubItems : IInstallSubItems {
        protected int _udIndex;
        protected int _count;
        protected int _size;

        protected List<InstallSubItem> _items;

        protected abstract InstallSubItem GetSubItem();

        public abstract int Count {
            get;
        }

        public InstallSubItems(int udIndex) {
            _udIndex = udIndex;
            _items = new List<InstallSubItem>();
        }

        public virtual int Size {
            // A sum of 0 is not cached and is recomputed on each read.
            get { return (_size > 0) ? _size : _size = Items.Sum(x => x.Size); }
        }

        public InstallSubItem this[int dlIndex] {
            get { return Items[dlIndex]; }
        }

        public virtual IEnumerator<InstallSubItem> GetEnumerator() {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return Items.GetEnumerator();
        }

        /// <summary>
        /// Tops the list up to Count before every use, so the indexer, enumeration and Size see all
        /// entries. The factory is called with the list length as the next index. An index at or
        /// beyond the list length still throws from List.
        /// </summary>
        protected List<InstallSubItem> Items {
            get {
                while (_items.Count < Count) {
                    _items.Add(GetSubItem());
                }
                return _items;
            }
        }
    }
}
