/*
 * Routes mouse input from a drawing preview to at most one active item out of a registered list,
 * and manages switching between items. Items are registered with AddOpeItem and picked by name
 * with SetActiveOpeItem. That call terminates the previous item, stores the new one, notifies
 * subclasses through OnActiveOpeItemChanged and then starts the new item. Every mouse handler is a
 * null-checked pass-through to the active item, so input is ignored while none is active. Items
 * read the Preview field through their Parent, so it has to be set on the operator.
 */
using System.Collections.Generic;
using Valsano.Data;
using Valsano.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls.DrawEntities
{
    /// <summary>
    /// プレビュー操作の抽象クラス
    /// </summary>
    public abstract class BaseDrawEntitiesPreviewOperator
    {
        /// <summary>
        /// 選択中オペレーター
        /// </summary>
        private BaseDrawEntitiesPreviewOpeItem _ActiveOpeItem;

        /// <summary>
        /// プレビューフォーム
        /// </summary>
        protected internal IDrawEntitiesPreview Preview;

        /// <summary>
        /// 名称の取得
        /// </summary>
        /// <returns>名称</returns>
        public abstract string GetName();

        /// <summary>
        /// オペレーターアイテム一覧
        /// </summary>
        private List<BaseDrawEntitiesPreviewOpeItem> _Items = new List<BaseDrawEntitiesPreviewOpeItem>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDrawEntitiesPreviewOperator()
        {
        }

        /// <summary>
        /// マウス左押下
        /// </summary>
        public virtual void OnLeftMouseDown(object sender, DrawEnitiesMouseEventArgs args)
        {
            // With no active item the event is dropped; every mouse handler below uses the same
            // guard.
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnLeftMouseDown(sender, args);
            }
        }

        /// <summary>
        /// マウス右押下
        /// </summary>
        public virtual void OnRightMouseDown(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnRightMouseDown(sender, args);
            }
        }

        /// <summary>
        /// マウス移動
        /// </summary>
        public virtual void OnMouseMove(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnMouseMove(sender, args);
            }
        }

        /// <summary>
        /// マウスホイール移動
        /// </summary>
        public virtual void OnMouseWheel(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnMouseWheel(sender, args);
            }
        }

        /// <summary>
        /// マウス左解除
        /// </summary>
        public virtual void OnLeftMouseUp(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnLeftMouseUp(sender, args);
            }
        }

        /// <summary>
        /// マウス右解除
        /// </summary>
        public virtual void OnRightMouseUp(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnRightMouseUp(sender, args);
            }
        }

        /// <summary>
        /// マウス左ダブルクリック
        /// </summary>
        public virtual void OnLeftMouseDoubleClick(object sender, DrawEnitiesMouseEventArgs args)
        {
            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnLeftMouseDoubleClick(sender, args);
            }
        }

        /// <summary>
        /// オペレーターの登録
        /// </summary>
        public void AddOpeItem(BaseDrawEntitiesPreviewOpeItem opr)
        {
            // Nothing checks for duplicates: if two items return the same name, GetOpeItem finds
            // the one added first, so the later one can never become active.
            this._Items.Add(opr);
        }

        /// <summary>
        /// 選択中のオペレーターアイテム
        /// </summary>
        public BaseDrawEntitiesPreviewOpeItem ActiveOpeItem
        {
            get { return this._ActiveOpeItem; }
        }

        /// <summary>
        /// 選択中のオペレーターアイテムの設定
        /// </summary>
        public void SetActiveOpeItem(string name)
        {
            // The lookup runs first; an unknown name yields null, which still terminates the
            // current item and leaves no item active.
            var item = this.GetOpeItem(name);

            if (this._ActiveOpeItem != null)
            {
                // The outgoing item is terminated even when the same name is chosen again, so
                // reselecting an item runs OnTerminate and then OnExecute on it.
                this._ActiveOpeItem.OnTerminate();
            }

            this._ActiveOpeItem = item;

            // Subclasses are told after the field holds the new item but before it is started, so
            // ActiveOpeItem already returns the new item inside the override.
            this.OnActiveOpeItemChanged();

            if (this._ActiveOpeItem != null)
            {
                this._ActiveOpeItem.OnExecute();
            }
        }

        /// <summary>
        /// 選択中のオペレーターアイテム変更時
        /// </summary>
        protected virtual void OnActiveOpeItemChanged()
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

        /// <summary>
        /// オペレーターアイテムの取得
        /// </summary>
        private BaseDrawEntitiesPreviewOpeItem GetOpeItem(string name)
        {
            foreach (var item in this._Items)
            {
                // String == compares ordinally and is case-sensitive, and GetName is called again
                // on each item for every lookup.
                if (item.GetName() == name)
                {
                    return item;
                }
            }
            // Null means no match, and SetActiveOpeItem treats it as leaving no item active.
            return null;
        }
    }
}
