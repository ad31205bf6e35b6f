/*
 * Carries the selected cells of a DataGridViewEx when several selected cells change, plus a
 * Handled flag that a handler can set for the raising code to read back. The cells are fixed at
 * construction, and Handled starts false.
 */
using System;
using System.Windows.Forms;

namespace Valsano.Controls.Grids {
    /// <summary>DataGridViewEx選択行が複数変更時に発生するイベントの引数を表すクラス</summary>
    public class DataGridViewExCellsChangedEventArgs : EventArgs {
        private bool handled;
        private DataGridViewSelectedCellCollection cells;

        /// <summary>初期化</summary>
        /// <param name="cells">選択されているCell</param>
        public DataGridViewExCellsChangedEventArgs(DataGridViewSelectedCellCollection cells) {
            this.cells = cells;
        }

        /// <summary>選択されているCell</summary>
        public DataGridViewSelectedCellCollection Cells {
            get { return cells; }
        }

        /// <summary>処理したかどうか</summary>
        public bool Handled {
            get { return handled; }
            set { handled = value; }
        }
    }
}
