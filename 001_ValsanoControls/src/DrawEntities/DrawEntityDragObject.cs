/*
 * Drag payload holding the dragged elements and their sender.
 */
namespace Valsano.Controls.DrawEntities
{
    using Valsano.Drawing.DrawElement;

    public class DrawEntityDragObject
    {
        public IDrawElement[] Items { get; set; }

        internal object Sender { get; set; }
    }
}
