using System.Drawing;

namespace Valsano.Drawing
{
    /// <summary>
    /// 矩形の中に画像を描く描画エレメントの基底クラス
    /// </summary>
    public abstract class CustomImageElement
    {
        /// <summary>
        /// 描画する矩形
        /// </summary>
        protected RectangleD m_Rectangle;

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

        /// <summary>
        /// 矩形に画像を描く
        /// </summary>
        protected abstract void DrawImage(RectangleD rect, Graphics g, DrawInfo info);
    }
}
