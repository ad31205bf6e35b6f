/*
 * Defines the base for one mode of interaction with a drawing preview: each item has a name plus
 * mouse and lifecycle hooks that do nothing until a subclass overrides them. An operator holds the
 * items and forwards mouse events to whichever item is active. When the active item changes by
 * name, the operator calls OnTerminate on the outgoing item and OnExecute on the incoming one.
 * Items reach the preview only through their parent operator, so a parent must be given before
 * Preview is read.
 */
using Valsano.Data;
using Valsano.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls.DrawEntities
{
    /// <summary>
    /// プレビュー操作の抽象クラス
    /// </summary>
    public abstract class BaseDrawEntitiesPreviewOpeItem
    {
        /// <summary>
        /// 親オペレーター
        /// </summary>
        protected internal BaseDrawEntitiesPreviewOperator Parent;

        /// <summary>
        /// 名称の取得
        /// </summary>
        /// <returns>名称</returns>
        public abstract string GetName();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDrawEntitiesPreviewOpeItem(BaseDrawEntitiesPreviewOperator parent)
        {
            // The parent is only remembered here; the item does not join the operator's list until
            // AddOpeItem is called with it.
            this.Parent = parent;
        }

        /// <summary>
        /// プレビューフォーム
        /// </summary>
        protected internal IDrawEntitiesPreview Preview
        {
            // Read through the parent on every access, so it follows the operator's current
            // Preview field; a null parent makes this throw NullReferenceException.
            get { return this.Parent.Preview; }
        }

        /// <summary>
        /// マウス左押下
        /// </summary>
        public virtual void OnLeftMouseDown(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウス右押下
        /// </summary>
        public virtual void OnRightMouseDown(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウス移動
        /// </summary>
        public virtual void OnMouseMove(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウスホイール移動
        /// </summary>
        public virtual void OnMouseWheel(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウス左解除
        /// </summary>
        public virtual void OnLeftMouseUp(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウス右解除
        /// </summary>
        public virtual void OnRightMouseUp(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// マウス左ダブルクリック
        /// </summary>
        public virtual void OnLeftMouseDoubleClick(object sender, DrawEnitiesMouseEventArgs args)
        {
        }

        /// <summary>
        /// 実行開始
        /// </summary>
        public virtual void OnExecute()
        {
        }

        /// <summary>
        /// 終了
        /// </summary>
        public virtual void OnTerminate()
        {
        }

    }
}
