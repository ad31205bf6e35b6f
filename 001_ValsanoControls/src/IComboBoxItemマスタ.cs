/*
 * Contract for a string item list with an Initialize step and an integer indexer.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valsano.Utils;

namespace Valsano.Controls {
    public interface IComboBoxItemマスタ {
        List<string> Items { get; }
        void Initialize();
        string this[int index] { get; }
    }
}
