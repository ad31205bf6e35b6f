/*
 * Mutable holder for a row index and a selection flag, defaulting to zero and false, with no
 * checks on the values set.
 */
namespace Valsano.Controls.Grids {
    public class DataSelectGridViewEventArgs {
        private bool _IsSelected;
        private int _RowIndex;

        public bool IsSelected {
            get {
                return _IsSelected;
            }
            set {
                _IsSelected = value;
            }
        }
        public int RowIndex {
            get {
                return _RowIndex;
            }
            set {
                _RowIndex = value;
            }
        }
    }
}
