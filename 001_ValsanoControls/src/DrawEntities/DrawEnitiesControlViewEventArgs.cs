/*
 * Carries mouse and drag data for the drawing view with positions as PointD or double.
 * DrawEnitiesDragEventArgs copies Data, AllowedEffect and KeyState when it is built, but Effect
 * reads and writes the wrapped DragEventArgs. Setting Effect in a handler therefore reaches the
 * original drag event.
 */
namespace Valsano.Controls.DrawEntities
{
    using Valsano.Drawing;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Not derived from EventArgs, and Location is passed in rather than taken from a framework
    /// event.
    /// </summary>
    public class DrawEnitiesMouseEventArgs
    {
        public DrawEnitiesMouseEventArgs(MouseButtons buttons, int clicks, int delta, PointD location)
        {
            this.Button = buttons;
            this.Clicks = clicks;
            this.Delta = delta;
            this.Location = location;
        }

        public MouseButtons Button { get; private set; }

        public int Clicks { get; private set; }

        public int Delta { get; private set; }

        public PointD Location { get; private set; }
    }

    public class DrawEnitiesDragEventArgs : EventArgs
    {
        private DragEventArgs args;

        public DrawEnitiesDragEventArgs(DragEventArgs args, PointD location)
        {
            this.Data = args.Data;
            this.AllowedEffect = args.AllowedEffect;
            this.KeyState = args.KeyState;
            // X and Y come from the location passed in, not from the coordinates of the wrapped
            // args.
            this.X = location.X;
            this.Y = location.Y;
            this.args = args;
        }

        public DragDropEffects AllowedEffect { get; private set; }

        public IDataObject Data { get; private set; }

        public DragDropEffects Effect
        {
            get
            {
                return this.args.Effect;
            }
            set
            {
                this.args.Effect = value;
            }
        }

        public int KeyState { get; private set; }

        public double X { get; private set; }

        public double Y { get; private set; }
    }
}
