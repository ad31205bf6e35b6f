/*
 * Base class for drawing elements that put an image into a fixed rectangle given at construction.
 * Bounds, drawing and hit testing all use that one rectangle. Draw passes it to the derived
 * DrawImage together with the Graphics and the DrawInfo.
 */
using System.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Drawing
{
    /// <summary>
    /// 矩形の中に画像を描く描画エレメントの基底クラス
    /// </summary>
    public abstract class CustomImageElement : BaseDrawElement
    {
        /// <summary>
        /// 描画する矩形
        /// </summary>
        protected RectangleD m_Rectangle;

        /// <summary>
        /// The rectangle is stored as given. Only derived classes can change it, through the
        /// protected field.
        /// </summary>
        protected CustomImageElement(RectangleD rect)
        {
            m_Rectangle = rect;
        }

        /// <summary>
        /// アンマネージリソースを解放する（派生クラスで拡張する）
        /// </summary>
        public virtual void UnmanageDispose()
        {
        }

        public override RectangleD GetRectangle()
        {
            return m_Rectangle;
        }

        /// <summary>
        /// 描画する矩形に画像を描く
        /// </summary>
        public override void Draw(Graphics g, DrawInfo info, IDrawElementView view)
        {
            // The view argument is not passed on, so DrawImage sees only the rectangle, the
            // Graphics and the DrawInfo.
            DrawImage(m_Rectangle, g, info);
        }

        /// <summary>
        /// 点が画像の矩形の内側にあるか
        /// </summary>
        public override bool Contains(PointD point)
        {
            // Unlike line elements, the whole image area counts as inside, so nearest-element
            // searches that test Contains first give it distance 0.
            return m_Rectangle.Contains(point);
        }

        /// <summary>
        /// 矩形に画像を描く
        /// </summary>
        protected abstract void DrawImage(RectangleD rect, Graphics g, DrawInfo info);
    }
}
