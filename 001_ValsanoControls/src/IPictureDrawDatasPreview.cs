/*
 * Preview surface contract that extends IDrawElementView with WinForms mouse events for the
 * picture. It also converts between Point and PointD milli-point coordinates.
 */
using System;
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Controls {
    public interface IPictureDrawDatasPreview : IDrawElementView {
        event MouseEventHandler PictureMouseDown;
        event MouseEventHandler PictureMouseMove;
        event MouseEventHandler PictureMouseUp;
        event MouseEventHandler PictureMouseClick;
        event MouseEventHandler PictureMouseDoubleClick;
        event EventHandler PictureMouseEnter;
        event EventHandler PictureMouseLeave;
        event MouseEventHandler PictureMouseWheel;
        /// <summary>
        /// Point holds integers, so a conversion back from PointD may round.
        /// </summary>
        PointD TranslatePointToMilliPoint(System.Drawing.Point pt);
        System.Drawing.Point TranslateMilliPointToPoint(PointD ptMM);
    }
}
