/*
 * Abstract base for grid rows that hold a value. It supplies the equality checks that decide
 * whether items show the same data or can share one editing control, painting hooks that draw
 * nothing by default, and an enabled state inherited through the parent category chain. Subclasses
 * provide the name, the description, the editing control and the type-specific comparisons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    /// <summary>
    /// プロパティ表示可能な項目クラスの抽象クラス
    /// </summary>
    public abstract class BasePropertyDataItem : IPropertyDataItem
    {
        /// <summary>
        /// IsSameDataで追加されるべきの判定
        /// </summary>
        protected abstract bool IsSameDataProtected(IPropertyDataItem item);

        /// <summary>
        /// 説明欄に表示する文字
        /// </summary>
        public abstract String Description { get; }

        /// <summary>
        /// 説明欄に表示するアイコン。説明画像のサイズは20×20固定です。
        /// </summary>
        public virtual Image DescriptionImage
        {
            get { return null; }
        }

        #region IPropertyDataItem メンバー

        /// <summary>
        /// 同じデータか
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsSameData(IPropertyDataItem item)
        {
            // Items must have the same runtime type and give the same GetValue string before the
            // subclass check runs, and item must not be null because its GetType is called. With
            // the default GetValue both strings are empty, so only IsSameDataProtected decides.
            bool b;

            //クラスタイプと値が同じか
            b = (this.GetType() == item.GetType() && this.GetValue() == item.GetValue());

            if (b)
            {
                b = IsSameDataProtected(item);
            }

            return b;
        }

        /// <summary>
        /// あらゆる値が無い状態時の描画
        /// </summary>
        virtual public bool DrawEmpty(Graphics g, Rectangle rect)
        {
            // The base draws nothing and returns false; the color subclass paints and returns
            // true.
            return false;
        }

        /// <summary>
        /// 値描画
        /// </summary>
        virtual public bool DrawValue(Graphics g, Rectangle rect)
        {
            return false;
        }

        /// <summary>
        /// 値描画時の背景色指定
        /// </summary>
        virtual public Color BackColor
        {
            get { return Color.White; }
        }

        /// <summary>
        /// プロパティ項目名
        /// </summary>
        public abstract String Name { get; }

        /// <summary>
        /// 値を文字列で取得
        /// </summary>
        /// <returns></returns>
        virtual public String GetValue()
        {
            return "";
        }

        /// <summary>
        /// 編集中にIsSameDataを使用して項目を判定する必要があるか
        /// 例えば、ファイルダイアログなら一度キャンセルすると新規コントロールを生成する
        /// </summary>
        public bool IsSameControl(IPropertyDataItem item)
        {
            // The exact runtime type must match. The virtual hook then lets subclasses compare the
            // settings that shape the editor; by default any two items of the same type qualify.
            return (this.GetType() == item.GetType() && IsSameControlProtected(item));
        }

        virtual protected bool IsSameControlProtected(IPropertyDataItem item)
        {
            return true;
        }

        public abstract IPropertyEditingControl CreateEditingControl();

        /// <summary>
        /// このアイテムは有効か
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (SelfEnabled == false)
                {
                    return false;
                }

                // As in the category class, a disabled parent chain overrides this item's own
                // SelfEnabled.
                if (m_Parent != null && m_Parent.Enabled == false)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// このアイテム自体の有効な状態
        /// </summary>
        protected virtual bool SelfEnabled
        {
            get { return true; }
        }

        private IPropertyCategoryItem m_Parent;

        /// <summary>
        /// このアイテムの親アイテム
        /// </summary>
        public IPropertyCategoryItem Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        #endregion
    }
}
