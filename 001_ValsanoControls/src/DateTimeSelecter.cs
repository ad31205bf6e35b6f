/*
 * Declares an enum with explicit values 0 to 2 and two internal parameterless date-change callback
 * delegates.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Valsano.Utils;

namespace Valsano.Controls {
    public enum 和暦元号 {
        最新 = 0,
        平成 = 1,
        昭和 = 2
    }
}

namespace WarekiDates {
    internal delegate void DateChangedHandler();
    internal delegate void DateChangedHandler2();
}
