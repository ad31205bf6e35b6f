/*
 * Base for integer properties that may also be empty, edited through a NumericUpDownExInt. Its
 * comparisons treat two empty items as equal and an empty item and a filled one as different, and
 * they let items share an editor only when the key mask and value range match. The nested editor
 * keeps a nullable baseline of the shown value and ends the edit when the value changes or Enter
 * is pressed on an empty box. It uses two flags to keep its own text and value writes from raising
 * user events.
 */
using System;
using System.Windows.Forms;

using Valsano.Data.UndoRedo;
using Valsano.Controls.PropertyGrid.Interface;

namespace Valsano.Controls.PropertyGrid
{
    /// <summary>
    /// 数値を指定するNumericUpDown等を使用するプロパティ用
    /// </summary>
    public abstract class BaseUseIntegerInputProperty : BasePropertyDataItem
    {
        /// <summary>
        /// 値が入力されている状態かどうか
        /// </summary>
        public virtual Boolean HasValue
        {
            get { return true; }
        }

        protected override bool IsSameDataProtected(IPropertyDataItem item)
        {
            BaseUseIntegerInputProperty p;
            p = (BaseUseIntegerInputProperty)item;

            if (p.HasValue && this.HasValue)
            {
                // When both items are filled, the numbers are compared. When both are empty they
                // count as equal, so two items with HasValue false match whatever GetIntValue
                // would return.
                return (p.GetIntValue() == this.GetIntValue());
            }
            else if (p.HasValue == false && this.HasValue == false)
            {
                return true;
            }

            return false;
        }

        protected override bool IsSameControlProtected(IPropertyDataItem item)
        {
            BaseUseIntegerInputProperty p;
            p = (BaseUseIntegerInputProperty)item;

            return (
                InputKeyMask == p.InputKeyMask &&
                MaxValue == p.MaxValue &&
                MinValue == p.MinValue);
        }

        /// <summary>
        /// 値が何らかの状態で入力されているならその値を文字列に変換して取得してください。
        /// 入力されていなければ "" を返してください。
        /// </summary>
        public override string GetValue()
        {
            // An empty item yields "", which also feeds the string check in IsSameData.
            if (HasValue)
            {
                return GetIntValue().ToString();
            }
            else
            {
                return "";
            }
        }

        public abstract int GetIntValue();

        public abstract void SetIntValue(int value, IUndoRedoBlock block);

        /// <summary>
        /// The default is the full int range, so the editor gets no narrower limits unless a
        /// subclass overrides this.
        /// </summary>
        public virtual int MinValue
        {
            get { return int.MinValue; }
        }

        public virtual int MaxValue
        {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// 入力を制限
        /// </summary>
        public virtual KeyMaskType InputKeyMask
        {
            get { return KeyMaskType.mkInteger; }
        }

        public override IPropertyEditingControl CreateEditingControl()
        {
            return new IntegerEditingControl();
        }

        private class IntegerEditingControl : BasePropertyEditingControl
        {
            private Boolean m_ProgrammableTextChanging;

            private int? m_BeforeValue;

            private Boolean m_ManualCommitting;

            NumericUpDownExInt m_UpDown = new NumericUpDownExInt();

            public IntegerEditingControl()
            {
                m_UpDown.ValueChanged += new EventHandler(m_UpDown_ValueChanged);
                this.m_UpDown.KeyDown += new KeyEventHandler(m_UpDown_KeyDown);
                m_UpDown.TextChanged += new EventHandler(m_UpDown_TextChanged);
            }

            void m_UpDown_TextChanged(object sender, EventArgs e)
            {
                if (m_ProgrammableTextChanging == false)
                {
                    SendValueChangedEvent();
                }
            }

            void m_UpDown_KeyDown(object sender, KeyEventArgs e)
            {
                // Enter on an empty box ends the edit directly, so clearing the value can still
                // reach the commit path.
                if (e.KeyData == Keys.Return && m_UpDown.IsEmpty)
                {
                    DoEndEdit();
                }
            }

            void m_UpDown_ValueChanged(object sender, EventArgs e)
            {
                // While CommitControlProtected reads the value for SetIntValue, any ValueChanged
                // is ignored, so the commit does not end the edit again.
                if (m_ManualCommitting)
                {
                    return;
                }

                // The text is rewritten from Value before the edit ends, so both show the same
                // number.
                SetUpdateText();

                DoEndEdit();
            }

            private void SetUpdateText()
            {
                // The flag stops the TextChanged handler from reporting this write from code as
                // user typing.
                m_ProgrammableTextChanging = true;

                m_UpDown.Text = m_UpDown.Value.ToString();

                m_ProgrammableTextChanging = false;
            }

            public override Control GetControl()
            {
                return m_UpDown;
            }

            public override bool NeedCommit
            {
                get
                {
                    // The baseline and the current value are compared as nullable ints. With a
                    // baseline of 5, the text "5" gives false and "7" gives true; an emptied box
                    // gives null, which differs from 5, so also true. Text that fails to parse
                    // forces a commit.
                    int? n;
                    int i;

                    if (m_UpDown.IsEmpty == true)
                    {
                        n = null;
                    }
                    else if (Utils.StringUtility.StringToInt(m_UpDown.Text, out i) == false)
                    {
                        return true;    // 再コミットし、文字として不正エラーを出す
                    }
                    else
                    {
                        n = i;
                    }

                    return (n != m_BeforeValue);
                }
            }

            protected override bool UseableItemProtected(IPropertyDataItem dataItem)
            {
                return (dataItem is BaseUseIntegerInputProperty);
            }

            protected override void SetEmpty()
            {
                // Value is reset to zero before Empty, so the numeric value behind a blank box is
                // 0.
                m_UpDown.Value = 0;
                m_UpDown.Empty();
            }

            protected override void SetUpControlProtected(IPropertyDataItem dataItem)
            {
                BaseUseIntegerInputProperty numberItem = ((BaseUseIntegerInputProperty)dataItem);

                // The range and key mask are applied before the value is assigned. The
                // ValueChanged raised by that assignment does not end the edit, because the base
                // is in setup.
                m_UpDown.MaxValue = numberItem.MaxValue;
                m_UpDown.MinValue = numberItem.MinValue;
                m_UpDown.InputKeyMask = numberItem.InputKeyMask;
                m_UpDown.EmptyMode = EmptyMode.AllowEmptyFirst;

                if (numberItem.HasValue == true)
                {
                    m_UpDown.Value = numberItem.GetIntValue();
                    SetUpdateText();

                    // The whole number is selected, so typing replaces it.
                    m_UpDown.Select(0, m_UpDown.Text.Length);
                }
                else
                {
                    SetEmpty();
                }

            }

            protected override void CommitControlProtected(IPropertyDataItem dataItem, IUndoRedoBlock block)
            {
                m_ManualCommitting = true;

                ((BaseUseIntegerInputProperty)dataItem).SetIntValue(m_UpDown.Value, block);

                m_ManualCommitting = false;
            }

            protected override void UpDateBackUp()
            {
                if (m_UpDown.IsEmpty)
                {
                    // An empty box is recorded as null, so NeedCommit can tell it apart from any
                    // number.
                    m_BeforeValue = null;
                }
                else
                {
                    m_BeforeValue = m_UpDown.Value;
                }
            }
        }
    }
}
