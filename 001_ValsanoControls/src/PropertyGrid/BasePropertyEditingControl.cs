/*
 * Template for the editors the grid places over a row. SetUpControl fills the control from a data
 * item and records a baseline, NeedCommit compares the control with that baseline, and
 * CommitControl writes the value back within an undo block and then sets the control up again.
 * Merged items that span several rows are handled here, so subclasses deal only with single items.
 * A private flag set during setup mutes the end-edit and text-changed events, so filling the
 * control from code never looks like user input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valsano.Controls.PropertyGrid.Interface;
using Valsano.Data.UndoRedo;

namespace Valsano.Controls.PropertyGrid
{
    /// <summary>
    /// 値編集用コントロールの抽象クラス
    /// </summary>
    public abstract class BasePropertyEditingControl : IPropertyEditingControl
    {
        /// <summary>
        /// 編集の終了通知
        /// </summary>
        public event EventHandler OnEndEdit;

        /// <summary>
        /// テキストの編集時に通知
        /// </summary>
        public event EventHandler OnUserTextChanged;

        /// <summary>
        /// アイテムの表示位置指定
        /// </summary>
        /// <param name="rect"></param>
        virtual public void SetDisplayRect(Rectangle rect)
        {
            Control control = GetControl();

            control.SetBounds(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// 編集するアイテムの設定
        /// </summary>
        public void SetUpControl(IPropertyDataItem dataItem)
        {
            // If the subclass rejects the item, this throws before any state changes.
            CheckUseableItem(dataItem);

            m_SendEvent = true;// 編集の再設定は編集完了扱い

            if (dataItem is MergePropertyDataItem)
            {
                MergePropertyDataItem mergeItem = (MergePropertyDataItem)dataItem;

                SetUpControlProtected(mergeItem.MergeItems);

                // When the merged rows disagree, the control is filled from the items and then
                // blanked, so no single row's value appears.
                if (mergeItem.IsAllSameData() == false)
                {
                    SetEmpty();
                }
            }
            else
            {
                SetUpControlProtected(new IPropertyDataItem[] { dataItem });
            }

            m_SendEvent = false;

            // The baseline is taken after SetEmpty, so a blanked control counts as unchanged until
            // the user edits it.
            UpDateBackUp();
        }

        /// <summary>
        /// コントロールの設定を編集中のアイテムに反映させる
        /// </summary>
        public void CommitControl(IPropertyDataItem dataItem, IUndoRedoBlock block)
        {
            CheckUseableItem(dataItem);

            // When the control still matches its baseline, nothing is written and no re-setup
            // happens.
            if (NeedCommit == false)
            {
                return;
            }

            if (dataItem is MergePropertyDataItem)
            {
                MergePropertyDataItem mergeItem = (MergePropertyDataItem)dataItem;

                // Each entry in Items receives the control's value through the same block passed
                // in.
                foreach (IPropertyDataItem item in mergeItem.Items)
                {
                    CommitControlProtected(item, block);
                }
            }
            else
            {
                CommitControlProtected(dataItem, block);
            }

            //再描画
            SetUpControl(dataItem);
        }

        public Boolean UseableItem(IPropertyDataItem dataItem)
        {
            IPropertyDataItem item;

            if (dataItem is MergePropertyDataItem)
            {
                // For merged items only OneItem is checked, so the editor's type test rests on
                // that single item.
                item = ((MergePropertyDataItem)dataItem).OneItem;
            }
            else
            {
                item = dataItem;
            }

            return UseableItemProtected(item);
        }

        protected virtual void SetUpControlProtected(IPropertyDataItem[] dataItems)
        {
            // By default only the first item is used; for a merged item that is its first
            // MergeItems entry.
            SetUpControlProtected(dataItems[0]);
        }

        /// <summary>
        /// コントロール表示セットアップ
        /// マージドプロパティの場合、一度だけ呼ばれます。
        /// </summary>
        protected abstract void SetUpControlProtected(IPropertyDataItem dataItem);

        /// <summary>
        /// 値をコミットして受け取る
        /// (編集中でなければ呼ばれない)
        /// </summary>
        protected abstract void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block);

        /// <summary>
        /// 引数の項目を使用できるか
        /// </summary>
        protected abstract Boolean UseableItemProtected(IPropertyDataItem dataItem);

        protected abstract void UpDateBackUp();

        protected abstract void SetEmpty();

        private void CheckUseableItem(IPropertyDataItem dataItem)
        {
            if (UseableItem(dataItem) == false)
            {
                throw new Exception("使用できないプロパティ項目です");
            }
        }

        protected void DoEndEdit()
        {
            if (m_SendEvent == false && OnEndEdit != null)
            {
                OnEndEdit(this, new EventArgs());
            }
        }

        protected void SendValueChangedEvent()
        {
            if (m_SendEvent == false && OnUserTextChanged != null)
            {
                OnUserTextChanged(this, new EventArgs());
            }
        }

        private Boolean m_SendEvent = false;

        //実装を強制する関数

        public abstract Control GetControl();

        /// <summary>
        /// コントロール上の変更された値が、元の値と違うか、また、編集を完了して、親データに反映すべきなら true
        /// </summary>
        public abstract Boolean NeedCommit { get; }
    }
}
