/*
 * Holds exactly one data bank sub item, made in the constructor, and reports a fixed count of 1,
 * so the base list never adds another.
 */
namespace Valsano.Install.Model {
    public class KsDataBankSubItems : InstallSubItems {
        protected override InstallSubItem GetSubItem() {
            return new KsDataBankSubItem(_udIndex, 0);
        }

        public KsDataBankSubItems(int udIndex) : base(udIndex) {
            _items.Add(new KsDataBankSubItem(udIndex, 0));
        }

        public override int Count {
            get { return 1; }
        }
    }
}
