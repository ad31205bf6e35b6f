/*
 * Records a property change so that it can be undone and redone. 変更 builds the operation, whose
 * constructor reads the current values through RefrectionUtils, and only then applies the new
 * value with Redo, so the saved values are those from before the change. Undo writes the saved
 * values back, and Redo writes the single new value to the target.
 */
using System.Collections;
using System.Collections.Generic;
using Valsano.Data.UndoRedo;

namespace Valsano.Utils.UndoRedo
{
    /// <summary>
    /// オブジェクトのプロパティ値の変更を元に戻す／やり直す操作。
    /// 対象がコレクションの場合は各要素のプロパティが対象になる。
    /// </summary>
    public class UROObjectProperty : IUndoRedoOperator
    {
        #region フィールド変数
        private readonly object m_Target;
        private readonly string m_PropertyName;
        private readonly List<object> m_OldValues;
        private readonly object m_NewValue;
        #endregion

        private UROObjectProperty(object target, string propertyName, object newValue)
        {
            m_Target = target;
            m_PropertyName = propertyName;
            m_NewValue = newValue;
            // Copies the values into a list, which keeps the order that Undo relies on when
            // walking a collection target.
            m_OldValues = new List<object>(RefrectionUtils.GetValue(target, propertyName));
        }

        /// <summary>
        /// プロパティに値を設定し、その変更を元に戻せる操作を返す。
        /// </summary>
        /// <param name="target">対象のオブジェクト（またはコレクション）</param>
        /// <param name="propertyName">プロパティ名（"A.B" のパス可）</param>
        /// <param name="value">新しい値</param>
        public static UROObjectProperty 変更(object target, string propertyName, object value)
        {
            UROObjectProperty op = new UROObjectProperty(target, propertyName, value);
            // Must run after the constructor has captured the old values, or Undo would restore
            // the new value.
            op.Redo();
            return op;
        }

        #region IUndoRedoOperator メンバ
        public void Undo()
        {
            // 単一の値は一括で、コレクションは要素ごとに変更前の値へ戻す。
            if (m_OldValues.Count == 1 || !(m_Target is IEnumerable))
            {
                // When no values were saved, nothing is restored.
                if (m_OldValues.Count > 0)
                    RefrectionUtils.SetValue(m_Target, m_PropertyName, m_OldValues[0]);
                return;
            }
            // Otherwise the n-th saved value goes to the n-th element. If the counts differ, the
            // extra elements or extra values are left alone.
            int i = 0;
            foreach (object item in (IEnumerable)m_Target)
            {
                if (i >= m_OldValues.Count) break;
                RefrectionUtils.SetValue(item, m_PropertyName, m_OldValues[i++]);
            }
        }

        public void Redo()
        {
            RefrectionUtils.SetValue(m_Target, m_PropertyName, m_NewValue);
        }
        #endregion
    }
}
