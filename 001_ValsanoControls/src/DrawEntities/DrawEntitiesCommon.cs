/*
 * Declares the delegate types, enums and small interfaces shared by the drawing-entities controls.
 * They cover mouse, click, selection, drag-and-drop, move, resize, rotate, removal, scroll and
 * popup-caption callbacks. There are also contracts for a preview surface, a cell with a rectangle
 * and an index, and an object that exposes a dropped element. It holds no logic or state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Controls.DrawEntities {
    public delegate void DrawEntitiesMouseEventHandler(object sender, DrawEnitiesMouseEventArgs e);
    public enum EntitiesMoveType {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }
    /// <summary>
    /// The values do not follow declaration order: None is 3 and XandY is 4, so integer comparisons
    /// or casts must use these numbers.
    /// </summary>
    public enum Entities吸着Result {
        Point = 0,
        X = 1,
        Y = 2,
        None = 3,
        XandY = 4
    }
    public delegate void EntityClickEventHandler(object sender, IDrawElement item, DrawEnitiesMouseEventArgs args);
    public delegate void EntityDragDropEventHandler(object sender, MouseButtons buttons, IDrawElement[] items, IDrawElement target);
    public delegate void EntityDragEnterEventHandler(object sender, IDrawElement[] dragItems);
    public delegate void EntityDragOverEventHandler(object sender, IDrawElement[] sourceElem, IDrawElement targetElem);
    public delegate void EntityFileDragDropEventHandler(object sender, MouseButtons buttons, string[] items, IDrawElement target);
    public delegate void EntityMovedEventHandler(object sender, IDrawElement[] items, double offsetX, double offsetY);
    public delegate void EntityObjectDragDropEventHandler(object sender, MouseButtons buttons, IDataObject items, IDrawElement target);
    public delegate void EntityRemovedEventHandler(object sender, IDrawElement[] items, KeyEventArgs e);
    public delegate void EntityResizedEventHandler(object sender, DrawEntitiesResizeInfo[] resizeInfo);
    public delegate void EntityRotatedEventHandler(object sender, IDrawElement[] items, double angle);
    public delegate void EntitySelectChangedEventHandler(object sender, IDrawElement activeItem, IDrawElement[] selectedItems);
    /// <summary>
    /// handled is passed by ref, so a handler can mark the key as dealt with and the invoker sees
    /// it.
    /// </summary>
    public delegate void EscapeKeyDownEventHandler(object sender, ref bool handled);
    public delegate string GetPopupCaptionDelegate(IDrawElement element);
    public delegate void HorizontalScrollEventHandler(object sender, ScrollEventArgs e);
    /// <summary>
    /// A drop onto the paper itself carries a PointD location instead of the target element that
    /// the entity drop delegates take.
    /// </summary>
    public delegate void PaperFileDragDropEventHandler(object sender, string[] items, PointD location);
    public delegate void PaperObjectDragDropEventHandler(object sender, IDataObject items, PointD location);
    public delegate void VerticalScrollEventHandler(object sender, ScrollEventArgs e);

    /// <summary>
    /// Extends IDrawElementView with a ReadOnly switch and five mouse events. These events carry
    /// the entities' own event args rather than MouseEventArgs.
    /// </summary>
    public interface IDrawEntitiesPreview : IDrawElementView {
        bool ReadOnly { get; set; }
        event DrawEntitiesMouseEventHandler PictureMouseDown;
        event DrawEntitiesMouseEventHandler PictureMouseMove;
        event DrawEntitiesMouseEventHandler PictureMouseWheel;
        event DrawEntitiesMouseEventHandler PictureMouseUp;
        event DrawEntitiesMouseEventHandler PictureMouseDoubleClick;
    }
    public interface IEntityCellInfo {
        Rectangle Rect { get; }
        int Index { get; }
    }
    public interface IHasDropLinkElement {
        IDrawElement DropElement { get; }
    }

    /// <summary>
    /// The explicit values run from 0 to 7, and any code that stores these as integers relies on
    /// this numbering.
    /// </summary>
    public enum 制御点Type {
        左 = 0,
        右 = 1,
        上 = 2,
        下 = 3,
        左上 = 4,
        右上 = 5,
        右下 = 6,
        左下 = 7
    }
}
