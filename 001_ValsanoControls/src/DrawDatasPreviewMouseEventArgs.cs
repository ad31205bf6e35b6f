/*
 * Copies the button, click count and wheel delta from a WinForms mouse event and pairs them with a
 * location the caller has already converted. Operators therefore work in the preview's coordinates
 * rather than control pixels.
 */
namespace Valsano.Controls
{
    using System.Windows.Forms;
    using Valsano.Drawing;

    public class DrawDatasPreviewMouseEventArgs
    {
        private MouseButtons button;
        private int clicks;
        private int delta;

        /// <summary>
        /// Supplied by the caller; the pixel location of the original event is not kept.
        /// </summary>
        private PointD location;
        public DrawDatasPreviewMouseEventArgs(MouseEventArgs oegArgs, PointD location)
        {
            this.button = oegArgs.Button;
            this.clicks = oegArgs.Clicks;
            this.delta = oegArgs.Delta;

            this.location = location;
        }

        public MouseButtons Button
        {
            get { return button; }
        }
        public int Clicks
        {
            get { return clicks; }
        }
        public int Delta
        {
            get { return delta; }
        }

        public PointD Location
        {
            get { return location; }
        }
    }
}
