/*
 * Row selection event data with an added, settable Cancel flag.
 */
namespace Valsano.Controls.Grids {
    public class DataSelectGridViewEXIsSelectedChangingEventArgs : DataSelectGridViewEventArgs {
        public bool Cancel { get; set; }
    }
}
