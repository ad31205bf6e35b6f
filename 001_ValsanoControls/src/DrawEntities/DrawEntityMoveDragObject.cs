/*
 * Drag payload for a move, holding the dragged elements, the location where the drag started and
 * the sender.
 */
namespace Valsano.Controls.DrawEntities
{
    using Valsano.Drawing;
    using Valsano.Drawing.DrawElement;

    public class DrawEntityMoveDragObject
    {
        public IDrawElement[] Items { get; set; }

        public PointD StartLocation { get; set; }

        internal object Sender { get; set; }
    }
}
